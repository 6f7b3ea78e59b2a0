// Stands in for MvvmCross (MvvmCross.Base, Logging, UI, Views, Presenters.Hints), written from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Base
{
    public interface IMvxApplicable
    {
        void Apply();
    }

    public abstract class MvxApplicable : IMvxApplicable
    {
        /// <summary>
        /// Apply does nothing in this stub. MvvmCross's MvxApplicable.Apply suppresses a finalizer,
        /// and that finalizer otherwise traces a warning that Apply was never called.
        /// </summary>
        public virtual void Apply()
        {
        }
    }

    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        bool IsOnMainThread { get; }
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>
    /// Runs work on the main thread: the given synchronisation context when there is one and the
    /// caller is not already on it, otherwise inline.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public SynchronizationContext MainContext { get; set; }

        public MvxMainThreadAsyncDispatcher(SynchronizationContext mainContext = null)
        {
            MainContext = mainContext;
        }

        public bool IsOnMainThread => MainContext == null || SynchronizationContext.Current == MainContext;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
            => ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            Func<Task> guarded = async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception) when (maskExceptions)
                {
                }
            };
            if (IsOnMainThread)
            {
                await guarded();
                return;
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainContext.Post(async _ =>
            {
                try
                {
                    await guarded();
                    done.TrySetResult(true);
                }
                catch (Exception e)
                {
                    done.TrySetException(e);
                }
            }, null);
            await done.Task;
        }
    }

    public interface IMvxResourceLoader
    {
        bool ResourceExists(string resourcePath);
        string GetTextResource(string resourcePath);
        void GetResourceStream(string resourcePath, Action<Stream> streamAction);
    }

    /// <summary>Reads resources as text through the stream a platform opens.</summary>
    public abstract class MvxResourceLoader : IMvxResourceLoader
    {
        public abstract bool ResourceExists(string resourcePath);

        public abstract void GetResourceStream(string resourcePath, Action<Stream> streamAction);

        public virtual string GetTextResource(string resourcePath)
        {
            string text = null;
            GetResourceStream(resourcePath, stream =>
            {
                if (stream == null) return;
                using (var reader = new StreamReader(stream))
                    text = reader.ReadToEnd();
            });
            return text;
        }
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel { Trace, Debug, Info, Warn, Error, Fatal }

    public interface IMvxLog
    {
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor(Type type);
        IMvxLog GetLogFor<T>();
        IMvxLog GetLogFor(string name);
    }

    /// <summary>Writes log lines to the console.</summary>
    public class MvxConsoleLogProvider : IMvxLogProvider
    {
        public IMvxLog GetLogFor(Type type) => new ConsoleLog(type.Name);
        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T));
        public IMvxLog GetLogFor(string name) => new ConsoleLog(name);

        private class ConsoleLog : IMvxLog
        {
            private readonly string _name;
            public ConsoleLog(string name) { _name = name; }

            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                if (messageFunc == null) return true;
                var message = messageFunc();
                if (formatParameters != null && formatParameters.Length > 0)
                    message = string.Format(message, formatParameters);
                Console.WriteLine($"[{logLevel}] {_name}: {message}{(exception != null ? " " + exception : "")}");
                return true;
            }
        }
    }
}

namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }

    /// <summary>Turns a shared colour into the platform's colour object.</summary>
    public interface IMvxNativeColor
    {
        object ToNative(System.Drawing.Color color);
    }

    /// <summary>Turns a shared visibility into the platform's visibility value.</summary>
    public interface IMvxNativeVisibility
    {
        object ToNative(MvxVisibility visibility);
    }
}

namespace MvvmCross.Views
{
    public interface IMvxView : MvvmCross.Base.IMvxDataConsumer
    {
        IMvxViewModel ViewModel { get; set; }
    }

    /// <summary>Maps view model types to the view types that show them.</summary>
    public interface IMvxViewsContainer
    {
        void Add(Type viewModelType, Type viewType);
        void AddAll(IDictionary<Type, Type> viewModelViewLookup);
        Type GetViewType(Type viewModelType);
    }

    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _lookup = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType) => _lookup[viewModelType] = viewType;

        public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
        {
            foreach (var pair in viewModelViewLookup)
                Add(pair.Key, pair.Value);
        }

        /// <summary>
        /// A view model type with no entry gives null in this stub. MvvmCross's MvxViewsContainer
        /// throws KeyNotFoundException when neither its own map nor its secondary lookups know the
        /// type.
        /// </summary>
        public Type GetViewType(Type viewModelType)
            => viewModelType != null && _lookup.TryGetValue(viewModelType, out var viewType) ? viewType : null;
    }

    /// <summary>
    /// The hook through which navigation shows and closes views; a platform layer implements it.
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvvmCross.Presenters.Hints.MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    public interface IMvxViewDispatcher : MvvmCross.Base.IMvxMainThreadAsyncDispatcher
    {
        Task<bool> ShowViewModel(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvvmCross.Presenters.Hints.MvxPresentationHint hint);
    }

    /// <summary>Hands show and presentation requests to the presenter on the main thread.</summary>
    public class MvxViewDispatcher : MvvmCross.Base.MvxMainThreadAsyncDispatcher, IMvxViewDispatcher
    {
        private readonly Func<IMvxViewPresenter> _presenter;

        public MvxViewDispatcher(Func<IMvxViewPresenter> presenter, SynchronizationContext mainContext = null) : base(mainContext)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// This method and ChangePresentation return what the presenter reports, and with masking
        /// off they let its exceptions reach the caller. MvvmCross's MvxViewDispatcher runs the
        /// presenter call with exceptions masked and then returns true whatever the presenter did.
        /// </summary>
        public async Task<bool> ShowViewModel(MvxViewModelRequest request)
        {
            var shown = false;
            await ExecuteOnMainThreadAsync(async () => shown = await _presenter().Show(request), false);
            return shown;
        }

        public async Task<bool> ChangePresentation(MvvmCross.Presenters.Hints.MvxPresentationHint hint)
        {
            var changed = false;
            await ExecuteOnMainThreadAsync(async () => changed = await _presenter().ChangePresentation(hint), false);
            return changed;
        }
    }
}

namespace MvvmCross.Presenters.Hints
{
    public abstract class MvxPresentationHint
    {
        protected MvxPresentationHint() : this(new MvvmCross.ViewModels.MvxBundle()) { }

        protected MvxPresentationHint(IMvxBundle body)
        {
            Body = body;
        }

        public IMvxBundle Body { get; }
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }
}

