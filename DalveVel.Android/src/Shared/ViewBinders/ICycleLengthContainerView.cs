/*
 * Exposes the chosen cycle length as an integer key paired with a string.
 */
using DalveVel.Core.Mvvm.Interfaces;
using System.Collections.Generic;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICycleLengthContainerView : ICommonView
    {
        KeyValuePair<int, string> SelectedLength { get; }
    }
}
