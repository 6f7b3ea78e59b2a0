/*
 * Abstract base for text providers. Its constructor sets Filename to "CoreText", and the JSON
 * provider appends ".json" to it.
 */
using MvvmCross.Base;

namespace DalveVel.Core.Accessibility
{
    public abstract class BaseAccessibilityTextProvider : IAccessibilityTextProvider
    {
        protected string Filename;        
        public BaseAccessibilityTextProvider()
        {
            Filename = "CoreText";
        }
        public abstract AccessibilityTextFile ProcessCoreTextFile();
    }
}
