/*
 * Adapts a .NET delegate to Android's dialog cancel callback, so cancelling a dialog runs the
 * given action.
 */
using System;
using Android.Content;
using Java.Lang;

namespace DalveVel.Android.Helpers
{
    /// <summary>
    /// Derives from Java.Lang.Object so that the instance can be handed to Java as a listener.
    /// </summary>
    internal sealed class OnCancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
    {
        readonly Action action;

        public OnCancelListener(Action action)
        {
            this.action = action;
        }

        public void OnCancel(IDialogInterface dialog)
        {
            action();
        }
    }
}
