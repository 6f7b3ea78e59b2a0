/*
 * Binds the instructions screen: the video and leaflet buttons get their titles and commands from
 * the view model, and the file size is shown through the same button-title property.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class InstructionsViewBinder : CoreViewBinder<IInstructionsView, InstructionsViewModel>
    {
        public InstructionsViewBinder(IInstructionsView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IInstructionsView, InstructionsViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.HowToUseVideo)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.VideoButton);
            bindingSet.Bind(BindableView.DownloadLeaflet)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.DownloadLeafletButton);
            bindingSet.Bind(BindableView.FileSize)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.FileSize);
            // These two bindings have no For, so each command goes to the control's default
            // binding property, which the control type decides; the titles above use the
            // ButtonTitle property instead.
            bindingSet.Bind(BindableView.HowToUseVideo)
                .To(vm => vm.ShowHowToUseVideoCommand);
            bindingSet.Bind(BindableView.DownloadLeaflet)
                .To(vm => vm.ShowInstructionLeafletCommand);
            }
    }
}
