namespace XUS
{
    using System = global::System;

    /// <summary>
    /// Upgrade_CreateUpgradeAsync must be called before any other member. The Guid passed to
    /// Upgrade_GenerateSasUriAsync and Upgrade_GetProgressAsync identifies one upgrade. The string
    /// returned is a SAS URI for downloading files from Blob Storage. Unlike the user client, every
    /// member here requires a CancellationToken, with no overload that omits it.
    /// </summary>
    public interface IXamarinUpgradeClient
    {
        /// <summary>
        /// This endpoint needs to be called before any other endpoint. It checks the current version of
        /// the mobile device, and returns whether new data is available for download
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UpgradeProgressResponse> Upgrade_CreateUpgradeAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// This endpoint generates a Shared Access Signature URI, which can then be used to download the required files from BlobStorage.
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<string> Upgrade_GenerateSasUriAsync(System.Guid upgradeId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// This endpoint is intened to be called by the mobile app as part of its data processing, it lets the Xamarin Upgrade Service know that data has been synchronised for a particular module, such that it can tick off a box on the progress report.
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task Upgrade_ProcessDatabaseAsync(ProcessDatabaseRequest processDatabaseRequest, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// This endpoint allows a mobile device to see the progress of their current upgrade.
        /// </summary>
        /// <returns>The task result.</returns>
        /// <exception cref="SwaggerException"> a server side error occurred.</exception>
        System.Threading.Tasks.Task<UpgradeProgressResponse> Upgrade_GetProgressAsync(System.Guid upgradeId, System.Threading.CancellationToken cancellationToken);
    }
}
