/*
 * An EditText that shows validation state through its border, background, right-hand icon and
 * content description. Setting VisualState chooses the Correct, Error or neutral values and
 * applies them through SetVisuals. The border is drawn as a stroked GradientDrawable placed in the
 * foreground. The background is a drawable resource recoloured in place. While MutableState is
 * false, changes to VisualState leave the current look unchanged.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Styling;
using DalveVel.Android.Helpers;
using System;
using Xamarin.Essentials;

namespace DalveVel.Android.CustomControls
{
    [Register("EditTextEx")]
    public class EditTextEx : EditText
    {
        public EditTextEx(nint javaReference, JniHandleOwnership transfer)
                            : base(javaReference, transfer) { }

        public EditTextEx(Context context) : base(context) { }

        public EditTextEx(Context context, IAttributeSet attrs)
                            : base(context, attrs) { }

        public EditTextEx(Context context, IAttributeSet attrs, int defStyleAttr)
                            : base(context, attrs, defStyleAttr) { }

        public EditTextEx(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
                            : base(context, attrs, defStyleAttr, defStyleRes) { }

        /// <summary>
        /// When false, both SetVisualState and VisualsForState return without touching the visuals.
        /// </summary>
        public bool MutableState { get; set; } = true;

        /// <summary>
        /// GradientDrawable.SetStroke takes this width in pixels.
        /// </summary>
        readonly int _borderWidth = 5;

        public Color WrongBorderColor { get; set; } = Colors.ErrorsAndWarnings.ToPlatformColor();

        /// <summary>
        /// Holds a drawable resource id, which SetVisuals passes as the right-hand compound
        /// drawable.
        /// </summary>
        public int WrongImageName { get; set; } = 2131558401;

        public Color CorrectBorderColor { get; set; } = new Color(0, 159, 223, 51);

        public int CorrectImageName { get; set; } = 2131558405;

        public Color NeutralBackgroundColor { get; set; } = Color.White;
        public Color NeutralBorderColor { get; set; } = new Color(0, 159, 223, 51);



        VisualStateEnum _visualState;

        public VisualStateEnum VisualState
        {
            get => _visualState;
            set => SetVisualState(value);
        }

        /// <summary>
        /// Write-only; each set creates a new GradientDrawable and replaces the foreground.
        /// </summary>
        public Color BorderColor
        {
            set => SetBorderColor(value);
        }


        public Color BackgroundColor
        {
            set => SetBackgroundResourceColor(value);
        }

        void SetBackgroundResourceColor(Color value)
        {
            // The cast requires this resource to inflate to a GradientDrawable; any other drawable
            // type throws InvalidCastException.
            SetBackgroundResource(2131165439);
            ((GradientDrawable)Background).SetColor(value);
        }

        void SetBorderColor(Color value)
        {
            var rightCorrectDrawable = new GradientDrawable();
            rightCorrectDrawable.SetStroke(_borderWidth, value);
            rightCorrectDrawable.SetCornerRadius(5);
            Foreground = rightCorrectDrawable;
        }

        /// <summary>
        /// Unless set, these keep the Color default value, which is not null and so overrides the
        /// neutral background fallback in SetVisuals.
        /// </summary>
        public Color WrongBackgroundColor { get; set; }
        public Color CorrectBackgroundColor { get; set; }

        void SetVisualState(VisualStateEnum value)
        {
            if (MutableState)
            {
                VisualsForState(value);
            }
        }

        /// <summary>
        /// The check is repeated here so that calls that skip SetVisualState also respect
        /// MutableState.
        /// </summary>
        void VisualsForState(VisualStateEnum visualState)
        {
            if (!MutableState)
                return;

            switch (visualState)
            {
                case VisualStateEnum.Correct:
                    SetVisuals(image: CorrectImageName, borderColor: CorrectBorderColor, backgroundColor: CorrectBackgroundColor, id: "account_correct");
                    break;

                case VisualStateEnum.Error:
                    SetVisuals(image: WrongImageName, borderColor: WrongBorderColor, backgroundColor: WrongBackgroundColor, id: "account_wrong");
                    break;

                default:
                    // The neutral state passes no image, so the icon is cleared, the background
                    // falls back to NeutralBackgroundColor and the content description is set to
                    // null.
                    SetVisuals(borderColor: NeutralBorderColor);
                    break;
            }
        }

        void SetVisuals(int image = 0, Color? borderColor = null, Color? backgroundColor = null, string id = null)
        {
            BorderColor = borderColor ?? NeutralBorderColor;
            BackgroundColor = backgroundColor ?? NeutralBackgroundColor;
            ContentDescription = id;
            // Passing 0 for a side removes any drawable on that side.
            SetCompoundDrawablesWithIntrinsicBounds(0, 0, image, 0);
        }
    }
}
