/*
 * Binds the account menu: the email and password rows open their screens through click commands,
 * three text controls show view model strings, and the sign-out and delete-account controls get
 * their title and commands.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class MenuAccountViewBinder : CoreViewBinder<IMenuAccountView, MenuAccountViewModel>
    {
        public MenuAccountViewBinder(IMenuAccountView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IMenuAccountView, MenuAccountViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.EmailView)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowEmailCommand);

            bindingSet.Bind(BindableView.PasswordView)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowPasswordCommand);

            bindingSet.Bind(BindableView.UserEmail)
              .To(vm => vm.UserEmail);

            bindingSet.Bind(BindableView.Email)
              .To(vm => vm.EmailTextView);

            bindingSet.Bind(BindableView.Password)
              .To(vm => vm.PasswordTextView);

            bindingSet.Bind(BindableView.SignOut)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.SignOutButton);

            // Sign-out carries a command binding here, with no For, so the control's default
            // binding property is used, alongside a ButtonTitle binding from SignOutButton.
            bindingSet.Bind(BindableView.SignOut)
			   .To(vm => vm.SignOutCommand);

            bindingSet.Bind(BindableView.SignOut)
              .For(CustomBindableProperties.ButtonTitle())
              .To(vm => vm.SignOutButton);

            bindingSet.Bind(BindableView.DeleteAccount)
              .To(vm => vm.DeleteAccountCommand);

        }
    }
}
