/*
 * Holds the bindable state of one tag item. Every setter goes through SetProperty, which raises a
 * change notification only when the new value differs from the stored one.
 */
using System;
using MvvmCross.ViewModels;
using DalveVel.Core.Styling;
using DalveVel.Core.Localisation;
using System.Drawing;

namespace DalveVel.Core.ViewModels
{
    public class TagItemViewModel : MvxViewModel
    {
        string _imageName;
        bool _imageShouldAnimate;
        /// <summary>
        /// Starts as an empty string, with the colour starting as Colors.Empty, so a new item has
        /// defined text and colour before anything is set.
        /// </summary>
        string _resultText = "";
        Color _color = Colors.Empty;
        bool _shouldDisplayTimestamp;
        /// <summary>
        /// Holds DateTime's default value until set. ShouldDisplayTimestamp is a separate flag and
        /// never changes this value.
        /// </summary>
        DateTime _timestamp;
        string _accessibilityIdentifier;

        public string ImageName
        {
            get { return _imageName; }
            set { SetProperty(ref _imageName, value); }
        }

        public bool ImageShouldAnimate
        {
            get { return _imageShouldAnimate; }
            set { SetProperty(ref _imageShouldAnimate, value); }
        }

        public string ResultText
        {
            get { return _resultText; }
            set { SetProperty(ref _resultText, value); }
        }

        public Color Color
        {
            get { return _color; }
            set { SetProperty(ref _color, value); }
        }

        public bool ShouldDisplayTimestamp
        {
            get { return _shouldDisplayTimestamp; }
            set { SetProperty(ref _shouldDisplayTimestamp, value); }
        }

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { SetProperty(ref _timestamp, value); }
        }

        public string AccessibilityIdentifier
        {
            get { return _accessibilityIdentifier; }
            set { SetProperty(ref _accessibilityIdentifier, value); }
        }

        /// <summary>
        /// Takes no parameters, and every value is filled in afterwards through the property
        /// setters.
        /// </summary>
        public TagItemViewModel()
        {
        }
    }
}
