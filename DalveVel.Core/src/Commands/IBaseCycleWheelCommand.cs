/*
 * Alert command contract: CanExecute decides from a cycle wheel, and ExecuteAsync runs the alert
 * asynchronously.
 */
using System.Threading.Tasks;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    public interface IBaseCycleWheelCommand
	{
        Task ExecuteAsync(CycleWheelViewModel parameter);
        bool CanExecute(CycleWheelViewModel parameter);
	}
}
