// Stand-in for Xamarin.Forms: MessagingCenter, DependencyService and the assembly attributes Dependency and ExportRenderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Xamarin.Forms
{
    public partial interface IMessagingCenter
    {
        void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;
        void Send<TSender>(TSender sender, string message) where TSender : class;
        void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class;
        void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class;
        void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;
        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }

    public partial class MessagingCenter : IMessagingCenter
    {
        // As in Xamarin.Forms, the subscriber is held weakly; so is the callback when its target is the subscriber itself.
        sealed class Subscription
        {
            public WeakReference Subscriber;
            public Delegate Callback;
            public MethodInfo Method;
            public object Source;

            public void Invoke(object sender, object[] arguments)
            {
                var target = Subscriber.Target;
                if (target == null || (Source != null && !ReferenceEquals(Source, sender)))
                {
                    return;
                }
                try
                {
                    if (Callback != null)
                    {
                        Callback.DynamicInvoke(arguments);
                    }
                    else
                    {
                        Method.Invoke(target, arguments);
                    }
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }

        readonly Dictionary<(string, Type, Type), List<Subscription>> subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

        public static IMessagingCenter Instance { get; } = new MessagingCenter();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Instance.Send(sender, message, args);
        public static void Send<TSender>(TSender sender, string message) where TSender : class => Instance.Send(sender, message);
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Instance.Subscribe(subscriber, message, callback, source);
        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Instance.Subscribe(subscriber, message, callback, source);
        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Instance.Unsubscribe<TSender, TArgs>(subscriber, message);
        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Instance.Unsubscribe<TSender>(subscriber, message);

        // Stand-in only: forget every subscription (a fresh start of the app inside one process).
        public static void ClearSubscribers()
        {
            var center = (MessagingCenter)Instance;
            lock (center.subscriptions)
            {
                center.subscriptions.Clear();
            }
        }

        /// <summary>
        /// A null sender or null message is delivered like any other here. Xamarin.Forms throws
        /// ArgumentNullException for either.
        /// </summary>
        void IMessagingCenter.Send<TSender, TArgs>(TSender sender, string message, TArgs args) => InnerSend((message, typeof(TSender), typeof(TArgs)), sender, new object[] { sender, args });
        void IMessagingCenter.Send<TSender>(TSender sender, string message) => InnerSend((message, typeof(TSender), null), sender, new object[] { sender });
        void IMessagingCenter.Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source)
            => InnerSubscribe((message, typeof(TSender), typeof(TArgs)), subscriber, callback, source);
        void IMessagingCenter.Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source)
            => InnerSubscribe((message, typeof(TSender), null), subscriber, callback, source);
        void IMessagingCenter.Unsubscribe<TSender, TArgs>(object subscriber, string message) => InnerUnsubscribe((message, typeof(TSender), typeof(TArgs)), subscriber);
        void IMessagingCenter.Unsubscribe<TSender>(object subscriber, string message) => InnerUnsubscribe((message, typeof(TSender), null), subscriber);

        void InnerSend((string, Type, Type) key, object sender, object[] arguments)
        {
            List<Subscription> snapshot;
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(key, out var list))
                {
                    return;
                }
                list.RemoveAll(s => !s.Subscriber.IsAlive);
                snapshot = list.ToList();
            }
            foreach (var subscription in snapshot)
            {
                bool stillSubscribed;
                lock (subscriptions)
                {
                    stillSubscribed = subscriptions.TryGetValue(key, out var list) && list.Contains(subscription);
                }
                if (stillSubscribed)
                {
                    subscription.Invoke(sender, arguments);
                }
            }
        }

        void InnerSubscribe((string, Type, Type) key, object subscriber, Delegate callback, object source)
        {
            // A null callback fails here with NullReferenceException, before the subscriber check
            // below. Xamarin.Forms throws ArgumentNullException for a null callback, and also for
            // a null message.
            var weak = callback.Target == subscriber && !callback.Method.IsStatic;
            var subscription = new Subscription
            {
                Subscriber = new WeakReference(subscriber ?? throw new ArgumentNullException(nameof(subscriber))),
                Callback = weak ? null : callback,
                Method = weak ? callback.Method : null,
                Source = source
            };
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(key, out var list))
                {
                    subscriptions[key] = list = new List<Subscription>();
                }
                list.Add(subscription);
            }
        }

        void InnerUnsubscribe((string, Type, Type) key, object subscriber)
        {
            lock (subscriptions)
            {
                if (subscriptions.TryGetValue(key, out var list))
                {
                    list.RemoveAll(s => !s.Subscriber.IsAlive || ReferenceEquals(s.Subscriber.Target, subscriber));
                }
            }
        }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance
    }

    public static partial class DependencyService
    {
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (registered)
            {
                var implementation = FindImplementation(typeof(T));
                if (implementation == null)
                {
                    return null;
                }
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                {
                    return (T)Activator.CreateInstance(implementation);
                }
                // Global instances are cached per implementation type. Two services resolved to
                // the same class therefore share one object here, whereas Xamarin.Forms keeps a
                // separate global instance for each requested service type.
                if (!instances.TryGetValue(implementation, out var instance))
                {
                    instances[implementation] = instance = Activator.CreateInstance(implementation);
                }
                return (T)instance;
            }
        }

        public static void Register<T>() where T : class
        {
            Register<T, T>();
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (registered)
            {
                registered[typeof(T)] = typeof(TImpl);
            }
        }

        static Type FindImplementation(Type service)
        {
            if (registered.TryGetValue(service, out var type))
            {
                return type;
            }
            type = registered.Values.FirstOrDefault(service.IsAssignableFrom);
            if (type == null)
            {
                // Scans the Dependency attributes of every loaded non-dynamic assembly again on
                // each lookup miss. Xamarin.Forms collects them once, when DependencyService
                // initializes.
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                    .Select(d => d.Implementor)
                    .FirstOrDefault(service.IsAssignableFrom);
            }
            if (type != null)
            {
                registered[service] = type;
            }
            return type;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public partial class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) => Implementor = implementorType;

        public Type Implementor { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public partial class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target)
        {
            HandlerType = handler;
            TargetType = target;
        }

        // As in Xamarin.Forms: HandlerType is the element type (first argument), TargetType the renderer (second).
        public Type HandlerType { get; }
        public Type TargetType { get; }
    }
}
