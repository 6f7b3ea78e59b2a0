/*
 * Builds the AccessibilityTextFile that AccessibilityTextFile.Instance resolves through MvvmCross
 * IoC.
 */
namespace DalveVel.Core.Accessibility
{
    public interface IAccessibilityTextProvider
    {
        AccessibilityTextFile ProcessCoreTextFile();
    }
}
