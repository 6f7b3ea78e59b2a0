/*
 * A button whose background image follows its selected state. Setting Selected maps the view's
 * numeric Id to a base mipmap name, adds "_selected" when selected, and looks up that mipmap by
 * name. It then applies the image as the background and sets the accessibility description before
 * storing the state in the base class.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using DalveVel.Android.CustomControls;
using DalveVel.Android.Helpers;
using Java.Lang;
using System;

namespace DalveVel.Android.CustomControls
{
    [Register("AddDataButton")]
    public class AddDataButton : Button
    {
        public AddDataButton(nint javaReference, JniHandleOwnership transfer)
                                    : base(javaReference, transfer) { }

        public AddDataButton(Context context) : base(context) { }

        public AddDataButton(Context context, global::Android.Util.IAttributeSet attrs)
                                : base(context, attrs) { }

        public AddDataButton(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr)
                                : base(context, attrs, defStyleAttr) { }

        public AddDataButton(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes)
                                : base(context, attrs, defStyleAttr, defStyleRes) { }

        /// <summary>
        /// Only the setter is overridden; reading Selected returns the base value unchanged.
        /// </summary>
        public override bool Selected
        {
            get => base.Selected;
            set
            {
                // GetIdentifier returns 0 when no mipmap has the computed name, for example when
                // the Id matches no case below.
                var drawableId = Resources.GetIdentifier(GetMipMapName(Id, value), "mipmap", Context.PackageName);
                SetBackgroundResource(drawableId);
                // The content description lets accessibility tools and UI tests read the selected
                // state.
                ContentDescription = value ? "Selected" : "Unselected";
                base.Selected = value;
            }
        }

        /// <summary>
        /// Matches the view's Id against literal values; an Id that matches no case leaves the name
        /// empty.
        /// </summary>
        private string GetMipMapName(int id, bool value)
        {
            var buttonName = string.Empty;
            switch (id)
            {
                // Spotting
                case 2131231078:
                    buttonName = "data_spotting";
                    break;

                // Light period
                case 2131231074:
                    buttonName = "data_period_light";
                    break;

                // Medium period
                case 2131231075:
                    buttonName = "data_period_medium";
                    break;

                // Heavy period
                case 2131231073:
                    buttonName = "data_period_heavy";
                    break;

                // Sex
                case 2131231072:
                    buttonName = "data_intercourse";
                    break;

                // Pregnancy negative
                case 2131231076:
                    buttonName = "data_pregnancy_negative";
                    break;

                // Pregnancy positive
                case 2131231077:
                    buttonName = "data_pregnancy_positive";
                    break;
            }

            // For example, the spotting case with value true gives "data_spotting_selected", and
            // with false gives "data_spotting".
            return value ? $"{buttonName}_selected" : buttonName;
        }
    }
}
