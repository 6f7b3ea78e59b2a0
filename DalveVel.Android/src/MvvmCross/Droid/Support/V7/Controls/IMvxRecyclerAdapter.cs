/*
 * Declares what a binding-aware recycler adapter exposes: click and long-click commands, an item
 * source, a template id or selector, binding cleanup and item lookup by position.
 */
using System.Collections;
using System.Windows.Input;


using MvvmCross.Binding.Attributes;

namespace MvvmCross.Droid.Support.V7.Controls
{
    public interface IMvxRecyclerAdapter
    {
        ICommand ItemClick { get; set; }
        ICommand ItemLongClick { get; set; }

        /// <summary>
        /// The MvvmCross binding layer resets ItemsSource to null when bindings are cleared.
        /// </summary>
        [MvxSetToNullAfterBinding]
        global::System.Collections.IEnumerable ItemsSource { get; set; }

        int ItemTemplateId { get; set; }
        IMvxTemplateSelector ItemTemplateSelector { get; set; }
        void ClearAllBindings();
        object GetItem(int position);
    }
}
