/*
 * Per-environment settings: web addresses for help, legal, purchase and rating pages, the API
 * region, host project, database name and version, base URL and AppCenterId.
 * ShowFirstPeakAlertCommand opens Rating through App.CurrentEnvironment.
 */
using static DalveVel.Core.ServiceKit.AppValues;

namespace DalveVel.Core.Helpers
{
    public interface IEnvironment
    {
        string HowToUseVideoUrl { get; }
        string LeafletUrl { get; }
        string PurchaseHolderUrl { get; }
        string SupportHelpUrl { get; }
        string PrivacyPolicy { get; }
        string QuestionsAndAnswersBluetooth { get; }
        string QuestionsAndAnswersGeneral { get; }
        string QuestionsAndAnswersHolder { get; }
        string Rating { get; }
        string TermsAndConditions { get; }
        string ApiRegion { get; }
        string HostProject { get; }
        string DataManagerDatabaseName { get; }
        string DatabaseVersion { get; }
        string BaseUrl { get; }
        string AppCenterId { get; }
    }
}
