/*
 * Pairs a display name with a SkiaSharp colour; only the colour is exposed.
 */
using SkiaSharp;

namespace DalveVel.Core.CustomControls.PasswordStrength
{
	public class PasswordStrengthLevel
	{
		public PasswordStrengthLevel(string displayName, SKColor color)
		{
			_displayName = displayName;
			Color = color;
		}

		private string _displayName;

		public SKColor Color { get; set; }
	}
}
