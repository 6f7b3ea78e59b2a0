/*
 * The outcome of a navigation, with Abort as the zero default value.
 */
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels
{
    public enum NavigationResultEnum
    {
        Abort,
        Ok,
        Cancel,
        Invalid
    }
}
