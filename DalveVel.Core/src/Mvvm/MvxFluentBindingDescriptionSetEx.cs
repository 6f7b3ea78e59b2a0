/*
 * Fluent binding set, modelled on MvvmCross's own, that also records every bound target. Each Bind
 * call creates a binding description, queues it for Apply, and stores the target in a dictionary
 * mapped to the owning view. Apply runs the queued descriptions in the order they were added and
 * then the base Apply. GetBindings lets view binders see which controls were bound.
 */
using System.Collections.Generic;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using IMvxBindingContextOwner = MvvmCross.Binding.BindingContext.IMvxBindingContextOwner;

namespace DalveVel.Core.Mvvm
{
    public class MvxFluentBindingDescriptionSetEx<TOwningTarget, TSource> : MvxApplicable where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _bindingContextOwner;
        private readonly List<IMvxApplicable> _applicables = new List<IMvxApplicable>();
        /// <summary>
        /// Maps each bound target to the binding context owner; each target appears only once,
        /// however many bindings use it.
        /// </summary>
        private readonly Dictionary<object, object> _boundItems = new Dictionary<object, object>();

        public MvxFluentBindingDescriptionSetEx(TOwningTarget bindingContextOwner)
        {
            _bindingContextOwner = bindingContextOwner;
        }
        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind()
        {
            // Binds the owner itself, so the owner is both the context and the target.
            var description = new MvxFluentBindingDescription<TOwningTarget, TSource>(_bindingContextOwner, _bindingContextOwner);
            _applicables.Add(description);
            
            if (!_boundItems.ContainsKey(_bindingContextOwner))
                _boundItems.Add(_bindingContextOwner, _bindingContextOwner);

            return description;
        }
        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(_bindingContextOwner, childTarget);
            _applicables.Add(description);

            // A null child still gets a binding description but is not recorded, since a
            // dictionary key cannot be null.
            if (childTarget != null && !_boundItems.ContainsKey(childTarget))
                _boundItems.Add(childTarget, _bindingContextOwner);

            return description;
        }
        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget, string bindingDescription) where TChildTarget : class
        {
            // Same as Bind(childTarget), then fills the description from the text form.
            var description = Bind(childTarget);
            description.FullyDescribed(bindingDescription);
            return description;
        }
        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget, MvxBindingDescription bindingDescription) where TChildTarget : class
        {
            // Same as Bind(childTarget), then fills the description from a prepared description
            // object.
            var description = Bind(childTarget);
            description.FullyDescribed(bindingDescription);
            return description;
        }
        public override void Apply()
        {
            foreach (var applicable in _applicables)
            {
                applicable.Apply();
            }
            base.Apply();
        }

        public Dictionary<object, object> GetBindings()
        {
            // Returns the live dictionary, so later Bind calls show up in it too.
            return _boundItems;
        }
    }
}
