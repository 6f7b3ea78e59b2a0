/*
 * Extends the cycle view model with the wheel's state: the day number, date and colour, a day
 * label, a notification banner with its icon and colour, alert fields, and a nested centre view
 * model. The parameterless constructor resolves the alert service from the MvvmCross IoC
 * container, so IAlertService must be registered before any instance is made. The accessibility
 * identifier is overridden to list a base entry spanning the whole cycle, followed by each
 * segment's range and day colour.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.Styling;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels.Home
{
	public class CycleWheelViewModel : CycleViewModel
	{
		private readonly IAlertService _alertService;

		private CycleWheelCenterViewModel _center;
		private int _dayNumber;
		private Color _dayColor = Colors.Empty;
		private string _notification = string.Empty;
		private string _dayLabel;
		private bool _notificationExpanded;
		private Color _notificationColor = Colors.Empty;
		private string _notificationIcon = string.Empty;
		private DateTime _date;
		private bool _showAlert;

		public CycleWheelViewModel()
		{
			_alertService = Mvx.IoCProvider.Resolve<IAlertService>();
			// Center starts as a fresh instance, so bindings to its properties never meet a null
			// Center.
			Center = new CycleWheelCenterViewModel();
		}

		#region Properties
		public CycleWheelCenterViewModel Center
		{
			get { return _center; }
			set { SetProperty(ref _center, value); }
		}

		public int DayNumber
		{
			get { return _dayNumber; }
			set { SetProperty(ref _dayNumber, value); }
		}

        public Color DayColor
		{
			get { return _dayColor; }
			set { SetProperty(ref _dayColor, value); }
		}

        public string Notification
		{
			get => _notification;
			set => SetProperty(ref _notification, value);
		}

		public string DayLabel
		{
			// Every "--" is removed from the label; a label that was never set reads as null
			// here.
			get => _dayLabel?.Replace("--","");
			// The raw value, dashes included, is stored and compared when checking for a change.
			set => SetProperty(ref _dayLabel, value);
		}

		public bool NotificationExpanded
		{
			get => _notificationExpanded;
			set => SetProperty(ref _notificationExpanded, value);
		}

		public Color NotificationColor
		{
			get => _notificationColor;
			set => SetProperty(ref _notificationColor, value);
		}

		/// <summary>
		/// Both show flags read the backing fields on each get and raise no change notification of
		/// their own.
		/// </summary>
		public bool ShowNotification => !string.IsNullOrEmpty(_notification);

		public bool ShowNotificationIcon
		{
			// An icon with an empty Notification still gives false, because the icon shows only
			// alongside a notification.
			get => !string.IsNullOrEmpty(_notificationIcon) && ShowNotification;
		}

		public string NotificationIcon
		{
			get => _notificationIcon;
			set => SetProperty(ref _notificationIcon, value);
		}

        public DateTime Date
		{
			get { return _date; }
			set { SetProperty(ref _date, value); }
		}

		public bool ShowAlert
		{
			get { return _showAlert; }
			set { SetProperty(ref _showAlert, value); }
		}

		/// <summary>
		/// The alert properties are backed by fields declared further down, after AlertButtons.
		/// </summary>
		public string AlertTitle
		{
			get { return _alertTitle; }
			set { SetProperty(ref _alertTitle, value); }
		}
		public string AlertCaption
		{
			get { return _alertCaption; }
			set { SetProperty(ref _alertCaption, value); }
		}

		public string[] AlertButtons
        {
			get { return _alertButtons; }
			set { SetProperty(ref _alertButtons, value); }
		}

        // Member variables
        string _alertTitle;
		string _alertCaption;
		string[] _alertButtons;

		/// <summary>
		/// A new command is built on each read, and it awaits the alert service call.
		/// </summary>
		public IMvxAsyncCommand ShowAlertPopupCommand => new MvxAsyncCommand(ShowAlertPopupTask);

		private async Task ShowAlertPopupTask()
		{
			await _alertService.ShowError("Some Error", "Error");
		}
		#endregion

		#region Parent
		/// <summary>
		/// Begins with a fixed entry running from day 1 to CycleLength, then adds one entry per
		/// segment with its DayColor. Entries are separated by spaces, and the trailing space is
		/// trimmed by AccessibilityIdentifier. A null Segments list yields only the first entry.
		/// For example, CycleLength 28 and one segment 1 to 5 gives "CycleSegment: Start:1 End:28
		/// Color: #009fdf CycleSegment: Start:1 End:5 Color: ...".
		/// </summary>
		protected override string GetAccessibilityIdentifier()
		{
            StringBuilder sb = new StringBuilder();
            sb.Append($"CycleSegment: Start:1 End:{CycleLength} Color: #009fdf ");
			if (Segments != null)
			{
				foreach (var segment in Segments)
				{
					string element = $"CycleSegment: Start:{segment.StartSegment} End:{segment.EndSegment} Color: {segment.DayColor.ColorToHexString(true)} ";
					sb.Append(element);
				}
			}
			return sb.ToString();
		}
		#endregion
	}
}
