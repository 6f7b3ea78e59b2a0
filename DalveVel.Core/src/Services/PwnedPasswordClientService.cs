/*
 * Checks whether a password appears in a breached-password range service by sending only the first
 * five hex characters of its SHA-1 hash and matching the rest locally against the returned
 * suffixes. The base URL comes from an environment variable when it is set and non-empty,
 * otherwise the public Pwned Passwords range endpoint is used. Any exception, timeout or
 * non-success reply yields an empty dictionary, so the password is then reported as not
 * compromised.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DalveVel.Core.Services;
using MvvmCross;

namespace DalveVel.Core.Services
{
    public class PwnedPasswordClientService : IPwnedPasswordClientService
    {
        private readonly HttpClient _httpClient = new HttpClient {Timeout = TimeSpan.FromSeconds(TimeOutInSeconds)};
        private const int TimeOutInSeconds = 2;
        /// <summary>
        /// A trailing slash is trimmed before "/range/" is appended, so the variable works with or
        /// without one.
        /// </summary>
        private readonly string ApiUrl = System.Environment.GetEnvironmentVariable("DALVEVEL_SERVER_URL") is string server && server != "" ? server.TrimEnd('/') + "/range/" : "https://api.pwnedpasswords.com/range/";
        private readonly IReadOnlyDictionary<string, int> _emptyDictionary = new Dictionary<string, int>();

        public async Task<bool> HasPasswordBeenCompromised(string password)
        {
            var cryptographyService = Mvx.IoCProvider.Resolve<BaseHashCryptographyService>();
            var sha1Password = cryptographyService.GenerateSHA1HashAsHex(password);
            var hashPrefix = sha1Password.Substring(0, 5);
            // The suffix is everything after the five-character prefix; for a 40-character SHA-1
            // hex string that is 35 characters.
            var hashSuffix = sha1Password.Substring(5, sha1Password.Length - hashPrefix.Length);
            var candidatePasswordHashSuffixes = await GetCandidatePasswordHashSuffixesAsync(hashPrefix);
            var occurrences = 0;
            // The default dictionary comparer is case-sensitive, so a match needs the same hex
            // casing as the response lines.
            candidatePasswordHashSuffixes?.TryGetValue(hashSuffix, out occurrences);
            return occurrences != 0;
        }

        private async Task<IReadOnlyDictionary<string, int>> GetCandidatePasswordHashSuffixesAsync(string hashPrefix)
        {
            try
            {
                var httpResponseMessage = await _httpClient.GetAsync($"{ApiUrl}{hashPrefix}");
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    return _emptyDictionary;
                }
                var response = await httpResponseMessage.Content.ReadAsStringAsync();
                return ProcessResponse(response);
            }
            catch (Exception)
            {
                return _emptyDictionary;
            }
        }

        private IReadOnlyDictionary<string, int> ProcessResponse(string response)
        {
            var splitNewLinesResults = response.Split(new[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
            var resultsCollection = new Dictionary<string, int>(splitNewLinesResults.Length);
            foreach (var result in splitNewLinesResults)
            {
                var splitResult = result.Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
                // Each line is read as SUFFIX:COUNT; a line without exactly two parts or with a
                // non-integer count is skipped, and a repeated suffix keeps its last count.
                if (splitResult.Length == 2 && int.TryParse(splitResult[1], out var occurrences))
                {
                    resultsCollection[splitResult[0]] = occurrences;
                }
            }

            return resultsCollection;
        }
    }
}
