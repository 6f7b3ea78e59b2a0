// Stand-in for the User Management Service (UMS): POST api/Account/{operation}, answers {Result, Reason, ...}
// with Result "OK" or "Failed" and the Reason the app tells apart (UserNotActive, UserNotFound, AccountLocked,
// AccountAlreadyExists). Mails (activation, password reset) are written to the mail writer with their links.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DalveVel.Servers
{
    internal class Account
    {
        public Guid UserId = Guid.NewGuid();
        public int AccessPin = RandomNumberGenerator.GetInt32(1000, 10000);
        public string Email;
        public HashSet<string> EmailHashes;
        public HashSet<string> PasswordHashes;
        public bool Active;
        public int FailedSignIns;
        public string ActivationToken, ResetToken;
    }

    internal class AccountStore
    {
        public const int SignInAttempts = 3;
        public readonly object Lock = new object();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Dictionary<string, Guid> AccessTokens = new Dictionary<string, Guid>();
        public readonly Dictionary<Guid, UserData> Data = new Dictionary<Guid, UserData>();
        public readonly TextWriter Mail;

        public AccountStore(TextWriter mail) => Mail = mail;

        /// <summary>
        /// The forms the app may send SHA-1(text) in: base64 and hex (upper and lower case) of the UTF-8 bytes.
        /// </summary>
        public static HashSet<string> Sha1Forms(string text)
        {
            var hash = SHA1.HashData(Encoding.UTF8.GetBytes(text ?? ""));
            var hex = Convert.ToHexString(hash);
            return new HashSet<string> { Convert.ToBase64String(hash), hex, hex.ToLowerInvariant() };
        }

        public Account ByEmail(string email) => Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));

        public Account ByEmailHash(string hash) => Accounts.FirstOrDefault(a => hash != null && a.EmailHashes.Contains(hash));

        public void SendActivationMail(Account account, string baseUrl)
        {
            account.ActivationToken = Guid.NewGuid().ToString("N");
            SendMail(account.Email, "Activate your DalveVel account", $"{baseUrl}activate/{account.ActivationToken}");
        }

        public void SendMail(string to, string subject, string link)
        {
            lock (Mail)
            {
                Mail.WriteLine($"[mail] To: {to} | Subject: {subject} | Link: {link}");
                Mail.Flush();
            }
        }
    }

    internal static class AccountServer
    {
        public class Request
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public string Email { get; set; }
            public string OldEmail { get; set; }
            public string NewEmail { get; set; }
            public string OldPassword { get; set; }
            public string NewPassword { get; set; }
            public int AccessPin { get; set; }
            public Guid UserId { get; set; }
            public string Region { get; set; }
        }

        private static object Ok(object extra = null) => Answer("OK", null, extra);

        private static object Failed(string reason) => Answer("Failed", reason, null);

        private static object Answer(string result, string reason, object extra)
        {
            var answer = new JsonObject { ["Result"] = result, ["UserId"] = Guid.Empty.ToString(), ["AccessPin"] = 0 };
            if (reason != null)
                answer["Reason"] = reason;
            if (extra != null)
                foreach (var pair in System.Text.Json.JsonSerializer.SerializeToNode(extra).AsObject().ToList())
                    answer[pair.Key] = pair.Value?.DeepClone();
            return answer;
        }

        private static object Services(HttpRequest request) => new[] { new { Name = "Datasync", Region = "local", Url = request.BaseUrl() } };

        /// <summary>Counts a failed password; the account locks after SignInAttempts failures in a row.</summary>
        private static object WrongPassword(Account account)
        {
            account.FailedSignIns++;
            return Failed(account.FailedSignIns >= AccountStore.SignInAttempts ? "AccountLocked" : "UserNotFound");
        }

        public static void Map(WebApplication app, AccountStore store)
        {
            void Post(string operation, Func<Request, HttpRequest, object> handle) =>
                app.MapPost("/api/Account/" + operation, (Request body, HttpRequest request) =>
                {
                    lock (store.Lock)
                        return Results.Json(handle(body, request));
                });

            app.MapPost("/api/Account/WarmUp", () => Results.Ok());

            Post("CreateAccount", (r, http) =>
            {
                if (string.IsNullOrEmpty(r.Username) || string.IsNullOrEmpty(r.Password))
                    return Failed("InvalidRequest");
                if (store.ByEmail(r.Username) != null)
                    return Failed("AccountAlreadyExists");
                var account = new Account { Email = r.Username, EmailHashes = AccountStore.Sha1Forms(r.Username), PasswordHashes = new HashSet<string> { r.Password } };
                store.Accounts.Add(account);
                store.SendActivationMail(account, http.BaseUrl());
                return Ok(new { UserId = account.UserId, AccessPin = account.AccessPin, Services = Services(http) });
            });

            Post("SendAccountActivationEmail", (r, http) =>
            {
                var account = store.ByEmail(r.Email);
                if (account == null)
                    return Failed("UserNotFound");
                if (!account.Active)
                    store.SendActivationMail(account, http.BaseUrl());
                return Ok();
            });

            Post("AuthenticateUser", (r, http) =>
            {
                var account = store.ByEmailHash(r.Username);
                if (account == null)
                    return Failed("UserNotFound");
                if (account.FailedSignIns >= AccountStore.SignInAttempts)
                    return Failed("AccountLocked");
                if (!account.PasswordHashes.Contains(r.Password ?? ""))
                    return WrongPassword(account);
                account.FailedSignIns = 0;
                if (!account.Active)
                    return Failed("UserNotActive");
                var token = Guid.NewGuid().ToString("N");
                store.AccessTokens[token] = account.UserId;
                return Ok(new { UserId = account.UserId, AccessPin = account.AccessPin, AccessToken = token, Services = Services(http) });
            });

            Post("CheckEmailAvailability", (r, http) => store.ByEmailHash(r.Username) == null ? Ok() : Failed("AccountAlreadyExists"));

            Post("GetAccountStatus", (r, http) =>
            {
                var account = store.Accounts.FirstOrDefault(a => a.UserId == r.UserId);
                return account == null ? Failed("UserNotFound") : account.Active ? Ok() : Failed("UserNotActive");
            });

            Post("ForgottenPassword", (r, http) =>
            {
                var account = store.ByEmail(r.Username);
                if (account == null)
                    return Failed("UserNotFound");
                account.ResetToken = Guid.NewGuid().ToString("N");
                store.SendMail(account.Email, "Reset your DalveVel password", $"{http.BaseUrl()}reset/{account.ResetToken}");
                return Ok();
            });

            Post("ChangeEmail", (r, http) =>
            {
                var account = store.ByEmail(r.OldEmail);
                if (account == null)
                    return Failed("UserNotFound");
                if (!account.PasswordHashes.Contains(r.Password ?? ""))
                    return WrongPassword(account);
                if (store.ByEmail(r.NewEmail) != null)
                    return Failed("AccountAlreadyExists");
                // The new address must be confirmed: the account waits for its activation link.
                account.Email = r.NewEmail;
                account.EmailHashes = AccountStore.Sha1Forms(r.NewEmail);
                account.Active = false;
                store.SendActivationMail(account, http.BaseUrl());
                return Ok();
            });

            Post("UpdatePassword", (r, http) =>
            {
                var account = store.ByEmailHash(r.Email);
                if (account == null)
                    return Failed("UserNotFound");
                if (!account.PasswordHashes.Contains(r.OldPassword ?? ""))
                    return WrongPassword(account);
                account.PasswordHashes = new HashSet<string> { r.NewPassword };
                return Ok();
            });

            Post("DeleteAccount", (r, http) =>
            {
                var account = store.ByEmail(r.Username);
                if (account == null || account.AccessPin != r.AccessPin)
                    return Failed("UserNotFound");
                if (account.FailedSignIns >= AccountStore.SignInAttempts)
                    return Failed("AccountLocked");
                if (!account.PasswordHashes.Contains(r.Password ?? ""))
                    return WrongPassword(account);
                store.Accounts.Remove(account);
                foreach (var token in store.AccessTokens.Where(t => t.Value == account.UserId).Select(t => t.Key).ToList())
                    store.AccessTokens.Remove(token);
                store.Data.Remove(account.UserId);
                return Ok();
            });

            // The links of the mails, opened in a browser.
            app.MapGet("/activate/{token}", (string token) =>
            {
                lock (store.Lock)
                {
                    var account = store.Accounts.FirstOrDefault(a => a.ActivationToken == token);
                    if (account == null)
                        return WebPages.Page("Activation", "This link is no longer valid.");
                    account.Active = true;
                    account.ActivationToken = null;
                    return WebPages.Page("Activation", $"The account {account.Email} is active. You can sign in in the app.");
                }
            });
            app.MapGet("/reset/{token}", (string token) => WebPages.Page("Reset password",
                $"<form method=\"post\">New password: <input type=\"password\" name=\"password\"><input type=\"submit\" value=\"Set\"></form>"));
            app.MapPost("/reset/{token}", (string token, HttpRequest request) =>
            {
                var password = request.Form["password"].ToString();
                lock (store.Lock)
                {
                    var account = store.Accounts.FirstOrDefault(a => a.ResetToken == token);
                    if (account == null || password == "")
                        return WebPages.Page("Reset password", "This link is no longer valid.");
                    // The app sends SHA-1(password): any of its forms is taken from now on. Resetting unlocks.
                    account.PasswordHashes = AccountStore.Sha1Forms(password);
                    account.FailedSignIns = 0;
                    account.ResetToken = null;
                    return WebPages.Page("Reset password", "Your password has been changed.");
                }
            }).DisableAntiforgery();
        }
    }
}
