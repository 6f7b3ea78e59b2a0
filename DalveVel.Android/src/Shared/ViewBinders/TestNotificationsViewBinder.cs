/*
 * Binds the test-reminder settings screen, which has two parallel sections, one for the day and
 * one for the day before. Each section has an on switch, a time button whose click runs a command
 * and whose title is the formatted picked time, a color for that button, an editable message, a
 * remaining-character count, and titles with accessibility identifiers. The DayIsOn and
 * DayBeforeIsOn flags each drive several targets at once: a property on the view itself, the
 * switch, and the visibility of the frequency and message layouts.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.Converters;
using MvvmCross.Converters;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.ViewModels.Settings.TestReminders;
namespace DalveVel.Shared.ViewBinders
{
    public class TestNotificationsViewBinder : CoreViewBinder<ITestNotificationsView, TestRemindersViewModel>
    {
        public TestNotificationsViewBinder(ITestNotificationsView view) : base(view)
        {
        }
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ITestNotificationsView, TestRemindersViewModel> bindingSet)
        {
           
            // Binding to BindableView itself, with For naming a property, targets a property of
            // the view object rather than one of its child controls; the screen title is set this
            // way.
            bindingSet.Bind(BindableView)
                .For(CustomBindableProperties.Title())
                .To(vm => vm.Title);
            #region Day
            // DayIsOn and DayShowTime are pushed into same-named properties of the view, found by
            // nameof, so renaming the view property keeps the binding string in step.
            bindingSet.Bind(BindableView)
                .For(nameof(BindableView.DayIsOn))
                .To(vm => vm.DayIsOn);
            bindingSet.Bind(BindableView)
                .For(nameof(BindableView.DayShowTime))
                .To(vm => vm.DayShowTime);

            bindingSet.Bind(BindableView.DayRemainingCharacters)
                .To(vm => vm.DayRemainingCharacterCount);

            // Accessibility identifiers are given as string arguments to To instead of view model
            // lambdas.
            bindingSet.Bind(BindableView.DayRemainingCharacters)
				.For(CustomBindableProperties.AccessibilityIdentifier())
				.To("CT_Notification_DayRemainingCharacters");

            bindingSet.Bind(BindableView.DayTitle)
               .To(vm => vm.DayTitle);

            bindingSet.Bind(BindableView.DayTitle)
              .For(CustomBindableProperties.AccessibilityIdentifier())
              .To("CT_Notification_DayTitle");

            bindingSet.Bind(BindableView.DayTimeTitle)
              .To(vm => vm.DayTime);

            bindingSet.Bind(BindableView.DayTimeTitle)
              .For(CustomBindableProperties.AccessibilityIdentifier())
              .To("CT_Notification_DayTimeTitle");

            bindingSet.Bind(BindableView.DayReminderMessageTitle)
                .To(vm => vm.DayReminderTitle);
            
            bindingSet.Bind(BindableView.DayReminderMessageTitle)
              . For(CustomBindableProperties.AccessibilityIdentifier())
                .To("CT_Notification_DayReminderTitle");
            
            #endregion
            #region Before Day
            bindingSet.Bind(BindableView)
                 .For(nameof(BindableView.DayBeforeIsOn))
                 .To(vm => vm.DayBeforeIsOn);
            bindingSet.Bind(BindableView)
                .For(nameof(BindableView.DayBeforeShowTime))
                .To(vm => vm.DayBeforeShowTime);

            // The day time button sits in the Before Day region but belongs to the day section:
            // its click runs DayTimeClickCommand, and its color and title come from the day
            // properties.
            bindingSet.Bind(BindableView.DayTime)
                   .To(vm => vm.DayTimeClickCommand);

            bindingSet.Bind(BindableView.DayTime)
               .For(CustomBindableProperties.ForegroundColor())
               .To(vm => vm.DayTimeColor)
               .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.DayTime)
				.For(CustomBindableProperties.AccessibilityIdentifier())
				.To("CT_Notification_DayTime");

            // The picked time is shown through TimeFormatValueConverter with the parameter hh\:mm,
            // meaning two-digit hours and minutes with an escaped colon. For example, 7 hours 5
            // minutes would show as 07:05 if the converter applies the parameter as a .NET time
            // format.
            bindingSet.Bind(BindableView.DayTime)
				.For(CustomBindableProperties.ButtonTitle())
				.To(vm => vm.DayTimePicker)
				.WithConversion(new TimeFormatValueConverter(), "hh\\:mm");

			bindingSet.Bind(BindableView.DayBeforeTime)
				   .To(vm => vm.DayBeforeTimeClickCommand);

            bindingSet.Bind(BindableView.DayBeforeTime)
				.For(CustomBindableProperties.AccessibilityIdentifier())
				.To("CT_Notification_DayBeforeTime");

            bindingSet.Bind(BindableView.DayBeforeTime)
               .For(CustomBindableProperties.ForegroundColor())
               .To(vm => vm.DayBeforeTimeColor)
               .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.DayBeforeTime)
				.For(CustomBindableProperties.AccessibilityIdentifier())
				.To("CT_Notification_DayBeforeTime");

			bindingSet.Bind(BindableView.DayBeforeTime)
				.For(CustomBindableProperties.ButtonTitle())
				.To(vm => vm.DayBeforeTimePicker)
				.WithConversion(new TimeFormatValueConverter(), "hh\\:mm");

			bindingSet.Bind(BindableView.DayBeforeRemainingCharacters)
                .To(vm => vm.DayBeforeRemainingCharacterCount);

            bindingSet.Bind(BindableView.DayBeforeTitle)
               .To(vm => vm.DayBeforeTitle);

            bindingSet.Bind(BindableView.DayBeforeTitle)
              .For(CustomBindableProperties.AccessibilityIdentifier())
              .To("CT_Notification_DayBeforeTitle");

            bindingSet.Bind(BindableView.DayBeforeTimeTitle)
              .To(vm => vm.DayBeforeTime);

            bindingSet.Bind(BindableView.DayBeforeTimeTitle)
              .For(CustomBindableProperties.AccessibilityIdentifier())
              .To("CT_Notification_DayBeforeTimeTitle");

            bindingSet.Bind(BindableView.DayBeforeReminderMessageTitle)
                .To(vm => vm.DayBeforeReminderTitle);

            bindingSet.Bind(BindableView.DayBeforeReminderMessageTitle)
              .For(CustomBindableProperties.AccessibilityIdentifier())
                .To("CT_Notification_DayBeforeReminderMessageTitle");

            #endregion

            // These switch bindings have no For, so the switch's default binding property carries
            // the flag.
            bindingSet.Bind(BindableView.DaySwitch)
				.To(vm => vm.DayIsOn);

			bindingSet.Bind(BindableView.DayBeforeSwitch)
                .To(vm => vm.DayBeforeIsOn);

            // The edit fields hold the reminder texts DayMessage and DayBeforeMessage; the
            // remaining-character counts shown above are separate view model properties.
            bindingSet.Bind(BindableView.DayEditMessage)
			   .To(vm => vm.DayMessage);

			bindingSet.Bind(BindableView.DayBeforeEditMessage)
				.To(vm => vm.DayBeforeMessage);

            // The Visibility converter maps the flag to a visibility, so the frequency and message
            // layouts of each section appear or hide with its switch state.
            bindingSet.Bind(BindableView.DayFrequencyLayout)
               .For(CustomBindableProperties.Visibility())
               .To(vm => vm.DayIsOn)
               .WithConversion(MvxConverters.Visibility);
            bindingSet.Bind(BindableView.DayMessageLayout)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.DayIsOn)
                .WithConversion(MvxConverters.Visibility);

            bindingSet.Bind(BindableView.DayBeforeFrequencyLayout)
                  .For(CustomBindableProperties.Visibility())
                  .To(vm => vm.DayBeforeIsOn)
                  .WithConversion(MvxConverters.Visibility);
            bindingSet.Bind(BindableView.DayBeforeMessageLayout)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.DayBeforeIsOn)
                .WithConversion(MvxConverters.Visibility);
        }



    }
}
