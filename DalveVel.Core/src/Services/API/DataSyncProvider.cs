/*
 * Posts a data sync request for the current user to the data management service. It logs in first
 * when no access token is stored, and logs in and retries once when the service reports the token
 * has expired. Every outcome, including any exception, is mapped to a DataSyncApiResponse, with
 * any failure reason carried in Reason. Login writes the new token back to the current user, and
 * DmsClient builds a new client on each access, so a post made after a login uses the new token.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DMS;
using DMS.Models;
using DMS.ExtensionMethods;
using DalveVel.Core.ServiceKit;
using System.Net.Http;
using Microsoft.Rest;

namespace DalveVel.Core.Services.API
{
    public class DataSyncProvider : IDataSyncProvider
    {
        private readonly IAppValues _appValues;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAccountProvider _accountProvider;

        /// <summary>
        /// Creates a new client on every access, which is what lets the retry after a re-login pick
        /// up the new token.
        /// </summary>
        protected DataManagementService DmsClient => GetDmsClient();

        /// <summary>
        /// Reads CurrentUser on each call. A null user throws here, and SyncDataWithCloudAsync's
        /// outer catch turns that into "Unexpected error".
        /// </summary>
        private DataManagementService GetDmsClient() => new DataManagementService(_appValues.DataManagementService, _appValues.Application, _appValues.CurrentUser.AccessToken);

        public DataSyncProvider(IAppValues appValues,
                                IAnalyticsService analyticsService,
                                IAccountProvider accountProvider)
        {
            _appValues = appValues;
            _analyticsService = analyticsService;
            _accountProvider = accountProvider;
        }

        public async Task<DataSyncApiResponse> SyncDataWithCloudAsync(DMSDataSync dataSyncRequest)
        {
            try
            {
                DMSDataSyncResponse dataSyncResponse;

                try
                {
                    var user = _appValues.CurrentUser;

                    // An empty token triggers a login first. Only UserNotFound stops the sync; any
                    // other login outcome goes on to post with whatever token Login stored.
                    if (string.IsNullOrEmpty(user.AccessToken))
                    {
                        var loginResponse = await Login(user);
                        if (loginResponse.ErrorMessage == "UserNotFound")
                        {
                            dataSyncResponse = new DMSDataSyncResponse
                            {
                                Reason = loginResponse.ErrorMessage
                            };

                            return dataSyncResponse.MapToApiResponse();
                        }
                    }

                    dataSyncResponse = await DmsClient.DataSync.PostDataSyncAsync(dataSyncRequest).ConfigureAwait(false);
                }
                catch (HttpOperationException httpOperationException)
                {
                    // The error body is read as an ExceptionResponse, and its Message becomes the
                    // Reason. If the body cannot be parsed, the outer catch reports "Unexpected
                    // error" instead.
                    var exceptionResponse = JsonConvert.DeserializeObject<ExceptionResponse>(httpOperationException.Response.Content);
                    dataSyncResponse = new DMSDataSyncResponse
                    {
                        Reason = exceptionResponse.Message
                    };

                    // Only this exact reason triggers a single re-login and retry. Every other
                    // HTTP error is returned with the service's own message.
                    if (dataSyncResponse.Reason == "Access token expired")
                    {
                        var user = _appValues.CurrentUser;
                        var loginResponse = Login(user).Result;
                        if (loginResponse.ErrorMessage == "UserNotFound")
                        {
                            dataSyncResponse = new DMSDataSyncResponse
                            {
                                Reason = loginResponse.ErrorMessage
                            };

                            return dataSyncResponse.MapToApiResponse();
                        }

                        // This retry sits outside the inner try, so a second HTTP failure reaches
                        // the outer catch and becomes "Unexpected error".
                        dataSyncResponse = await DmsClient.DataSync.PostDataSyncAsync(dataSyncRequest).ConfigureAwait(false);
                    }
                }

                return dataSyncResponse.MapToApiResponse();
            }
            catch (Exception e)
            {
                // Every exception is reported to analytics and then mapped to a fixed reason, so
                // the method does not throw.
                _analyticsService.Error(e);

                var dataSyncResponse = new DMSDataSyncResponse()
                {
                    Reason = "Unexpected error"
                };

                return dataSyncResponse.MapToApiResponse();
            }
        }

        private async Task<AuthenticateApiResponse> Login(Database.Models.UserRecord user)
        {
            var authenticateResponse = await _accountProvider.LoginAsync(user.EmailAddress, user.Password).ConfigureAwait(false);

            // On UserNotFound the stored user and token are left unchanged.
            if (authenticateResponse.ErrorMessage == "UserNotFound")
            {
                return authenticateResponse;
            }

            // Any other response, failed or not, overwrites the stored token with the one
            // returned.
            user.AccessToken = authenticateResponse.AccessToken;
            // Handed back through the CurrentUser setter, which is where GetDmsClient reads the
            // token from.
            _appValues.CurrentUser = user;

            return authenticateResponse;
        }
    }
}
