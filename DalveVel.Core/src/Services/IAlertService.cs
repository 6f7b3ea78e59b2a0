using System;
using System.Threading.Tasks;
namespace DalveVel.Core.Services
{
    /// <summary>
    /// Keyboard shown for prompt input; the numeric values are fixed explicitly.
    /// </summary>
    public enum KeyboardTypeEnum
    {
        Default = 0,
        Email = 1,
        Numberpad = 2,
        PhoneNumber = 3,
        EmailAddress = Email
    }
    public interface IAlertService
    {
        /// <summary>
        /// Returns the text the user entered. An empty cancelTitle is a default, so the cancel
        /// button is optional.
        /// </summary>
        Task<string> ShowPrompt(string title, string placeholderCaption, string currentValue = "", string confirmTitle = "OK",string cancelTitle = "",KeyboardTypeEnum keyboardType = KeyboardTypeEnum.Default);

        /// <summary>
        /// Returns true when the confirm button is tapped. cancelButtonAsButton1 puts cancel in the
        /// first button position.
        /// </summary>
        Task<bool> Show(string title, string caption, string confirmTitle = "OK", string cancelTitle = "", bool cancelButtonAsButton1 = false, bool canceledOnTouchOutside = false);

        /// <summary>
        /// Displays a standard error message to the user.
        /// </summary>
        /// <param name="caption">Error message. Set the value to NULL to get the default error message defined in the resources file. The resources file can be accessed by interface STRINGS.</param>
        /// <param name="title">Title of the window. Set the value to NULL to get the default title defined in the resources file. The resources file can be accessed by interface STRINGS.</param>
        /// <param name="completionHandler">Callback function, to be executed after a user has tapped on the OK button.</param>
        Task<bool> ShowError(string caption, string title = "Error", Action completionHandler = null);
			
        /// <summary>
        /// Displays an alert with 1..* options.
        /// </summary>
        /// <param name="title">Title of the window</param>
        /// <param name="caption">Text to be displayed in the alert window.</param>
        /// <param name="confirmTitles">Titles of the buttons. The first element is the 'index 1' button. By first element we mean that if confirmTitles = {"A", "B"}, then 'A' is the 'index 1' button (which starts from left) and the 'B' is the 'index 2' button.</param>
        /// <param name="cancelTitle">Title of the cancel button (not displayed in the alert window)</param>
        Task<int> Show(string title, string caption, string[] confirmTitles = null, string cancelTitle = "");

        /// <summary>
        /// Shows the fixed warning shown before data is deleted.
        /// </summary>
        void ShowDeleteWarningPopup();
        /// <summary>
        /// Every ShowBusyIndicator call should be paired with HideBusyIndicator, or the indicator
        /// stays on screen.
        /// </summary>
        Task ShowBusyIndicator(string optionalMessage = null);
        Task ShowBusyIndicator(string title, string caption);
        void HideBusyIndicator();

    }
}
