// Stands in for MvvmCross's Android layer: MvxRecyclerView, MvxRecyclerAdapter and MvxRecyclerViewHolder, on AndroidX's
// RecyclerView and the app's own IMvxRecyclerAdapter, IMvxRecyclerViewHolder and IMvxTemplateSelector (compiled into the
// app beside those interfaces). Written from the callers.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Mvvm;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Droid.Support.V7.Controls
{
    /// <summary>
    /// A recycler view whose adapter takes the view's template selector. As on Android, where the list is laid out
    /// on the next layout pass, an adapter without a template selector is laid out once the selector is given.
    /// </summary>
    public class MvxRecyclerView : RecyclerView
    {
        IMvxRecyclerAdapter _adapter;
        IMvxTemplateSelector _itemTemplateSelector;

        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new IMvxRecyclerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                if (value != null && value.ItemTemplateSelector == null && _itemTemplateSelector != null)
                    value.ItemTemplateSelector = _itemTemplateSelector;
                SetAdapter(value?.ItemTemplateSelector == null ? null : (RecyclerView.Adapter)value);
            }
        }

        public IMvxTemplateSelector ItemTemplateSelector
        {
            get => _itemTemplateSelector;
            set
            {
                _itemTemplateSelector = value;
                if (_adapter == null) return;
                _adapter.ItemTemplateSelector = value;
                if (GetAdapter() != _adapter) SetAdapter((RecyclerView.Adapter)_adapter);
            }
        }
    }

    /// <summary>
    /// Shows ItemsSource (following its collection changes): each item's view comes from the template selector's
    /// layout for the item's view type, inflated with a binding context of its own; the holder takes the item as
    /// its data context.
    /// </summary>
    public class MvxRecyclerAdapter : RecyclerView.Adapter, IMvxRecyclerAdapter
    {
        IEnumerable _itemsSource;
        IMvxTemplateSelector _itemTemplateSelector;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }
        public ICommand ItemLongClick { get; set; }
        public int ItemTemplateId { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= OnItemsSourceCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged changing) changing.CollectionChanged += OnItemsSourceCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public virtual IMvxTemplateSelector ItemTemplateSelector
        {
            get => _itemTemplateSelector;
            set
            {
                _itemTemplateSelector = value;
                NotifyDataSetChanged();
            }
        }

        void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        public override int GetItemViewType(int position) => ItemTemplateSelector.GetItemViewType(GetItem(position));

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext) { Click = ItemClick };
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
            => bindingContext.BindingInflate(ItemTemplateSelector.GetItemLayoutId(viewType), parent, false);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) => ((IMvxRecyclerViewHolder)holder).DataContext = GetItem(position);

        public void ClearAllBindings() => BindingContext.ClearAllBindings();
    }

    /// <summary>
    /// One item's view with its binding context; the app's view binder named on the holder's class is attached
    /// when it is made. A click on the item runs Click with the item.
    /// </summary>
    public class MvxRecyclerViewHolder : RecyclerView.ViewHolder, IMvxRecyclerViewHolder
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context;
            itemView.Click += (sender, e) =>
            {
                if (Click != null && Click.CanExecute(DataContext))
                    Click.Execute(DataContext);
            };
            CoreViewBinder.AttachViewBinder(this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public ICommand Click { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public virtual void OnAttachedToWindow() { }

        public virtual void OnDetachedFromWindow() { }

        public virtual void OnViewRecycled() => DataContext = null;
    }
}
