/*
 * Maps names used by shared code to the property-name strings they stand for, each wrapped in a
 * Func<string> so the string is produced when the delegate is invoked rather than fixed at the
 * call site.
 */
namespace AltaTra.Connect.Core.Helpers
{
    using System;

    /// <summary>
    /// The fields are public static and not readonly, so assigning a new lambda to one changes what
    /// every later invocation of it returns.
    /// </summary>
    public static class CustomBindableProperties
    {
        /// <summary>
        /// Several strings differ from their member names: for example, BackgroundColor yields
        /// "SolidColor", Placeholder yields "Hint" and AccessibilityLabel yields
        /// "ContentDescription".
        /// </summary>
        public static Func<string> BackgroundColor = () => "SolidColor";
        public static Func<string> Text = () => "Text";
        public static Func<string> ForegroundColor = () => "TextColor";
        public static Func<string> OnExit = () => "OnExit";
        public static Func<string> OnEnter = () => "OnEnter";
        public static Func<string> Click = () => "Click";
        public static Func<string> VisualState = () => "VisualState";
        public static Func<string> Visibility = () => "Visibility";
        public static Func<string> Placeholder = () => "Hint";
        /// <summary>
        /// ButtonTitle, AttributedTitle and AttributedCaption all return "Text", the same string as
        /// Text, so all four resolve to one property name.
        /// </summary>
        public static Func<string> ButtonTitle = () => "Text";
        public static Func<string> Title = () => "Title";
        public static Func<string> Time = () => "Time";
        public static Func<string> AttributedTitle = () => "Text";
        public static Func<string> AttributedCaption = () => "Text";
        public static Func<string> AccessibilityIdentifier = () => "AccessibilityIdentifier";
        public static Func<string> AccessibilityLabel = () => "ContentDescription";
        public static Func<string> EditorAction = () => "EditorAction";
        public static Func<string> Selected = () => "Selected";
        public static Func<string> Checked = () => "Checked";
    }
}
