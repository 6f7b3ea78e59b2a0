/*
 * Binds the last-period step to LastPeriodViewModel: a don't-know toggle, a title, the weekday
 * calendar and its header, and a Next button whose visibility, command and title come from the
 * view model.
 */
using System.Drawing;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Profile;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class LastPeriodViewBinder : CoreViewBinder<ILastPeriodView, LastPeriodViewModel>
    {
        public LastPeriodViewBinder(ILastPeriodView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ILastPeriodView, LastPeriodViewModel> bindingSet)
        {
			bindingSet.Bind(BindableView.DontKnow).For((btn) => btn.Checked).To((vm) => vm.LastPeriodNotKnown);
			// The CheckedChange event is named by string and bound to LastPeriodNotKnownCommand,
			// alongside the Checked property binding on the same control.
			bindingSet.Bind(BindableView.DontKnow).For("CheckedChange").To((vm) => vm.LastPeriodNotKnownCommand);

			bindingSet.Bind(BindableView.LastPeriodTitle).To((vm) => vm.LastPeriodTitle);
            bindingSet.Bind(BindableView).For((src) => src.WeekDays).To((vm) => vm.WeekDays);
			bindingSet.Bind(BindableView.Header).To((vm)=>vm.HeaderLabel);
			bindingSet.Bind(BindableView.Next).For(CustomBindableProperties.Visibility()).To((vm)=>vm.NextHidden).WithConversion("InvertedVisibility");
			bindingSet.Bind(BindableView.Next).To((vm)=>vm.NextCommand);

			bindingSet.Bind(BindableView.Next).For(CustomBindableProperties.ButtonTitle()).To((vm)=>vm.NextButton);

			bindingSet.Bind(BindableView.DontKnow).For(CustomBindableProperties.ButtonTitle()).To((vm) => vm.DontKnowButton);

            // BooleanColorConverter gets as its parameter an array of two System.Drawing colours,
            // Colors.GrayWith20Opacity and Colors.ActiveIcons at alpha 0.2F, for turning the
            // LastPeriodNotKnown flag into the button's background.
            bindingSet.Bind(BindableView.DontKnow).For(CustomBindableProperties.BackgroundColor()).To((vm) => vm.LastPeriodNotKnown).WithConversion(new BooleanColorConverter(), new Color[] { Colors.GrayWith20Opacity, MvxStyling.ColorWithAlpha(Colors.ActiveIcons, 0.2F) });
        }
    }
}
