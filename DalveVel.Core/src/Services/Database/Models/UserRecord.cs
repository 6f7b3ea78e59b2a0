/*
 * Holds one user's account row: credentials, access pin and token, activity and sync values, and
 * counters for an app-enjoyment prompt. Both constructors start the activity, login, verification
 * and transaction values at zero, and the equality operators route through Equals, which compares
 * a fixed subset of the fields.
 */
using System;
using Plugin.BLE.Abstractions;

namespace DalveVel.Core.Services.Database.Models
{
    public class UserRecord : DalveVel.Core.Models.Entity
    {
        public string UserId { get; set; }
        public int AccessPin { get; set; }
        public string AccessToken { get; set; }
        public string EmailAddress { get; set; }
        public int IsActive  { get; set; }
        public int LastSync { get; set; }
        public int LoggedIn { get; set; }
        public string Password { get; set; }
        public int TransactionNumber { get; set; }
        public int Verified { get; set; }
        public PromptResponseEnum EnjoyAppPromptResponse { get; set; }
        public int LastEnjoyAppPromptResponseCycleShown { get; set; }
        public int TimesEnjoyAppPromptResponseShown { get; set; }

        public int PasswordBreached { get; set; }

        public UserRecord(): base()
        {
            IsActive = 0;
            TransactionNumber = 0;
            LoggedIn = 0;
            Verified = 0;
        }

        /// <summary>
        /// Chains to this() so the four counters start at zero before the credentials are assigned.
        /// </summary>
        public UserRecord (string email, string password, string userid, int accesspin):this()
        {
            this.EmailAddress = email;
            this.Password = password;
            this.UserId = userid;
            this.AccessPin = accesspin;
        }

        public override bool Equals(object obj)
        {
            // A non-null object of another type throws InvalidCastException here. A null obj
            // leaves q null, so every comparison below is false.
            var q = (UserRecord)obj;
            // The prompt fields and PasswordBreached are not part of the comparison.
            return (
                    IsActive == q?.IsActive &&
                    UserId == q?.UserId &&
                    AccessPin == q?.AccessPin &&
                    AccessToken == q?.AccessToken &&
                    EmailAddress == q?.EmailAddress &&
                    LastSync == q?.LastSync &&
                    LoggedIn == q?.LoggedIn &&
                    Password == q?.Password &&
                    TransactionNumber == q?.TransactionNumber &&
                    Verified == q?.Verified
                   );
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(UserRecord lhs, UserRecord rhs)
        {
            // Casting to object compares references, which stops this operator from calling
            // itself. Two nulls are equal, and a null left side never equals a non-null right
            // side.
            if ((object)lhs == null)
            {
                return (object)rhs == null;
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(UserRecord lhs, UserRecord rhs)
        {
            return !(lhs == rhs);
        }
    }
}
