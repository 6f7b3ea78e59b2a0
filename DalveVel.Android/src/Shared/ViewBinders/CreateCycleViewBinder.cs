/*
 * Binds the create-cycle screen to CreateCycleViewModel. Two radio-style buttons choose between
 * the default and a custom cycle length, and an OK button runs the create command. A numeric entry
 * for the custom length is shown or hidden by the view model. Each radio button takes its command,
 * background tint, title and selected state from the view model. One boolean flag per button
 * drives both the tint and the selected state, so the two stay in step.
 */
using Android.Views;
using Android.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Shared.Converters;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class CreateCycleViewBinder : CoreViewBinder<ICreateCycleView, CreateCycleViewModel>
    {

       
        public CreateCycleViewBinder(ICreateCycleView view) : base(view)
        {
        }
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICreateCycleView, CreateCycleViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.UseDefaultRadioButton)
                .To(vm => vm.DefaultCycleLengthOnClickCommand);

            // BooleanColorConverter receives a two-colour array as its parameter and picks between
            // the two from DefaultCycleLengthSelected. The custom button is given the same array,
            // so both buttons share one pair of tints.
            bindingSet.Bind(BindableView.UseDefaultRadioButton)
                .For(CustomBindableProperties.BackgroundColor())
                .To(vm => vm.DefaultCycleLengthSelected)
                .WithConversion(new BooleanColorConverter(), new[] { Colors.GrayWith20Opacity, Colors.ActiveIcons.ColorWithAlpha(0.2f) });

            bindingSet.Bind(BindableView.UseDefaultRadioButton)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.UseDefaultCaption);

            bindingSet.Bind(BindableView.UseCustomRadioButton)
                .To(vm => vm.CustomCycleLengthOnClickCommand);

            bindingSet.Bind(BindableView.UseCustomRadioButton)
                 .For(CustomBindableProperties.BackgroundColor())
                 .To(vm => vm.CustomCycleLengthSelected)
                 .WithConversion(new BooleanColorConverter(), new[] { Colors.GrayWith20Opacity, Colors.ActiveIcons.ColorWithAlpha(0.2f) });

            bindingSet.Bind(BindableView.UseCustomRadioButton)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.UseCustomCaption);

            // Selected is bound to the same flag as the tint above, so a command that changes the
            // flag updates the highlight and the checked state together.
            bindingSet.Bind(BindableView.UseDefaultRadioButton)
                .For(CustomBindableProperties.Selected())
                .To(vm => vm.DefaultCycleLengthSelected);

            bindingSet.Bind(BindableView.UseCustomRadioButton)
                .For(CustomBindableProperties.Selected())
                .To(vm => vm.CustomCycleLengthSelected);

            bindingSet.Bind(BindableView.OkButton)
                .To(vm => vm.CreateCycleCommand);

            bindingSet.Bind(BindableView.OkButton)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.OkCaption);

            bindingSet.Bind(BindableView.OkButton)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.CanShowButton)
                .WithConversion(MvxConverters.Visibility);

            // CycleDays passes through NullableIntConverter on its way between the view model and
            // the entry.
            bindingSet.Bind(BindableView.CycleLength)
                .To(vm => vm.CycleDays)
                .WithConversion(new NullableIntConverter());

            bindingSet.Bind(BindableView.CycleLength)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.CanShowCycleDaysEntry)
                .WithConversion(MvxConverters.Visibility);

            bindingSet.Bind(BindableView.Recommendation)
                .To(vm => vm.Recommendation);

            bindingSet.Bind(BindableView.FirstDay)
                .To(vm => vm.FirstDayCaption);

            bindingSet.Bind(BindableView.FirstDay)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.CanShowHeading)
                .WithConversion(MvxConverters.Visibility);

            bindingSet.Bind(BindableView.CycleLengthUnit)
                .To(vm => vm.CycleLengthUnit);

            // The minimum-length control uses the same CanShowCycleDaysEntry flag as the entry, so
            // both appear and disappear together.
            bindingSet.Bind(BindableView.CycleMinimumLength)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.CanShowCycleDaysEntry)
                .WithConversion(MvxConverters.Visibility);
        }
    }
}
