/*
 * Contract for a view holder that owns a binding context, holds a data context and receives
 * attach, detach and recycle callbacks.
 */
using Android.Views;

using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Droid.Support.V7.Controls
{
    public interface IMvxRecyclerViewHolder : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
        void OnAttachedToWindow();
        void OnDetachedFromWindow();
        void OnViewRecycled();
    }
}
