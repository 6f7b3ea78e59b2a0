/*
 * Draws a three-segment password strength bar with SkiaSharp. Setting CurrentSecurityLevel raises
 * OnRefresh so the host can redraw. OnDraw paints all three segments in the grey background
 * colour, then fills as many segments as the level's integer value in that level's colour.
 */
using System;
using System.Collections.Generic;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Styling;
using SkiaSharp;
using DalveVel.Core.Helpers;

namespace DalveVel.Core.CustomControls.PasswordStrength
{
	public class PasswordStrengthView
	{


		public event EventHandler OnRefresh;
		private int height = 22;
		private const float segmentSpacing = 25;

		private PasswordStrengthEnum _currentSecurityLevel;

		public PasswordStrengthEnum CurrentSecurityLevel
		{
			get => _currentSecurityLevel;
			set
			{
				_currentSecurityLevel = value;
				if (OnRefresh != null)
				{
					OnRefresh(this, EventArgs.Empty);
				}
			}
		}
	

		/// <summary>
		/// Looks the colour up in the dictionary. A level with no entry would throw
		/// KeyNotFoundException.
		/// </summary>
		public SKColor CurrentColor => _strengthLevels[CurrentSecurityLevel];

		SKPaint linePaint = new SKPaint();
		SKPaint backgroundPaint = new SKPaint();

		private Dictionary<PasswordStrengthEnum, SKColor> _strengthLevels = new Dictionary<PasswordStrengthEnum, SKColor>
		{
			{ PasswordStrengthEnum.None, SKColor.Parse(Colors.CBRagDefaultGrey.ColorToHexString(true)) },
			{ PasswordStrengthEnum.DontMeetMinimumCriteria, SKColor.Parse(Colors.CBRagDefaultGrey.ColorToHexString(true)) },
			{ PasswordStrengthEnum.Weak, SKColor.Parse(Colors.CBRagRed.ColorToHexString(true)) },
			{ PasswordStrengthEnum.Medium, SKColor.Parse(Colors.CBRagAmber.ColorToHexString(true)) },
			{ PasswordStrengthEnum.Strong, SKColor.Parse(Colors.CBRagGreen.ColorToHexString(true)) }
		};



		public PasswordStrengthView()
		{
			// Raises OnRefresh before any handler can be attached, so in the constructor this only
			// sets the field.
			CurrentSecurityLevel = PasswordStrengthEnum.None;
			backgroundPaint.Color = _strengthLevels[PasswordStrengthEnum.None];
		}

		public void OnDraw(SKSurface surface)
		{
			var canvas = surface.Canvas;

			linePaint.StrokeWidth = height;
			linePaint.Color = CurrentColor;

			backgroundPaint.StrokeWidth = height;

			

			// Subtracts the two gaps and splits the rest into three. For example, a 375-wide clip
			// gives (375 - 50) / 3 ≈ 108.3 per segment.
			var segmentWidth = (((canvas.LocalClipBounds.Width - 2 * segmentSpacing) / 3));

			// Segment 1
			var segment1 = new SKRect(0, height, segmentWidth, 0);
			// Each rect spans from height down to 0, with top and bottom given in that order.
			canvas.DrawRoundRect(segment1, 32f, 32f, backgroundPaint);

			// Segment 2
			var segment2 = new SKRect(segmentWidth + segmentSpacing, height, 2 * segmentWidth + segmentSpacing, 0);
			canvas.DrawRoundRect(segment2, 32f, 32f, backgroundPaint);

			// Segment 3
			var segment3 = new SKRect(2 * (segmentWidth + segmentSpacing), height, 3 * segmentWidth + segmentSpacing * 2, 0);
			canvas.DrawRoundRect(segment3, 32f, 32f, backgroundPaint);

			var segments = new SKRect[] { segment1, segment2, segment3 };
			// Fills segments 0 through level-1 over the grey backgrounds, so a higher level lights
			// more segments.
			for (int i = 0; i < (int)CurrentSecurityLevel; i++)
			{

				canvas.DrawRoundRect(segments[i], 32f, 32f, linePaint);
			}
		}



	}
}
