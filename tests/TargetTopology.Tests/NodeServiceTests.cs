/*
 * Checks how nodes find services in the ServiceRegistry set as the root's ServiceBroker. A lookup
 * prefers an instance binding to a type binding, and a type binding to a generic one, and it walks
 * up a node's base types. The first service found is cached on that node, and ResetService reaches
 * only a loaded service that implements IResettable. Children resolve through the root's registry,
 * including children added after it was set.
 */
using System;
using System.Collections.Generic;
using Intel.Composite;
using Intel.Composite.Interface;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 5: node services through the node's service registry.
    public class NodeServiceTests
    {
        /// <summary>
        /// IProbe is an empty service key, and its implementations differ only by identity, which
        /// the asserts compare with Assert.Same.
        /// </summary>
        public interface IProbe
        {
        }

        public class Probe : IProbe
        {
        }

        /// <summary>
        /// Counts ResetService calls so a test can see whether a reset reached this service.
        /// </summary>
        public class ResettableProbe : IProbe, IResettable
        {
            public int Resets;

            public void ResetService()
            {
                Resets++;
            }
        }

        private readonly ServiceRegistry _registry = new ServiceRegistry();
        private readonly PNodeRoot _root = new PNodeRoot();
        private readonly PNodeJtag _jtag = new PNodeJtag();
        private readonly PNodeTap _tap = new PNodeTap();
        private readonly PNodeTap _otherTap = new PNodeTap();

        public NodeServiceTests()
        {
            // The registry is set on the root before the children are added, and each node in the
            // tree resolves through it.
            _root.ServiceBroker = _registry;
            _root.AddChild(_jtag);
            _jtag.AddChild(_tap);
            _jtag.AddChild(_otherTap);
        }

        [Fact]
        public void DciDebugPortPublishesItsNoticeToMessageSubscribers()
        {
            var broker = new EventBroker();
            // The broker is registered as a service, which lets the debug port find it and publish
            // MessageEvents.
            _registry.RegisterService(typeof(IEventBroker), broker);
            var port = new PNodeDebugPort { HardwareType = "Intel CCA", FpgaID = "1.2", DriverVersion = 7 };
            _root.AddChild(port);
            var notices = new List<string>();
            broker.GetEvent<MessageEvent>().Subscribe(notices.Add);

            // For this hardware type, the FPGA ID reads NotAvailable and the board IPN reads 0,
            // while the driver version keeps 7. One notice is published for each of the three
            // values.
            Assert.Equal("NotAvailable", port.FpgaID);
            Assert.Equal(7u, port.DriverVersion);
            Assert.Equal(0u, port.BoardIpn);

            Assert.Equal(3, notices.Count);
            Assert.Contains("Fpga ID", notices[0]);
            Assert.Contains("Driver Version", notices[1]);
            Assert.Contains("Board IPN", notices[2]);
        }

        [Fact]
        public void OtherHardwareReadsItsValuesWithoutAnyService()
        {
            // With no event broker registered, this hardware type keeps the values set on it.
            var port = new PNodeDebugPort { HardwareType = "xdp", FpgaID = "1.2", BoardIpn = 5 };
            _root.AddChild(port);

            Assert.Equal("1.2", port.FpgaID);
            Assert.Equal(5u, port.BoardIpn);
        }

        [Fact]
        public void InstanceBoundBeatsTypeBoundBeatsGeneric()
        {
            var generic = new Probe();
            var byType = new Probe();
            var byInstance = new Probe();
            _registry.RegisterService(typeof(IProbe), generic);
            _registry.RegisterServiceByDiscriminator(typeof(IProbe), typeof(PNodeTap), byType);
            _registry.RegisterServiceByDiscriminatorInstance(typeof(IProbe), typeof(PNodeTap), _tap, byInstance);

            // Each node gets the most specific binding that matches it: _tap gets its own
            // instance, _otherTap the PNodeTap binding, and _jtag, which matches neither, the
            // generic one. GetServiceByType returns the same as the generic form.
            Assert.Same(byInstance, _tap.GetService<IProbe>());
            Assert.Same(byType, _otherTap.GetService<IProbe>());
            Assert.Same(generic, _jtag.GetService<IProbe>());
            Assert.Same(generic, _jtag.GetServiceByType(typeof(IProbe)));
        }

        [Fact]
        public void LookupWalksTheBaseTypesUpToNode()
        {
            var forTap = new Probe();
            var forNodes = new Probe();
            // The instance binding under PNode and the type binding under Node are both found
            // although neither names PNodeTap, because lookup walks up from the node's type.
            _registry.RegisterServiceByDiscriminatorInstance(typeof(IProbe), typeof(PNode), _tap, forTap);
            _registry.RegisterServiceByDiscriminator(typeof(IProbe), typeof(Node), forNodes);

            Assert.Same(forTap, _tap.GetService<IProbe>());
            Assert.Same(forNodes, _otherTap.GetService<IProbe>());
            Assert.Same(forNodes, _root.GetService<IProbe>());
        }

        [Fact]
        public void FirstServiceFoundIsCachedPerNode()
        {
            var first = new Probe();
            _registry.RegisterService(typeof(IProbe), first);
            // IsServiceLoaded stays false until a GetService call has loaded the service on this
            // node.
            Assert.False(_tap.IsServiceLoaded<IProbe>());

            Assert.Same(first, _tap.GetService<IProbe>());
            // Registering a new generic service later does not change _tap, which keeps its first
            // answer, but _otherTap, which has not loaded one yet, picks up the new service.
            _registry.RegisterService(typeof(IProbe), new Probe());

            Assert.True(_tap.IsServiceLoaded<IProbe>());
            Assert.Same(first, _tap.GetService<IProbe>());
            Assert.NotSame(first, _otherTap.GetService<IProbe>());
        }

        [Fact]
        public void ResetServiceResetsOnlyALoadedResettableService()
        {
            var resettable = new ResettableProbe();
            _registry.RegisterServiceByDiscriminatorInstance(typeof(IProbe), typeof(PNodeTap), _tap, resettable);
            _registry.RegisterService(typeof(IProbe), new Probe());

            // Before any GetService call the reset does nothing, even though a resettable service
            // is bound for _tap.
            _tap.ResetService<IProbe>();
            Assert.Equal(0, resettable.Resets);

            _tap.GetService<IProbe>();
            _tap.ResetService<IProbe>();
            Assert.Equal(1, resettable.Resets);

            // _otherTap's loaded service is a plain Probe, and resetting a service that lacks
            // IResettable throws.
            _otherTap.GetService<IProbe>();
            Assert.Throws<Exception>(() => _otherTap.ResetService<IProbe>());
        }

        [Fact]
        public void MissingServiceAndInvalidNodeThrow()
        {
            // With nothing registered, lookup throws ServiceRegistryException, and so does a tap
            // that is outside the tree.
            Assert.Throws<ServiceRegistryException>(() => _tap.GetService<IProbe>());
            Assert.Throws<ServiceRegistryException>(() => new PNodeTap().GetService<IProbe>());

            _registry.RegisterService(typeof(IProbe), new Probe());
            // Marking a node invalid makes both GetService and IsServiceLoaded throw.
            _tap.Valid = false;
            Assert.Throws<Exception>(() => _tap.GetService<IProbe>());
            Assert.Throws<Exception>(() => _tap.IsServiceLoaded<IProbe>());

            // A tap built with the seven-argument constructor and attached to the chain still
            // resolves the generic service.
            var dummy = new PNodeTap("dev", "A0", 4, null, null, false, true);
            _jtag.AddChild(dummy);
            Assert.NotNull(dummy.GetService<IProbe>());
        }

        [Fact]
        public void FirstBrokerWinsAndReachesLaterChildren()
        {
            var other = new ServiceRegistry();
            other.RegisterService(typeof(IProbe), new Probe());
            // The second ServiceBroker assignment has no effect. A tap added afterwards fails
            // while only other holds IProbe, and it succeeds once the first registry has one.
            _root.ServiceBroker = other;
            var late = new PNodeTap();
            _jtag.AddChild(late);

            Assert.Throws<ServiceRegistryException>(() => late.GetService<IProbe>());
            _registry.RegisterService(typeof(IProbe), new Probe());
            Assert.NotNull(late.GetService<IProbe>());
        }
    }
}
