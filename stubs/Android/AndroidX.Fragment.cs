// Stands in for the Android platform: AndroidX.Fragment.App (fragments, their manager and transactions, dialog fragments, pager adapters).
// Transactions run at once on commit. A fragment follows its activity's state: created (OnAttach, OnCreate), view
// (OnCreateView into its container, OnViewCreated, OnActivityCreated), started, resumed, and back down the same steps.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        internal int State;
        internal ViewGroup Container;
        internal bool InLayout;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        /// <summary>
        /// With no activity this falls back to the application context's resources, where AndroidX
        /// throws IllegalStateException for a fragment that is not attached.
        /// </summary>
        public Resources Resources => (Context ?? Application.Context).Resources;
        public View View { get; internal set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);
        public FragmentManager FragmentManager { get; internal set; }
        /// <summary>
        /// Gives null before the fragment joins a manager, where AndroidX throws
        /// IllegalStateException.
        /// </summary>
        public FragmentManager ParentFragmentManager => FragmentManager;
        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool IsAdded => State > 0;
        public bool IsResumed => State == 4;
        public bool IsHidden { get; internal set; }
        /// <summary>
        /// The view's own visibility is not checked here, while AndroidX also requires the view to
        /// be VISIBLE.
        /// </summary>
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }

        internal virtual void CreateView(ViewGroup container)
        {
            View = OnCreateView(LayoutInflater, container, null);
            if (View != null)
            {
                if (View.Id == -1 && Id != 0 && InLayout) View.Id = Id;
                if (container != null && !InLayout) container.AddView(View);
                OnViewCreated(View, null);
            }
        }

        internal virtual void DestroyView()
        {
            OnDestroyView();
            View?.Parent?.RemoveView(View);
            View = null;
        }
    }

    public class FragmentActivity : Activity
    {
        FragmentManager _fragmentManager;
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this);

        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStack();
            else base.OnBackPressed();
        }

        internal override void PerformCreate(Bundle savedInstanceState)
        {
            SupportFragmentManager.DispatchState(1);
            base.PerformCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(2);
        }
        internal override void PerformStart() { base.PerformStart(); SupportFragmentManager.DispatchState(3); }
        internal override void PerformResume() { base.PerformResume(); SupportFragmentManager.DispatchState(4); }
        internal override void PerformPause() { SupportFragmentManager.DispatchState(3); base.PerformPause(); }
        internal override void PerformStop() { SupportFragmentManager.DispatchState(2); base.PerformStop(); }
        internal override void PerformDestroy() { SupportFragmentManager.DispatchState(0); base.PerformDestroy(); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity _host;
        readonly List<Fragment> _fragments = new List<Fragment>();
        readonly Stack<List<(bool Added, Fragment Fragment)>> _backStack = new Stack<List<(bool, Fragment)>>();
        int _hostState;

        internal FragmentManager(FragmentActivity host) { _host = host; }

        public IList<Fragment> Fragments => _fragments.ToList();
        public int BackStackEntryCount => _backStack.Count;
        public Fragment FindFragmentById(int id) => _fragments.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => _fragments.LastOrDefault(f => f.Tag == tag);
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        /// <summary>
        /// Always false, since commits have already run, where AndroidX returns true when it ran
        /// pending transactions.
        /// </summary>
        public bool ExecutePendingTransactions() => false;

        public void PopBackStack()
        {
            if (_backStack.Count == 0) return;
            foreach (var (added, fragment) in Enumerable.Reverse(_backStack.Pop()))
                if (added) Remove(fragment);
                else Add(fragment, fragment.Container);
        }

        internal void Execute(List<FragmentTransaction.Op> ops, bool addToBackStack)
        {
            var record = new List<(bool, Fragment)>();
            foreach (var op in ops)
            {
                switch (op.Kind)
                {
                    case "replace":
                        var container = op.Container ?? FindContainer(op.ContainerId);
                        foreach (var old in _fragments.Where(f => f.Id == op.ContainerId && f.Container == container).ToList())
                        {
                            Remove(old);
                            record.Add((false, old));
                        }
                        goto case "add";
                    case "add":
                        op.Fragment.Id = op.ContainerId;
                        op.Fragment.Tag = op.Tag ?? op.Fragment.Tag;
                        Add(op.Fragment, op.ContainerId == 0 ? null : op.Container ?? FindContainer(op.ContainerId));
                        record.Add((true, op.Fragment));
                        break;
                    case "remove":
                        Remove(op.Fragment);
                        record.Add((false, op.Fragment));
                        break;
                    case "hide":
                    case "show":
                        op.Fragment.IsHidden = op.Kind == "hide";
                        if (op.Fragment.View != null) op.Fragment.View.Visibility = op.Fragment.IsHidden ? ViewStates.Gone : ViewStates.Visible;
                        break;
                }
            }
            if (addToBackStack) _backStack.Push(record);
        }

        ViewGroup FindContainer(int id) =>
            _host.FindViewById(id) as ViewGroup
            ?? _fragments.Select(f => f.View?.FindViewById(id)).OfType<ViewGroup>().FirstOrDefault()
            ?? throw new InvalidOperationException($"No view found for id 0x{id:x} ({ResourceTable.Current.EntryName(id)}) for fragment");

        void Add(Fragment fragment, ViewGroup container)
        {
            fragment.Container = container;
            fragment.FragmentManager = this;
            if (!_fragments.Contains(fragment)) _fragments.Add(fragment);
            MoveToState(fragment, _hostState);
        }

        void Remove(Fragment fragment)
        {
            MoveToState(fragment, 0);
            _fragments.Remove(fragment);
        }

        /// <summary>A &lt;fragment&gt; element: the fragment is made now and its view returned for the inflater to add.</summary>
        internal View InflateFragment(Fragment fragment, int id, ViewGroup parent)
        {
            fragment.Id = id;
            fragment.InLayout = true;
            fragment.FragmentManager = this;
            _fragments.Add(fragment);
            MoveToState(fragment, 1);
            fragment.CreateView(parent);
            if (fragment.View == null) throw new InvalidOperationException($"Fragment {fragment.GetType().Name} did not create a view.");
            MoveToState(fragment, _hostState);
            return fragment.View;
        }

        internal void DispatchState(int state)
        {
            // Going down, the fragments added last (pages inside other fragments' views) go first.
            var fragments = state < _hostState ? _fragments.AsEnumerable().Reverse().ToList() : _fragments.ToList();
            _hostState = state;
            foreach (var fragment in fragments) MoveToState(fragment, state);
        }

        internal void MoveToState(Fragment f, int target)
        {
            if (f.State < 1 && target >= 1)
            {
                f.Activity = _host;
                f.OnAttach(_host);
                // OnCreate and the later callbacks always get null, where AndroidX hands over the
                // saved bundle when the activity is recreated.
                f.OnCreate(null);
                f.State = 1;
            }
            if (f.State < 2 && target >= 2)
            {
                if (f.View == null) f.CreateView(f.Container);
                f.OnActivityCreated(null);
                f.State = 2;
            }
            if (f.State < 3 && target >= 3) { f.OnStart(); f.State = 3; }
            if (f.State < 4 && target >= 4) { f.OnResume(); f.State = 4; }
            if (f.State == 4 && target < 4) { f.OnPause(); f.State = 3; }
            if (f.State == 3 && target < 3) { f.OnStop(); f.State = 2; }
            if (f.State == 2 && target < 2) { f.DestroyView(); f.State = 1; }
            if (f.State == 1 && target < 1)
            {
                f.OnDestroy();
                f.OnDetach();
                f.State = 0;
                f.InLayout = false;
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitFragmentFade = 4099;
        readonly FragmentManager _manager;
        readonly List<Op> _ops = new List<Op>();
        bool _addToBackStack, _committed;

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(new Op("add", containerViewId, fragment, tag));
        public FragmentTransaction Add(Fragment fragment, string tag) => With(new Op("add", 0, fragment, tag));
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(new Op("replace", containerViewId, fragment, tag));
        public FragmentTransaction Remove(Fragment fragment) => With(new Op("remove", 0, fragment, null));
        public FragmentTransaction Hide(Fragment fragment) => With(new Op("hide", 0, fragment, null));
        public FragmentTransaction Show(Fragment fragment) => With(new Op("show", 0, fragment, null));
        /// <summary>
        /// The transition is ignored, where AndroidX uses it to animate the change.
        /// </summary>
        public FragmentTransaction SetTransition(int transit) => this;
        /// <summary>
        /// The name is dropped, so there is no popping back to a named entry as AndroidX allows.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { _addToBackStack = true; return this; }
        internal FragmentTransaction Add(ViewGroup container, Fragment fragment, string tag) => With(new Op("add", container.Id, fragment, tag) { Container = container });

        FragmentTransaction With(Op op) { _ops.Add(op); return this; }

        public int Commit()
        {
            if (_committed) throw new InvalidOperationException("commit already called");
            _committed = true;
            _manager.Execute(_ops, _addToBackStack);
            // Returns 0 where AndroidX gives the back stack entry's id, or a negative number
            // without AddToBackStack. There is no check for a commit made after the activity saved
            // its state, which AndroidX rejects with IllegalStateException.
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();
        /// <summary>
        /// This also accepts a transaction that called AddToBackStack, which AndroidX's commitNow
        /// rejects with IllegalStateException.
        /// </summary>
        public void CommitNow() => Commit();

        internal sealed class Op
        {
            public Op(string kind, int containerId, Fragment fragment, string tag) { Kind = kind; ContainerId = containerId; Fragment = fragment; Tag = tag; }
            public string Kind { get; }
            public int ContainerId { get; }
            public Fragment Fragment { get; }
            public string Tag { get; }
            public ViewGroup Container { get; set; }
        }
    }

    /// <summary>A fragment shown in its own dialog: the dialog exists from OnCreateView on, shows on start and goes with the fragment.</summary>
    public class DialogFragment : Fragment
    {
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; private set; }
        /// <summary>
        /// Read once, when the dialog is made, so a later change does not reach an existing dialog,
        /// unlike AndroidX's setCancelable.
        /// </summary>
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public virtual void Dismiss()
        {
            if (IsAdded) FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        internal override void CreateView(ViewGroup container)
        {
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => { if (IsAdded) Dismiss(); };
            base.CreateView(null);
            if (View != null) Dialog.SetContentView(View);
        }

        public override void OnStart() => Dialog?.Show();
        public override void OnStop() => Dialog?.Dismiss();

        internal override void DestroyView()
        {
            base.DestroyView();
            Dialog?.Dismiss();
            Dialog = null;
        }
    }

    /// <summary>Pages are fragments added to the pager's own view; each is made once, by GetItem.</summary>
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        readonly FragmentManager _manager;
        protected FragmentPagerAdapter(FragmentManager fm) { _manager = fm; }
        /// <summary>
        /// The behavior is ignored, where in AndroidX it decides whether pages other than the
        /// current one are resumed.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) : this(fm) { }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = $"android:switcher:{container.Id}:{position}";
            var fragment = _manager.FindFragmentByTag(tag);
            if (fragment == null)
            {
                fragment = GetItem(position);
                _manager.BeginTransaction().Add(container, fragment, tag).Commit();
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) =>
            _manager.BeginTransaction().Remove((Fragment)@object).Commit();

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
