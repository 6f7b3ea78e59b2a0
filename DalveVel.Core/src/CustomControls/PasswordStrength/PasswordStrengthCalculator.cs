/*
 * Rates a password as None, DontMeetMinimumCriteria, Weak, Medium or Strong. An empty password and
 * the length check are handled first; after that the zxcvbn score decides. Zxcvbn also receives a
 * word list: the fixed known words plus the dot-separated parts of the user's email name, so a
 * password built from them scores lower. A separate async method asks the pwned-password service
 * whether the password is breached.
 */
using System;
using MvvmCross;
using DalveVel.Core.Services;
using Zxcvbn;

namespace DalveVel.Core.CustomControls.PasswordStrength
{
	public class PasswordStrengthCalculator : IPasswordStrengthCalculator
	{
		private readonly IPwnedPasswordClientService _pwnedPasswordClientService;

		/// <summary>
		/// Passed to zxcvbn as user-specific words, which lowers the score of any password
		/// containing them.
		/// </summary>
		private readonly string[] KnownWords = new string[] { "altatra", "altatrame", "spdspark", "minerva", "natura" };

		public PasswordStrengthCalculator()
		{            
			this._pwnedPasswordClientService = Mvx.IoCProvider.Resolve<IPwnedPasswordClientService>();
		}

		public async System.Threading.Tasks.Task<bool> IsPasswordBreached(string password)
		{
			return await _pwnedPasswordClientService.HasPasswordBeenCompromised(password);

		}

		public PasswordStrengthEnum GetPasswordStrength(string password, string userEmail = null)
		{
			if (String.IsNullOrEmpty(password))
				return PasswordStrengthEnum.None;

			if (!MeetMinimumCriteria(password))
				return PasswordStrengthEnum.DontMeetMinimumCriteria;

			string[] words = null;

			if (!String.IsNullOrEmpty(userEmail))
			{
				int atPosition = userEmail.IndexOf('@');
				// Takes the text before '@', or the whole string if there is none, and splits it
				// on dots. For example, "first.last@host" gives ["first", "last"].
				string[] emailUserName = (atPosition < 0 ? userEmail : userEmail.Substring(0, atPosition)).Split('.');
				words = new string[KnownWords.Length + emailUserName.Length];
				KnownWords.CopyTo(words, 0);
				// userInfo values start after KnownWords
				int j = 0;
				// Copies the email parts into the slots after the known words, in order.
				for (int i = KnownWords.Length; i < words.Length; i++)
				{
					words[i] = emailUserName[j];
					j++;
				}
			}


			// Evaluate password
			var result = Zxcvbn.Core.EvaluatePassword(password, words == null ? KnownWords : words);

			// Zxcvbn scores run from 0 to 4: below 3 is Weak, exactly 3 is Medium, and 4 is
			// Strong.
			if (result.Score < 3)
				return PasswordStrengthEnum.Weak;
			if (result.Score==3)
				return PasswordStrengthEnum.Medium;
			return PasswordStrengthEnum.Strong;
		}

		private bool MeetMinimumCriteria(string password)
		{
			// Accepts 8 to 64 characters inclusive.
			return password.Length > 7 && password.Length < 65;
		}
	}
}
