// Stands in for MvvmCross's Android layer: MvxAndroidSetup, the current top activity and the Android halves of the
// Color, File, ResourceLoader, Visibility and WebBrowser plugins. Written from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.UI;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>The activity on top of the phone's activity stack.</summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => Phone.TopActivity;
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// The Android setup: the framework sequence of MvxSetup with the phone's main thread, the Android presenter,
    /// binding contexts that inflate layouts, the Android target bindings and the view lookup built from the app's views.
    /// </summary>
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected Context ApplicationContext { get; private set; }

        public void PlatformInitialize(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public override void InitializePrimary()
        {
            base.InitializePrimary();
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
        }

        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            SynchronizationContext main = null;
            Looper.MainLooper.Invoke(() => main = SynchronizationContext.Current);
            return new MvxViewDispatcher(() => Mvx.IoCProvider.Resolve<IMvxViewPresenter>(), main);
        }

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();

        protected override void InitializeBindingRegistries(IMvxIoCProvider ioc)
        {
            base.InitializeBindingRegistries(ioc);
            ioc.RegisterType<IMvxBindingContext>(() =>
            {
                var context = (Context)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity ?? ApplicationContext ?? Application.Context;
                return new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflater(LayoutInflater.From(context)));
            });
        }

        /// <summary>
        /// Each view of the app's assembly shows the view model its MvxActivity&lt;T&gt; or MvxFragment&lt;T&gt; names (when
        /// concrete), else the one named like it (LoginView, LoginActivity or LoginFragment shows LoginViewModel).
        /// Pairs already in the views container (the app's own lookup) are kept.
        /// </summary>
        protected override IDictionary<Type, Type> InitializeLookupDictionary()
        {
            var container = Mvx.IoCProvider.Resolve<IMvxViewsContainer>();
            var viewModels = GetViewModelAssemblies().SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(t))
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            var lookup = new Dictionary<Type, Type>();
            foreach (var view in GetViewAssemblies().SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && typeof(IMvxView).IsAssignableFrom(t)))
            {
                Type viewModel = null;
                for (var type = view; viewModel == null && type != null; type = type.BaseType)
                    if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(MvxActivity<>) || type.GetGenericTypeDefinition() == typeof(MvxFragment<>)))
                        viewModel = type.GetGenericArguments()[0];
                if (viewModel == null || viewModel.IsAbstract || viewModel.IsInterface)
                {
                    var stem = new[] { "View", "Activity", "Fragment" }.Where(view.Name.EndsWith).Select(s => view.Name.Substring(0, view.Name.Length - s.Length)).FirstOrDefault();
                    viewModel = stem != null && viewModels.TryGetValue(stem + "ViewModel", out var named) ? named : null;
                }
                if (viewModel != null && !lookup.ContainsKey(viewModel) && container.GetViewType(viewModel) == null)
                    lookup[viewModel] = view;
            }
            return lookup;
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view)));
        }

        /// <summary>What a binding without a target name binds: a button's click, a checkable's check, else the text.</summary>
        protected override void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            base.FillBindingNames(registry);
            registry.AddOrOverwrite(typeof(TextView), "Text");
            registry.AddOrOverwrite(typeof(Button), "Click");
            registry.AddOrOverwrite(typeof(CompoundButton), "Checked");
            registry.AddOrOverwrite(typeof(View), "Click");
        }
    }
}

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    public class Plugin : MvxColorPlugin
    {
        protected override IMvxNativeColor CreateNativeColor() => new MvxAndroidColor();
    }

    public class MvxAndroidColor : IMvxNativeColor
    {
        public object ToNative(System.Drawing.Color color) => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
}

namespace MvvmCross.Plugin.Visibility.Platforms.Android
{
    public class Plugin : MvxVisibilityPlugin
    {
        protected override IMvxNativeVisibility CreateNativeVisibility() => new MvxAndroidVisibility();
    }

    /// <summary>Collapsed is Gone, Hidden is Invisible.</summary>
    public class MvxAndroidVisibility : IMvxNativeVisibility
    {
        public object ToNative(MvxVisibility visibility)
            => visibility == MvxVisibility.Visible ? ViewStates.Visible : visibility == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone;
    }
}

namespace MvvmCross.Plugin.ResourceLoader.Platforms.Android
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxResourceLoader>(new MvxAndroidResourceLoader());
    }

    /// <summary>Reads the app's assets: resources embedded in the app's assembly under "Assets/".</summary>
    public class MvxAndroidResourceLoader : MvxResourceLoader
    {
        static string Name(string path) => "Assets/" + path.TrimStart('/');

        public override bool ResourceExists(string resourcePath)
            => global::Android.Content.Res.ResourceTable.Current.AppAssembly?.GetManifestResourceInfo(Name(resourcePath)) != null;

        public override void GetResourceStream(string resourcePath, Action<Stream> streamAction)
        {
            using (var stream = global::Android.Content.Res.ResourceTable.Current.AppAssembly?.GetManifestResourceStream(Name(resourcePath)))
                streamAction(stream);
        }
    }
}

namespace MvvmCross.Plugin.File.Platforms.Android
{
    /// <summary>Loaded by the app; no service of it is called.</summary>
    public class Plugin : IMvxPlugin
    {
        public void Load() { }
    }
}

namespace MvvmCross.Plugin.WebBrowser.Platforms.Android
{
    /// <summary>Loaded by the app; no service of it is called.</summary>
    public class Plugin : IMvxPlugin
    {
        public void Load() { }
    }
}
