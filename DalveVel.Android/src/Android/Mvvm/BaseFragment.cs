/*
 * Base fragment that inflates its layout and also drives two things. A MinuteUpdateMessage is
 * published once a minute, lined up with the wall-clock minute. The Bluetooth connection manager's
 * background task is started and stopped along with the fragment's visibility. The timer is
 * created in OnCreateView and torn down in OnDestroyView. The Bluetooth task starts on view
 * creation and on each resume, and stops on each pause. Resume also sets the flag that allows the
 * Bluetooth prompt and rebinds the view model.
 */
using Android.OS;
using Android.Views;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Timers;
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Bluetooth;
using Timer = System.Timers.Timer;

namespace DalveVel.Android.Mvvm
{
    public abstract class BaseFragment<T> : MvxFragment<T> where T : BaseViewModel, IMvxViewModel
    {
        private Timer _minuteTimer;
        IMvxMessenger _messenger;
        /// <summary>
        /// Steady timer period in milliseconds, used after the first, shorter wait has reached the
        /// minute boundary.
        /// </summary>
        private const int MinuteInterval = 60000;

        protected abstract int LayoutResource { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (BindingContext == null)
            {
                BindingContext = Mvx.IoCProvider.Resolve<IMvxBindingContext>();
            }

            base.OnCreate(savedInstanceState);
            var v = inflater.Inflate(LayoutResource, container, false);

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            // The first tick lands on the next whole minute. At second 45 the wait is 15 s, so
            // 15000 ms; at second 0 it is a full 60000 ms.
            var secondsFromNow = 60 - SystemDate.Now.Second;
            var millisecondsFromNow = secondsFromNow * 1000;
            _minuteTimer = new Timer(millisecondsFromNow);
            _minuteTimer.Elapsed += MinuteTimerOnElapsed;
            _minuteTimer.Enabled = true;
            _minuteTimer.Start();

            var bleConnectionManager = Mvx.IoCProvider.Resolve<IBluetoothConnectionManager>();
            bleConnectionManager.StartBackgroundTask();

            return v;
        }

        private void MinuteTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Only the first tick uses the shortened wait; switching to 60000 here keeps later
            // ticks on minute boundaries.
            if (_minuteTimer.Interval != MinuteInterval)
            {
                _minuteTimer.Interval = MinuteInterval;
            }

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this publish happens
            // off the UI thread.
            _messenger.Publish(new MinuteUpdateMessage(this));
        }

        public override void OnDestroyView()
        {
            // The timer is unhooked, stopped, disposed and cleared so that a later OnCreateView
            // starts a fresh one.
            if (_minuteTimer != null)
            {
                _minuteTimer.Elapsed -= MinuteTimerOnElapsed;
                _minuteTimer.Stop();
                _minuteTimer.Dispose();
                _minuteTimer = null;
            }

            base.OnDestroyView();
        }

        public override void OnPause()
        {
            var bleConnectionManager = Mvx.IoCProvider.Resolve<IBluetoothConnectionManager>();
            bleConnectionManager.StopBackgroundTask();

            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Set on every resume, so the Bluetooth prompt is allowed again each time the fragment
            // comes back.
            Mvx.IoCProvider.Resolve<IAppValues>().ShouldShowBluetoothPrompt = true;
            CoreViewBinder.AttachViewBinder(this);
            DataContext = ViewModel;

            var bleConnectionManager = Mvx.IoCProvider.Resolve<IBluetoothConnectionManager>();
            bleConnectionManager.StartBackgroundTask();
        }
    }
}
