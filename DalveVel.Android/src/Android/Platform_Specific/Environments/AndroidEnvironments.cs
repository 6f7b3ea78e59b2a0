/*
 * Android subclasses of the shared environment types, one for each deployment target. Each passes
 * the file service to its base and supplies the App Center identifier for that build; the test and
 * trial environments return null for it.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;

namespace DalveVel.Android.Platform_Specific.Environments
{
    /// <summary>
    /// No access modifier is given, so these classes are internal and can only be created within
    /// this assembly.
    /// </summary>
    class AndroidDevelopmentEnvironment : DevelopmentEnvironment
    {
        public AndroidDevelopmentEnvironment(IFileService fileService) : base(fileService)
        {
        }

        public override string AppCenterId => "<app-center-id-development>";
    }

    class AndroidPenTestEnvironment : PenTestEnvironment
    {
        public AndroidPenTestEnvironment(IFileService fileService) : base(fileService)
        {
        }

        public override string AppCenterId => "<app-center-id-pentest>";
    }

    class AndroidProductionEnvironment : ProductionEnvironment
    {
        public AndroidProductionEnvironment(IFileService fileService) : base(fileService)
        {
        }

        public override string AppCenterId => "<app-center-id-production>";
    }

    class AndroidTestEnvironment : TestEnvironment
    {
        public AndroidTestEnvironment(IFileService fileService) : base(fileService)
        {
        }

        /// <summary>
        /// null means no App Center identifier is supplied for this environment.
        /// </summary>
        public override string AppCenterId => null;
    }

    class AndroidAlphaEnvironment : AlphaEnvironment
    {
        public AndroidAlphaEnvironment(IFileService fileService) : base(fileService)
        {
        }

        public override string AppCenterId => "<app-center-id-alpha>";
    }

    class AndroidTrialEnvironment : TrialEnvironment
    {
        public AndroidTrialEnvironment(IFileService fileService) : base(fileService)
        {
        }

        /// <summary>
        /// Like the test environment, the trial environment supplies no App Center identifier.
        /// </summary>
        public override string AppCenterId => null;
    }
}
