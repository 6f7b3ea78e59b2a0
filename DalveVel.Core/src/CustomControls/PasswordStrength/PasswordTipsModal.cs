/*
 * Shows five localised password tips as one bullet list in a single alert, with a blank line
 * between tips.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels;
using DalveVel.Core.CustomControls.PasswordStrength;

namespace DalveVel.Core.CustomControls.PasswordStrength
{
	internal static class PasswordTipsModal
	{
		internal static async Task Show(IAlertService alertService)
		{
			var messages = new string[] { $"•   {CoreText.CT_Alert_Password_1}", $"•   {CoreText.CT_Alert_Password_2}", $"•   {CoreText.CT_Alert_Password_3}",
										$"•   {CoreText.CT_Alert_Password_4}", $"•   {CoreText.CT_Alert_Password_5}"};
			// Two newlines between tips leave a blank line between the bullets.
			string combinedString = String.Join(System.Environment.NewLine + System.Environment.NewLine, messages);
			
			await alertService.Show($"{CoreText.CT_Alert_Password_tips}", combinedString, "Ok");

		}
	}
}
