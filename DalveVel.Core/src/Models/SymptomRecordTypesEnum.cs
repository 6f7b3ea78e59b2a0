using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Models
{
    /// <summary>
    /// The stored ids are 1-5. DayRecord.IsPeriod counts every value below NoPeriod as a bleed:
    /// the other bleed kinds sit below Light, the markers above None. The flow buttons' values
    /// are the flows themselves.
    /// </summary>
    public enum SymptomRecordTypesEnum
    {
        Light = 1,
        Medium,
        Heavy,
        Spotting,
        None,
        NotSet,
        CycleSetup,
        Imported = -5,
        PeriodEnd = -4,
        PeriodMiddle = -3,
        PeriodStart = -2,
        Period = -1,
        NoPeriod = None,
        LightPeriod = Light,
        MediumPeriod = Medium,
        HeavyPeriod = Heavy,
    }
}
