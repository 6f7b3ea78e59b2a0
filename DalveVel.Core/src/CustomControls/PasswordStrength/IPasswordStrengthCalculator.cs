/*
 * Checks whether a password is breached and rates its strength; the user's email is an optional
 * input.
 */
using System.Threading.Tasks;

namespace DalveVel.Core.CustomControls.PasswordStrength
{
    public interface IPasswordStrengthCalculator
	{
        Task<bool> IsPasswordBreached(string password);        

        PasswordStrengthEnum GetPasswordStrength(string password, string userEmail = null);
    }

    public enum PasswordStrengthEnum
    { 
        /// <summary>
        /// Values rise from -1 to 3, so strengths can be compared as integers.
        /// </summary>
        DontMeetMinimumCriteria = -1,
        None = 0,
        Weak = 1,
        Medium = 2,
        Strong = 3
    }
}
