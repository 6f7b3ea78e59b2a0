// Stands in for MvvmCross (MvvmCross.Plugin.Messenger and the plugin manager), written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded<TPlugin>(bool forceLoad = false) where TPlugin : IMvxPlugin;
        void EnsurePluginLoaded(Type type, bool forceLoad = false);
        bool IsPluginLoaded<TPlugin>() where TPlugin : IMvxPlugin;
    }

    /// <summary>Creates each plugin once, through constructor injection, and calls its Load.</summary>
    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new HashSet<Type>();

        public void EnsurePluginLoaded<TPlugin>(bool forceLoad = false) where TPlugin : IMvxPlugin
            => EnsurePluginLoaded(typeof(TPlugin), forceLoad);

        public void EnsurePluginLoaded(Type type, bool forceLoad = false)
        {
            lock (_loaded)
            {
                if (!forceLoad && _loaded.Contains(type))
                    return;
                var plugin = (IMvxPlugin)Mvx.IoCProvider.IoCConstruct(type);
                plugin.Load();
                _loaded.Add(type);
            }
        }

        public bool IsPluginLoaded<TPlugin>() where TPlugin : IMvxPlugin
        {
            lock (_loaded) return _loaded.Contains(typeof(TPlugin));
        }
    }
}

namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    /// <summary>
    /// Names a subscription; with weak references the token is what keeps the subscription alive,
    /// and disposing it unsubscribes.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly object[] _keepAlive;
        private readonly Action _dispose;

        public MvxSubscriptionToken(Guid id, Action dispose, params object[] keepAlive)
        {
            Id = id;
            _dispose = dispose;
            _keepAlive = keepAlive;
        }

        public Guid Id { get; }

        public void Dispose() => _dispose?.Invoke();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        void Publish(MvxMessage message);
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery { Publisher, MainThread, ThreadPool }

        private sealed class Subscription
        {
            public Guid Id;
            public Type MessageType;
            public Delivery Delivery;
            public string Tag;
            public Action<object> Strong;
            public WeakReference<Action<object>> Weak;

            public Action<object> Action
                => Strong ?? (Weak != null && Weak.TryGetTarget(out var action) ? action : null);
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public MvxMessengerHub()
        {
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, Delivery delivery, MvxReference reference, string tag)
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            Action<object> action = message => deliveryAction((TMessage)message);
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                MessageType = typeof(TMessage),
                Delivery = delivery,
                Tag = tag
            };
            if (reference == MvxReference.Strong)
                subscription.Strong = action;
            else
                subscription.Weak = new WeakReference<Action<object>>(action);
            lock (_subscriptions) _subscriptions.Add(subscription);
            var id = subscription.Id;
            return new MvxSubscriptionToken(id, () => Remove(id), action, deliveryAction);
        }

        private void Remove(Guid id)
        {
            lock (_subscriptions) _subscriptions.RemoveAll(s => s.Id == id);
        }

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.Publisher, reference, tag);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.MainThread, reference, tag);

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.ThreadPool, reference, tag);

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            if (subscriptionToken != null)
                Remove(subscriptionToken.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage => Publish((MvxMessage)message);

        /// <summary>Delivers to every live subscription whose message type the message is.</summary>
        public void Publish(MvxMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<Subscription> targets;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Action == null);
                // Subscribers to a base message type also match here through IsInstanceOfType. The
                // MvvmCross hub looks subscriptions up by the message's exact type, so there a
                // subscriber to a base type would get nothing.
                targets = _subscriptions.Where(s => s.MessageType.IsInstanceOfType(message)).ToList();
            }
            foreach (var subscription in targets)
            {
                var action = subscription.Action;
                if (action == null)
                    continue;
                switch (subscription.Delivery)
                {
                    case Delivery.MainThread:
                        if (Mvx.IoCProvider.TryResolve<IMvxMainThreadAsyncDispatcher>(out var dispatcher))
                            dispatcher.ExecuteOnMainThreadAsync(() => action(message));
                        else
                            action(message);
                        break;
                    case Delivery.ThreadPool:
                        System.Threading.Tasks.Task.Run(() => action(message));
                        break;
                    default:
                        action(message);
                        break;
                }
            }
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_subscriptions) return _subscriptions.Any(s => s.MessageType == typeof(TMessage) && s.Action != null);
        }
    }

    /// <summary>The messenger plugin: registers the hub as the messenger.</summary>
    public class Plugin : MvvmCross.Plugin.IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
    }
}
