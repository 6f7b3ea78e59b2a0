/*
 * A button that picks its background icon on every draw. It reads its own resource entry name from
 * its Id and maps that name to a base mipmap name. It adds "_selected" while the button is
 * selected, then looks up the mipmap and sets it as the background. Only the six names listed in
 * the switch have an icon.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.Content;
using DalveVel.Core.Localisation;
using DalveVel.Android.Helpers;
using Xamarin.Essentials;

namespace DalveVel.Android.CustomControls
{
    public class IconButton : Button
    {
        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            // A view's FindViewById matches the view itself, and GetResourceEntryName throws when
            // the Id has no resource entry, for example on a button without an id.
            string viewName = FindViewById<Button>(Id).Resources.GetResourceEntryName(Id);
            string drawableName = MapViewNameToSelectedResourceName(viewName);

            // For a name with no mapping the base name is null, and appending gives just
            // "_selected".
            if (Selected) { drawableName += "_selected"; }
 
            var drawableId = Resources.GetIdentifier(drawableName, "mipmap", Context.PackageName);

            var drawable = ContextCompat.GetDrawable(Context, drawableId); 
            Background = drawable;
        }

        //since Button optimisation: reusable facility to eliminate excessive switch cases in Draw
        string MapViewNameToSelectedResourceName(string viewName)
        {
            // For example, "identify_holder_top_left_button" gives "smiley", which becomes
            // "smiley_selected" while the button is selected.
            switch (viewName)
            {
                case "identify_holder_top_left_button":
                    return "smiley";
                case "identify_holder_top_right_button":
                    return "circle";
                case "identify_holder_middle_left_button":
                    return "stick";
                case "identify_holder_middle_right_button":
                    return "book";
                case "identify_holder_bottom_left_button":
                    return "asterix";
                case "identify_holder_bottom_right_button":
                    return "bluetooth";
                default:
                    return null;
            }
        }
    

        public IconButton(nint javaReference, JniHandleOwnership transfer)
                            : base(javaReference, transfer) { }

        public IconButton(Context context) : base(context) { }

        public IconButton(Context context, IAttributeSet attrs)
                            : base(context, attrs) { }

        public IconButton(Context context, IAttributeSet attrs, int defStyleAttr)
                            : base(context, attrs, defStyleAttr) { }

        public IconButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
                            : base(context, attrs, defStyleAttr, defStyleRes) { }
    }
}
