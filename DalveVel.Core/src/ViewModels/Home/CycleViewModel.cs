/*
 * Holds one cycle's start and end dates, its length and its list of segment view models, each with
 * change notification. From these it builds a header string and a space-separated accessibility
 * identifier that subclasses can reshape by overriding GetAccessibilityIdentifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalveVel.Core.Helpers;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels.Home
{
	public class CycleViewModel : MvxViewModel
	{
		private List<CycleSegmentViewModel> _segments;
		private DateTime _startDate;
		private DateTime _endDate;
		private int _cycleLength;

		/// <summary>
		/// A plain public field, so setting it raises no change notification.
		/// </summary>
		public bool PreviousCycle;

		public CycleViewModel()
		{
		}

		public List<CycleSegmentViewModel> Segments
		{
			get => _segments;
			set => SetProperty(ref _segments, value);
		}

		public DateTime StartDate
		{
			get => _startDate;
			set => SetProperty(ref _startDate, value);
		}

		public DateTime EndDate
		{
			get => _endDate;
			set => SetProperty(ref _endDate, value);
		}

		public int CycleLength
		{
			get => _cycleLength;
			set => SetProperty(ref _cycleLength, value);
		}

		/// <summary>
		/// Both dates go through ToDate(true) and are joined by " - ". The property is computed on
		/// each read and is not notified when either date changes.
		/// </summary>
		public string HeaderText => StartDate.ToDate(true) + " - " + EndDate.ToDate(true);

		/// <summary>
		/// TrimEnd removes the space that follows the DATE_RANGE part, which remains at the end
		/// when Segments is empty.
		/// </summary>
		public string AccessibilityIdentifier => GetAccessibilityIdentifier().TrimEnd();

		protected virtual string GetAccessibilityIdentifier()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("DATE_RANGE:" + HeaderText + " ");
			// Segments must be set before this runs, because a null list throws here.
			foreach (var segment in Segments)
			{
				// The last segment gets no separator, so the entries are joined by semicolons.
				// Last() runs again for every segment.
				string separator = ReferenceEquals(segment, Segments.Last()) ? "" : ";";
				var colors = segment.ColorsForSegment();
				// Item2 of ColorsForSegment is written as the border colour and Item1 as the fill
				// colour.
				sb.Append($"COMPARE_SEGMENT[START:{segment.StartSegment} END:{segment.EndSegment},BORDER_COLOR:{colors.Item2.ColorToHexString(true)},FILL_COLOR:{colors.Item1.ColorToHexString(true)}]{separator}");
			}
			return sb.ToString();
		}
	}
}
