// Stands in for MvvmCross (MvvmCross.Commands), written from the callers.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
        bool CanExecute();
        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    internal static class MvxCommandParameter
    {
        /// <summary>
        /// Turns a bound parameter into T: null becomes default(T), enums and other convertibles
        /// are changed to T.
        /// </summary>
        public static T ToParameter<T>(object parameter)
        {
            if (parameter == null)
                return default;
            if (parameter is T typed)
                return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
                return (T)Enum.ToObject(target, parameter is string text ? Enum.Parse(target, text) : parameter);
            if (parameter is Enum)
                return (T)Convert.ChangeType(Convert.ChangeType(parameter, Enum.GetUnderlyingType(parameter.GetType())), target);
            if (parameter is IConvertible)
                return (T)Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
            return (T)TypeDescriptor.GetConverter(target).ConvertFrom(parameter);
        }
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the event at once on the calling thread and holds its subscribers strongly;
        /// MvvmCross's command base holds subscribers through weak references and can marshal the
        /// raise onto the UI thread.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();
        public bool CanExecute() => CanExecute(null);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }

        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanExecute(MvxCommandParameter.ToParameter<T>(parameter));
        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);
        public bool CanExecute() => CanExecute(null);

        public void Execute(object parameter) => Execute(MvxCommandParameter.ToParameter<T>(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }

        public void Execute() => Execute(null);
    }

    /// <summary>
    /// Runs an asynchronous action. Execute through ICommand starts it without waiting; ExecuteAsync
    /// lets the caller await it.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        protected abstract Task Run(object parameter);
        protected abstract bool CanRun(object parameter);

        public bool CanExecute(object parameter) => CanRun(parameter);
        public bool CanExecute() => CanRun(null);

        /// <summary>
        /// Nothing here tracks whether a run is still in progress, so a second Execute starts
        /// another run alongside the first. MvvmCross's async commands refuse concurrent runs by
        /// default, report CanExecute as false while one is running, and offer cancellation, none
        /// of which this stub does.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (CanRun(parameter))
                await Run(parameter);
        }

        public void Execute() => Execute(null);

        public Task ExecuteAsync(object parameter = null) => CanRun(parameter) ? Run(parameter) : Task.CompletedTask;
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        protected override Task Run(object parameter) => _execute();
        protected override bool CanRun(object parameter) => _canExecute == null || _canExecute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        protected override Task Run(object parameter) => _execute(MvxCommandParameter.ToParameter<T>(parameter));
        protected override bool CanRun(object parameter) => CanExecute(MvxCommandParameter.ToParameter<T>(parameter));

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(T parameter) => base.Execute(parameter);

        public Task ExecuteAsync(T parameter) => CanExecute(parameter) ? _execute(parameter) : Task.CompletedTask;
    }
}
