/*
 * Wraps one CycleSegment for binding. It exposes the segment's range, draw order and flags
 * read-only, and maps them to fill and border colours from the shared Colors palette.
 */
using System;
using System.Drawing;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Styling;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace DalveVel.Core.ViewModels.Home
{
	public class CycleSegmentViewModel : MvxViewModel
	{
		private readonly CycleSegment _segment;
		
		public CycleSegmentViewModel(CycleSegment segment)
		{
			_segment = segment;
		}

		public int StartSegment => _segment.Start;
		public int EndSegment => _segment.End;
		public int ZOrder => _segment.ZOrder;
		public TestResultEnum Type => _segment.Type;
		public bool Period => _segment.Period;
		public bool Future => _segment.Future;
		public bool TestDay => _segment.TestDay;

		public Color DayColor => GetSegmentColorForDay();
		
		/// <summary>
		/// Order matters here. A future segment that is neither a test day nor a Peak result is
		/// bright blue, even with an Error type. Otherwise, empty segments (no result, not period,
		/// not test day) and Error segments get a white fill with a light blue border, and the rest
		/// use the day colour for both.
		/// </summary>
		public (Color Background, Color Border) ColorsForSegment()
		{
			var hasResult = (Type == TestResultEnum.None && !Period && !TestDay) || Type == TestResultEnum.Error;
			
			if (Future && !TestDay && Type != TestResultEnum.Peak)
			{
				var blue = Colors.CBBrightBlue;
				// The literal's element names are discarded; the values map by position to
				// Background and Border.
				return (start: blue, end: blue);
			}

			if (hasResult)
			{
				return (start: Color.White, end: Colors.CBLightBlue);
			}

			var dayColor = Colors.ColorForDay(Type, Period, TestDay);
			return (start: dayColor, end: dayColor);
		}

		private Color GetSegmentColorForDay() => Colors.ColorForDay(Type, Period, TestDay).MultiplyAlpha(1f);
	}
}
