// Stand-in for the MvvmCross messenger plugin: typed publish and subscribe with tokens. Handlers
// are held strongly until their token is unsubscribed.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender;
        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;

        internal MvxSubscriptionToken(Action dispose) => _dispose = dispose;

        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly List<(Type Type, MvxSubscriptionToken Token, Action<MvxMessage> Deliver)> _subscriptions = new List<(Type, MvxSubscriptionToken, Action<MvxMessage>)>();

        /// <summary>
        /// The reference and tag arguments are ignored here. MvvmCross holds a weak reference by
        /// default, so a subscriber that is dropped without unsubscribing can still be collected.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage =>
            Add<TMessage>(message => deliveryAction((TMessage)message));

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage =>
            Add<TMessage>(message => MvxMainThread.Run(() => deliveryAction((TMessage)message)));

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Token == token);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<MvxMessage>> deliveries;
            lock (_subscriptions)
                deliveries = _subscriptions.Where(s => s.Type == typeof(TMessage)).Select(s => s.Deliver).ToList();
            foreach (var deliver in deliveries)
                deliver(message);
        }

        private MvxSubscriptionToken Add<TMessage>(Action<MvxMessage> deliver) where TMessage : MvxMessage
        {
            MvxSubscriptionToken token = null;
            token = new MvxSubscriptionToken(() => Unsubscribe<TMessage>(token));
            lock (_subscriptions)
                _subscriptions.Add((typeof(TMessage), token, deliver));
            return token;
        }
    }
}
