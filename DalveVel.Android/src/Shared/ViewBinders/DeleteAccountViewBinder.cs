/*
 * Binds the delete-account screen to DeleteAccountViewModel. Two labels each get text and a
 * colour, and a password confirmation field gets a placeholder, a value and a visual state. The
 * Delete and Cancel buttons each receive a title and a command.
 */
using Android.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Android.CustomControls;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class DeleteAccountViewBinder : CoreViewBinder<IDeleteAccountView, DeleteAccountViewModel>
    {
        public DeleteAccountViewBinder(IDeleteAccountView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IDeleteAccountView, DeleteAccountViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.SorryYouAreLeaving)
                .To(vm => vm.SorryYouAreLeaving);

            bindingSet.Bind(BindableView.SorryYouAreLeaving)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.TitleColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.DeleteYourAccount)
                .To(vm => vm.DeleteYourAccount);


            // The description colour goes through the same native-colour conversion as the title
            // colour above.
            bindingSet.Bind(BindableView.DeleteYourAccount)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.DescriptionColor)
                .WithConversion(MvxConverters.NativeColor);

            // The confirmation field carries three bindings: the one without For holds the entered
            // text, and the other two target custom properties for placeholder and visual state.
            bindingSet.Bind(BindableView.ConfirmPassword)
                .For(CustomBindableProperties.Placeholder())
                .To(vm => vm.ConfirmPasswordPlaceHolder);

            bindingSet.Bind(BindableView.ConfirmPassword)
                .To(vm => vm.ConfirmPassword);

            bindingSet.Bind(BindableView.ConfirmPassword)
                .For(CustomBindableProperties.VisualState())
                .To(vm => vm.ConfirmPasswordState);

            bindingSet.Bind(BindableView.Deletebutton)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.Delete);

            bindingSet.Bind(BindableView.Cancel)
               .For(CustomBindableProperties.ButtonTitle())
               .To(vm => vm.Cancel);

            // Titles are bound from the Delete and Cancel strings, while clicks go to
            // DeleteAccountCommand and CancelCommand.
            bindingSet.Bind(BindableView.Deletebutton)
                .To(vm => vm.DeleteAccountCommand);

            bindingSet.Bind(BindableView.Cancel)
               .To(vm => vm.CancelCommand);
        }
    }
}
