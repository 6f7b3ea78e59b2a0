/*
 * Attribute for classes only, naming a view binder type and whether binding should be delayed (not
 * delayed by default).
 */
using System;

namespace DalveVel.Core.Mvvm
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewBinderAttribute : System.Attribute
    {
        public ViewBinderAttribute(Type viewBinderType, bool shouldDelayBind = false)
        {
            this.ViewBinderType = viewBinderType;
            this.ShouldDelayBind = shouldDelayBind;
        }

        public Type ViewBinderType { get; set; }

        public bool ShouldDelayBind { get; set; }
    }
}
