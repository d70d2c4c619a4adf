// Stand-in for the outside composite framework (Intel.Composite): a working service registry
// and event broker, with the registration members that a host uses to fill the registry.
using System;
using System.Collections.Generic;
using Intel.Composite.Interface;

namespace Intel.Composite
{
    /// <summary>
    /// Holds services under three kinds of key: a service type alone, a service type and a
    /// discriminator type, or a service type, a discriminator type and one instance. A lookup
    /// answers only an entry with exactly that key.
    /// </summary>
    public class ServiceRegistry : IServiceRegistry
    {
        private class Entry
        {
            public Type ServiceType;
            public Type DiscriminatorType;
            public object Instance;
            public object Service;
        }

        // Instances are compared by reference; the finalizer thread removes entries, hence the lock.
        private readonly List<Entry> _entries = new List<Entry>();

        public void RegisterService(Type serviceType, object service)
        {
            _Register(serviceType, null, null, service);
        }

        public void RegisterServiceByDiscriminator(Type serviceType, Type discriminatorType, object service)
        {
            _Register(serviceType, discriminatorType ?? throw new ArgumentNullException("discriminatorType"), null, service);
        }

        public void RegisterServiceByDiscriminatorInstance(Type serviceType, Type discriminatorType, object instance, object service)
        {
            _Register(serviceType, discriminatorType ?? throw new ArgumentNullException("discriminatorType"),
                instance ?? throw new ArgumentNullException("instance"), service);
        }

        private void _Register(Type serviceType, Type discriminatorType, object instance, object service)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            lock (_entries)
            {
                // A new registration under the same key replaces the old one.
                _entries.RemoveAll(e => _Matches(e, serviceType, discriminatorType, instance));
                _entries.Add(new Entry { ServiceType = serviceType, DiscriminatorType = discriminatorType, Instance = instance, Service = service });
            }
        }

        private static bool _Matches(Entry e, Type serviceType, Type discriminatorType, object instance)
        {
            return e.ServiceType == serviceType && e.DiscriminatorType == discriminatorType && ReferenceEquals(e.Instance, instance);
        }

        // A lookup without its discriminator or instance has no key to match.
        private bool _TryGet(Type serviceType, Type discriminatorType, object instance, bool hasKey, out object service, out Exception failure)
        {
            failure = null;
            lock (_entries)
            {
                Entry found = hasKey ? _entries.Find(e => _Matches(e, serviceType, discriminatorType, instance)) : null;
                service = found == null ? null : found.Service;
                return found != null;
            }
        }

        public bool TryGetServiceByDiscriminatorInstance(Type serviceType, Type discriminatorType, object instance,
            out object service, out Exception failure, params object[] args)
        {
            return _TryGet(serviceType, discriminatorType, instance, discriminatorType != null && instance != null, out service, out failure);
        }

        public bool TryGetServiceByDiscriminator(Type serviceType, Type discriminatorType,
            out object service, out Exception failure, params object[] args)
        {
            return _TryGet(serviceType, discriminatorType, null, discriminatorType != null, out service, out failure);
        }

        public bool TryGetService(Type serviceType, out object service, out Exception failure, params object[] args)
        {
            return _TryGet(serviceType, null, null, true, out service, out failure);
        }

        public TService GetServiceByDiscriminatorInstance<TService, TDiscriminator>(object instance, params object[] args)
            where TService : class
        {
            object service;
            Exception failure;
            TryGetServiceByDiscriminatorInstance(typeof(TService), typeof(TDiscriminator), instance, out service, out failure, args);
            return service as TService;
        }

        public TService GetServiceByDiscriminator<TService, TDiscriminator>(params object[] args)
            where TService : class
        {
            object service;
            Exception failure;
            TryGetServiceByDiscriminator(typeof(TService), typeof(TDiscriminator), out service, out failure, args);
            return service as TService;
        }

        public void RemoveServiceInstanceByDiscriminatorInstance(object service)
        {
            lock (_entries)
            {
                _entries.RemoveAll(e => e.Instance != null && ReferenceEquals(e.Service, service));
            }
        }
    }

    /// <summary>
    /// Hands out one shared event object per event type.
    /// </summary>
    public class EventBroker : IEventBroker
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : class, new()
        {
            lock (_events)
            {
                object composite;
                if (!_events.TryGetValue(typeof(TEvent), out composite))
                {
                    composite = new TEvent();
                    _events.Add(typeof(TEvent), composite);
                }
                return (TEvent)composite;
            }
        }
    }
}
