/*
 * Error kind for a cycle day: None is 0, then ErrorB is 1, ErrorC 2 and Unknown 3, by declaration
 * order.
 */
using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Models
{
    public enum CycleDayErrorTypeEnum
    {
        None = 0,
        ErrorB,
        ErrorC,
        Unknown
    }
}
