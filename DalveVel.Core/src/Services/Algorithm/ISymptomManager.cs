/*
 * Applies a symptom entered for a day number and returns the updated DayRecord. Also checks ahead
 * whether that entry would create or delete a cycle.
 */
using DalveVel.Core.Models;

namespace DalveVel.Core.Services.Algorithm
{
  public interface ISymptomManager
  {

    bool CycleWouldBeDeleted(int dayNo, SymptomRecordTypesEnum symptomEntered);
    bool CycleWouldBeCreated(int dayNo, SymptomRecordTypesEnum symptomEntered);
    DayRecord UpdateBleedEventForDay(int dayNo, SymptomRecordTypesEnum symptomEntered);
    DayRecord UpdateIntercourseForDay(int dayNo);
    DayRecord UpdatePregnancyEventForDay(int dayNo, SymptomRecordPregnancyTypesEnum pregnant);
  }
}
