/*
 * Names a symptom record by its date, symptom type and user ID for navigation.
 */
using System;
using DalveVel.Core.Models;

namespace DalveVel.Core.ViewModels.Parameters
{
    public class SymptomParameters
    {
        public DateTime Date { get; set; }
        public SymptomRecordTypesEnum Symptom { get; set; }
        public string UserId { get; set; }
    }
}
