/*
 * Binds the questions-and-answers screen: three buttons each get a command, a title and a
 * foreground color. All three colors read the single ButtonForegroundColor, converted to a native
 * color, so the buttons share one color.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class QuestionsAndAnswersViewBinder : CoreViewBinder<IQuestionsAndAnswersView, QuestionsAndAnswersViewModel>
    {
        public QuestionsAndAnswersViewBinder(IQuestionsAndAnswersView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IQuestionsAndAnswersView, QuestionsAndAnswersViewModel> bindingSet)
        {
            // These command bindings have no For, so each command goes to the control's default
            // binding property; the ButtonTitle bindings below set the visible text separately.
            bindingSet.Bind(BindableView.AboutApp)
                .To(vm => vm.ShowAboutAppCommand);
            bindingSet.Bind(BindableView.AboutConnecting)
                .To(vm => vm.ShowAboutConnectingCommand);
            bindingSet.Bind(BindableView.OtherQandA)
                .To(vm => vm.ShowOtherQandACommand);

            bindingSet.Bind(BindableView.AboutApp)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.AboutAppButton);
            bindingSet.Bind(BindableView.AboutConnecting)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.AboutConnectingButton);
            bindingSet.Bind(BindableView.OtherQandA)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.OtherQandAButton);

            // NativeColor converts the view model's color value into the platform color that the
            // ForegroundColor property takes; the same conversion is repeated for each button.
            bindingSet.Bind(BindableView.AboutApp)
               .For(CustomBindableProperties.ForegroundColor())
               .To(vm => vm.ButtonForegroundColor)
               .WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.AboutConnecting)
               .For(CustomBindableProperties.ForegroundColor())
               .To(vm => vm.ButtonForegroundColor)
               .WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.OtherQandA)
               .For(CustomBindableProperties.ForegroundColor())
               .To(vm => vm.ButtonForegroundColor)
               .WithConversion(MvxConverters.NativeColor);
        }
    }
}
