/*
 * A Button subclass that adds no behaviour and only forwards each standard view constructor to the
 * base class, so it can be named in layouts and typed in view binders.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using DalveVel.Android.Helpers;
using Java.Lang;
using System;

namespace DalveVel.Android.CustomControls
{
    /// <summary>
    /// Register exposes the class to Java under this name, so layout XML can refer to it.
    /// </summary>
    [Register("ButtonEx")]
    public class ButtonEx : Button
    {
        /// <summary>
        /// The runtime uses this constructor when it wraps an existing Java instance in a managed
        /// object.
        /// </summary>
        public ButtonEx(nint javaReference, JniHandleOwnership transfer)
                            : base(javaReference, transfer) { }

        public ButtonEx(Context context) : base(context) { }

        public ButtonEx(Context context, IAttributeSet attrs)
                            : base(context, attrs) { }

        public ButtonEx(Context context, IAttributeSet attrs, int defStyleAttr)
                            : base(context, attrs, defStyleAttr) { }

        public ButtonEx(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
                            : base(context, attrs, defStyleAttr, defStyleRes) { }
    }
}
