/*
 * Declares the reminder pop-up entry points: a parameterless call and one taking a cycle wheel and
 * screen id, plus a settable notification date and screen id.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Models;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    /// <summary>
    /// Shows reminder pop-ups for the cycle wheel.
    /// </summary>
    public interface ICycleWheelPopupReminders
    {
        Task ShowUserReminders();
        Task ShowUserReminders(CycleWheelViewModel cycleWheel, ScreenIdEnum screenId);
        DateTime NotificationDate { get; set; }
        void SetScreenId(ScreenIdEnum screenId);
    }
}
