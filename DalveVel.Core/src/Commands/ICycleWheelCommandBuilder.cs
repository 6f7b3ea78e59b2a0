/*
 * Supplies the three alert commands that CycleWheelPopupPopupReminders maps to screen ids.
 */
namespace DalveVel.Core.Commands
{
    public interface ICycleWheelCommandBuilder
    {
        IBaseCycleWheelCommand GetShowFirstPeakAlertCommand();
        IBaseCycleWheelCommand GetShowTestTodayAlertCommand();
        IBaseCycleWheelCommand GetShowFirstTestTomorrowAlertCommand();
    }
}
