/*
 * Binds the holder-identification screen: a title, an icon-selection label, a Connect button and
 * six position icons. Every icon is bound to the same SelectIconCommand and is told apart only by
 * the BluetoothDeviceFlags mask passed as its command parameter. Each icon shows its highlight
 * from its own boolean on the view model. The Connect button takes its title, command and enabled
 * state from separate view-model properties.
 */
using Android.Widget;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.ViewModels;

namespace DalveVel.Shared.ViewBinders
{
    public class IdentifyHolderViewBinder : CoreViewBinder<IIdentifyHolderView, IdentifyHolderViewModel>
    {
        public IdentifyHolderViewBinder(IIdentifyHolderView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IIdentifyHolderView, IdentifyHolderViewModel> bindingSet)
        {
			bindingSet.Bind(BindableView.ConnectTitle).To(vm => vm.ConnectTitle);
			bindingSet.Bind(BindableView.SelectIcons).To(vm => vm.SelectIcons);
			bindingSet.Bind(BindableView.Connect).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.Connect);
			bindingSet.Bind(BindableView.Connect).To(vm => vm.ConnectHolderCommand);
            // Enabled is bound through a property lambda on the button rather than a custom
            // bindable property, so Connect is disabled whenever CanConnectHolder is false.
            bindingSet.Bind(BindableView.Connect).For(btn => btn.Enabled).To(vm => vm.CanConnectHolder);
			// Each icon pairs a command binding with a Selected binding. A new icon needs both,
			// each with its own mask and selected flag. Without them it either never reaches
			// SelectIconCommand or never shows as selected.
			bindingSet.Bind(BindableView.TopLeft).To(vm => vm.SelectIconCommand).CommandParameter(BluetoothDeviceFlags.TopLeftMask);
			bindingSet.Bind(BindableView.TopLeft).For(CustomBindableProperties.Selected()).To(vm => vm.TopLeftSelected);
			bindingSet.Bind(BindableView.TopRight).To(vm => vm.SelectIconCommand).CommandParameter(BluetoothDeviceFlags.TopRightMask);
			bindingSet.Bind(BindableView.TopRight).For(CustomBindableProperties.Selected()).To(vm => vm.TopRightSelected);
			bindingSet.Bind(BindableView.MiddleLeft).To(vm => vm.SelectIconCommand).CommandParameter(BluetoothDeviceFlags.MiddleLeftMask);
			bindingSet.Bind(BindableView.MiddleLeft).For(CustomBindableProperties.Selected()).To(vm => vm.MiddleLeftSelected);
			bindingSet.Bind(BindableView.MiddleRight).To(vm => vm.SelectIconCommand).CommandParameter(BluetoothDeviceFlags.MiddleRightMask);
			bindingSet.Bind(BindableView.MiddleRight).For(CustomBindableProperties.Selected()).To(vm => vm.MiddleRightSelected);
			bindingSet.Bind(BindableView.BottomLeft).To(vm => vm.SelectIconCommand).CommandParameter(BluetoothDeviceFlags.BottomLeftMask);
			bindingSet.Bind(BindableView.BottomLeft).For(CustomBindableProperties.Selected()).To(vm => vm.BottomLeftSelected);
			bindingSet.Bind(BindableView.BottomRight).To(vm => vm.SelectIconCommand).CommandParameter(BluetoothDeviceFlags.BottomRightMask);
			bindingSet.Bind(BindableView.BottomRight).For(CustomBindableProperties.Selected()).To(vm => vm.BottomRightSelected);
		}
	}
}
