/*
 * Records where a value came from, such as user entry, a default or a calculation.
 */
using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Models
{
    public enum InputSourceEnum
    {
        /// <summary>
        /// Zero, so a default-initialised value reads as None.
        /// </summary>
        None = 0,
        UserEntered,
        DontKnow,
        UserDefault,
        CalcAverage,
        CalcShortest,
        Pattern,
    }
}
