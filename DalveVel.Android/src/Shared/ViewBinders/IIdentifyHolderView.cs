/*
 * Exposes a connect button, its title, an icon-selection prompt, and six buttons named for top,
 * middle and bottom rows, each with a left and right position.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IIdentifyHolderView : ICommonView
    {
        Button Connect { get; }
        TextView ConnectTitle { get; }
        TextView SelectIcons { get; }
        Button TopLeft { get; }
        Button TopRight { get; }
        Button MiddleLeft { get; }
        Button MiddleRight { get; }
        Button BottomLeft { get; }
        Button BottomRight { get; }
    }
}
