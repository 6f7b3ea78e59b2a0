/*
 * Maps each item object to a view type, and each view type to a layout id.
 */
namespace MvvmCross.Droid.Support.V7.Controls
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }

        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }
}
