/*
 * Minimal MvvmCross view model that holds one bindable text value, which starts as a greeting and
 * can be restored to it through ResetTextCommand.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;

namespace DalveVel.Core.ViewModels
{
    public class MainViewModel
        : MvxViewModel
    {
        string _text = "Hello MvvmCross";
        public MainViewModel()
        {
        }

        public override System.Threading.Tasks.Task Initialize()
        {
            return base.Initialize();
        }

        public IMvxCommand ResetTextCommand => new MvxCommand(ResetText);

        void ResetText()
        {
            // Assigning through Text rather than the field raises the change notification, so
            // bound views update.
            Text = "Hello MvvmCross";
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }
    }
}
