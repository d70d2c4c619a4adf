// Stand-in for the outside composite framework's interface library (Intel.Composite.Interface):
// the service-registry contract, its exception, the composite event and event broker contracts and
// IResettable, with only the members that the target-topology code calls.
using System;
using System.Collections.Generic;

namespace Intel.Composite.Interface
{
    public interface IServiceRegistry
    {
        bool TryGetServiceByDiscriminatorInstance(Type serviceType, Type discriminatorType, object instance,
            out object service, out Exception failure, params object[] args);

        bool TryGetServiceByDiscriminator(Type serviceType, Type discriminatorType,
            out object service, out Exception failure, params object[] args);

        bool TryGetService(Type serviceType, out object service, out Exception failure, params object[] args);

        TService GetServiceByDiscriminatorInstance<TService, TDiscriminator>(object instance, params object[] args)
            where TService : class;

        TService GetServiceByDiscriminator<TService, TDiscriminator>(params object[] args)
            where TService : class;

        void RemoveServiceInstanceByDiscriminatorInstance(object service);
    }

    public class ServiceRegistryException : Exception
    {
        public ServiceRegistryException(string message, Type serviceType, Exception innerException)
            : base(message + " (" + (serviceType == null ? "?" : serviceType.FullName) + ")", innerException)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; private set; }
    }

    public interface IResettable
    {
        void ResetService();
    }

    public interface IEventBroker
    {
        TEvent GetEvent<TEvent>() where TEvent : class, new();
    }

    /// <summary>
    /// An event with a payload: every subscriber receives each published payload, in the order
    /// that they subscribed.
    /// </summary>
    public abstract class CompositeEvent<TPayload>
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        protected CompositeEvent()
        {
        }

        public void Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }
            foreach (Action<TPayload> subscriber in subscribers)
            {
                subscriber(payload);
            }
        }
    }
}
