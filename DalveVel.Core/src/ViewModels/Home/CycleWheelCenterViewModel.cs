/*
 * Holds what the centre of the cycle wheel displays: caption, icon, description, an animate flag
 * and three colours. Each settable property raises a change notification, and the divider flag is
 * derived from the caption and description.
 */
using System.Drawing;
using DalveVel.Core.Styling;
using MvvmCross.Base;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels.Home
{
	public class CycleWheelCenterViewModel : MvxViewModel
	{
		private string _caption = string.Empty;
		private string _icon = string.Empty;
		/// <summary>
		/// Backs IconShouldAnimate.
		/// </summary>
		private bool _iconShowAnimate = false;
		private string _description = string.Empty;
		/// <summary>
		/// All three colours start as Colors.Empty until they are set.
		/// </summary>
		private Color _captionColor = Colors.Empty;
		private Color _descriptionColor = Colors.Empty;
		private Color _dividerColor = Colors.Empty;

		public string Caption
		{
			get => _caption;
			set => SetProperty(ref _caption, value);
		}

		public string Icon
		{
			get => _icon;
			set => SetProperty(ref _icon, value);
		}

		public bool IconShouldAnimate
		{
			get => _iconShowAnimate;
			set => SetProperty(ref _iconShowAnimate, value);
		}

		public string Description
		{
			get => _description;
			set => SetProperty(ref _description, value);
		}

		/// <summary>
		/// True only when both caption and description are non-empty. It reads the backing fields
		/// on each get, and setting Caption or Description raises no change for this property.
		/// </summary>
		public bool ShowDivider
		{
			get => !string.IsNullOrEmpty(_caption) && !string.IsNullOrEmpty(_description);
		}

		public Color CaptionColor
		{
			get => _captionColor;
			set => SetProperty(ref _captionColor, value);
		}

		public Color DescriptionColor
		{
			get => _descriptionColor;
			set => SetProperty(ref _descriptionColor, value);
		}

		public Color DividerColor
		{
			get => _dividerColor;
			set => SetProperty(ref _dividerColor, value);
		}
	}
}
