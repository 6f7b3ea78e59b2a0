/*
 * Opens web addresses, starts an email to a recipient, and shows the helpline or purchase pages.
 */
namespace DalveVel.Core.Helpers
{
    public interface IWebLauncher
    {
        void OpenUrl(string url);
        void SendEmail(string sendTo, string subject);
        void ShowContactHelpline();
        void ShowPurchaseHolder();
    }
}
