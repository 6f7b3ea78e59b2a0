/*
 * Binds the delete-cycle dialog to DeleteCycleViewModel: a confirm button and a keep button, each
 * with a title and its own command, plus a heading and two message labels.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class DeleteCycleViewBinder : CoreViewBinder<IDeleteCycleView, DeleteCycleViewModel>
    {
        public DeleteCycleViewBinder(IDeleteCycleView view) : base(view)
        {
        }
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IDeleteCycleView, DeleteCycleViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.OkDeleteButton)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.OkDeleteCaption);

            // Without For, the button binds to its default target, so pressing it runs
            // DeleteCycleCommand.
            bindingSet.Bind(BindableView.OkDeleteButton)
                .To(vm => vm.DeleteCycleCommand);

            bindingSet.Bind(BindableView.DontDeleteButton)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.DontDeleteCycleCaption);

            bindingSet.Bind(BindableView.DontDeleteButton)
                .To(vm => vm.DontDeleteCycleCommand);
            // The three labels get text only, with no colour or visibility bindings.
            bindingSet.Bind(BindableView.HeadingLabel)
               .To(vm => vm.HeadingMessage);
            bindingSet.Bind(BindableView.MessageLabel1)
              .To(vm => vm.Message1);
            bindingSet.Bind(BindableView.MessageLabel2)
              .To(vm => vm.Message2);
        }
    }
}
