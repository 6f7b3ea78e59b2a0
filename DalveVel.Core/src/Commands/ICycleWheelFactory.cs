/*
 * Gives the cycle wheel view model for a screen id and holds a notification date.
 */
using System;
using DalveVel.Core.Models;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    public interface ICycleWheelFactory
	{
        CycleWheelViewModel GetCycleWheel(ScreenIdEnum screenId);
        DateTime NotificationDate { get; set; }        
	}
}
