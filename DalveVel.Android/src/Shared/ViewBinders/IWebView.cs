/*
 * Exposes a web view and a toolbar, which resolves to AndroidX because Android.Widget is not
 * imported here.
 */
using Android.Webkit;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IWebView : ICommonView
    {
        WebView WebView { get; }
        Toolbar Toolbar { get; }

    }
}
