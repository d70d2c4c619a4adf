/*
 * Builds a debug port with one JTAG chain of three identical taps. The tests check how taps report
 * their fixed chain position and their current scan position, and how chain length, serialization,
 * accessibility and IR length behave. They also check how taps are built from manual definitions
 * or cloned, how ReplaceSelf moves children, slaves and tap selects, and what LoggerID and
 * __repr__ print. A tap's current position and the chain's current length count only serialized
 * taps, and a slave or tap select asks its ITapAccessor whether it can be reached.
 */
using System;
using System.Collections.Generic;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 1: the physical scan topology.
    public class PhysicalTopologyTests
    {
        /// <summary>
        /// A test ITapAccessor whose accessibility the test sets directly and which records each
        /// node passed to Invalidate.
        /// </summary>
        private class Accessor : ITapAccessor
        {
            public bool IsAccessible { get; set; }
            public List<Node> Invalidated = new List<Node>();

            public void Invalidate(Node slave)
            {
                Invalidated.Add(slave);
            }
        }

        private readonly PNodeRoot _root = new PNodeRoot();
        /// <summary>
        /// HardwareID 255 appears in __repr__ as serial#0xFF, and RdpiPodId 7 appears in the
        /// LoggerIDs.
        /// </summary>
        private readonly PNodeDebugPort _port = new PNodeDebugPort { RdpiPodId = 7, HardwareID = 255 };
        private readonly PNodeJtag _jtag = new PNodeJtag { Chain = 0 };
        private readonly PNodeTap[] _taps = new PNodeTap[3];

        public PhysicalTopologyTests()
        {
            _root.AddChild(_port);
            _port.AddChild(_jtag);
            for (int i = 0; i < _taps.Length; i++)
            {
                _taps[i] = new PNodeTap { DeviceType = "CPU", Stepping = "A0", IrLength = 8 };
                _jtag.AddChild(_taps[i]);
            }
        }

        [Fact]
        public void TapsKeepTheirChainPositionAndTheirCurrentScanPosition()
        {
            // Taking the middle tap out of serialization leaves TapPosition as the index in the
            // chain, 2 for the last tap. TapPositionCurrent counts only the serialized taps before
            // it, which gives 1.
            _taps[1].IsSerialized = false;

            Assert.Equal(2u, _taps[2].TapPosition);
            Assert.Equal(1u, _taps[2].TapPositionCurrent);
            // TapController looks taps up by chain position and returns null past the end of the
            // chain.
            Assert.Same(_taps[1], _jtag.TapController(1));
            Assert.Null(_jtag.TapController(3));
            Assert.Equal("PNodeTap: CPU, TapPosition=1, DebugPort=7", _taps[2].LoggerID);
            // An unserialized tap shows TapPosition(Anticipated) in place of TapPosition.
            Assert.Equal("PNodeTap: CPU,  TapPosition(Anticipated)=1, DebugPort=7", _taps[1].LoggerID);
            Assert.Equal(string.Join(Environment.NewLine, "Root", "  Debug Port(xdpa serial#0xFF)", "    JTAG Chain 0",
                "      Tap0 (CPU Stepping A0)", "      Tap1 (CPU Stepping A0)", "      Tap2 (CPU Stepping A0)"), _root.__repr__());
        }

        [Fact]
        public void CurrentPositionNeedsASerializedEnabledTap()
        {
            _taps[0].IsSerialized = false;
            // A tap outside the scan has no current position, so asking for it throws.
            Assert.Throws<TopologyException>(() => _taps[0].TapPositionCurrent);

            _taps[2].Enabled = false;
            // A disabled tap throws as well, its LoggerID carries the error text in place of a
            // position, and it refuses to be put back into the scan.
            Assert.Throws<TopologyException>(() => _taps[2].TapPositionCurrent);
            Assert.Equal("PNodeTap: CPU, PNodeJtag.TapPositionCurrent Error:  PNodeJtag CPU is not enabled.", _taps[2].LoggerID);
            Assert.Throws<TopologyException>(() => _taps[2].IsSerialized = true);
            // With the first tap out, the middle tap is first in the scan, at 0.
            Assert.Equal(0u, _taps[1].TapPositionCurrent);
        }

        [Fact]
        public void CurrentChainLengthFollowsTheLastSerializedTap()
        {
            _taps[1].IsSerialized = false;
            // The current length ends at the last serialized tap, so with the middle one out two
            // taps remain.
            Assert.Equal(2u, _jtag.CurrentChainLength);
            var virtualJtag = new PNodeVirtualJtag();
            // A virtual chain counts its tap the same way.
            virtualJtag.AddChild(new PNodeTap());
            Assert.Equal(1u, virtualJtag.CurrentChainLength);

            foreach (PNodeTap tap in _taps)
            {
                tap.IsSerialized = false;
            }
            // With no serialized tap, or no tap at all, the length is 0.
            Assert.Equal(0u, _jtag.CurrentChainLength);
            Assert.Equal(0u, new PNodeJtag().CurrentChainLength);
        }

        [Fact]
        public void SlaveSerializationComesFromItsAccessor()
        {
            PNodeTap slave = _taps[2];
            slave.IsSerialized = false;
            // A slave that has a Master but no accessor reports that it is not serialized.
            slave.Master = _taps[0];
            Assert.False(slave.IsSerialized);

            var accessor = new Accessor { IsAccessible = true };
            // Once an accessor is set, the slave's serialized state follows the accessor's
            // IsAccessible, and so does the slave's own IsAccessible.
            slave.TapAccessor = accessor;
            Assert.True(slave.IsSerialized);
            accessor.IsAccessible = false;
            Assert.False(slave.IsAccessible);

            // After the setter is called while the accessor reports unreachable, the slave still
            // reads as serialized.
            slave.IsSerialized = true;
            Assert.True(slave.IsSerialized);
            // Without a Master the accessor is not consulted: the value false that was set holds
            // even while the accessor reports reachable.
            slave.Master = null;
            slave.IsSerialized = false;
            accessor.IsAccessible = true;
            Assert.False(slave.IsSerialized);
        }

        [Fact]
        public void TapSelectIsAccessibleWhenSelectedBehindAnAccessibleTap()
        {
            // The arguments print below as Thread 1 Device 2. Without an accessor the select
            // starts out unselected and unreachable.
            var select = new PNodeTapSelect("CPU", "A0", 1, 2, true);
            _taps[1].AddChild(select);
            _taps[1].Idcode = 0xABCD;
            Assert.False(select.IsSelected);
            Assert.False(select.IsAccessible);

            // With an accessor that reports reachable, the select is selected and accessible, and
            // it reads IrLength, Idcode and TapPosition from its parent tap.
            select.TapAccessor = new Accessor { IsAccessible = true };
            Assert.True(select.IsSelected);
            Assert.True(select.IsAccessible);
            Assert.Equal(8u, select.IrLength);
            Assert.Equal(0xABCDu, select.Idcode);
            Assert.Equal(1u, select.TapPosition);

            // Taking the parent out of the scan makes the select unreachable, even though its
            // accessor still reports reachable.
            _taps[1].IsSerialized = false;
            Assert.False(select.IsAccessible);
            Assert.Contains("Tap Select (Thread 1 Device 2)", _root.__repr__());
        }

        [Fact]
        public void IrLengthAbove32IsRefused()
        {
            // 32 is accepted as an IR length; 33 throws and the old value stays.
            _taps[0].IrLength = 32;
            Assert.Throws<TopologyException>(() => _taps[0].IrLength = 33);
            Assert.Equal(32u, _taps[0].IrLength);
        }

        [Fact]
        public void TapFromAManualTapTakesOnlyTheValidFields()
        {
            // Only the fields the ManualTap reports as valid are copied, so the empty stepping
            // stays null and the IR length of 40 stays 0.
            var partial = new PNodeTap(new ManualTap("CPU", "", 40));
            Assert.Equal("CPU", partial.DeviceType);
            Assert.Null(partial.Stepping);
            Assert.Equal(0u, partial.IrLength);
            Assert.Null(partial.DeviceSubtypes);

            // The unique key joins device type, stepping and subtypes. A subtype list that
            // contains an empty entry is dropped as a whole.
            var full = new PNodeTap(new ManualTap("CPU", "B1", new[] { "s1", "s2" }));
            Assert.Equal("CPU.B1.<s1,s2>", full.GetUniqueTdefKey());
            Assert.Null(new PNodeTap(new ManualTap("CPU", "B1", new[] { "s1", "" })).DeviceSubtypes);
            Assert.True(new ManualTap("CPU", "B1", 32).IsValid("irlength"));
        }

        [Fact]
        public void DummyCloneCopiesTheIdentityOnly()
        {
            _taps[0].Idcode = 0x1234;
            _taps[0].ExtId = 5;

            // The clone copies device type, stepping, IR length, Idcode and ExtId, is marked
            // Dummy, is out of the scan and has no parent.
            PNodeTap clone = _taps[0].DummyClone();

            Assert.Equal(new object[] { "CPU", "A0", 8u, (uint?)0x1234, (uint?)5 },
                new object[] { clone.DeviceType, clone.Stepping, clone.IrLength, clone.Idcode, clone.ExtId });
            Assert.True(clone.Dummy);
            Assert.False(clone.IsSerialized);
            Assert.Null(clone.Parent);
        }

        [Fact]
        public void ReplaceSelfKeepsTheSiblingOrderAndMovesSlavesAndSelects()
        {
            var accessor = new Accessor();
            var slave = new PNodeTap { Master = _taps[1], TapAccessor = accessor };
            _taps[1].Slaves.Add(slave);
            var select = new PNodeTapSelect { TapAccessor = accessor };
            _taps[1].TapSelects.Add(select);
            _taps[1].AddChild(select);
            var replacement = new PNodeTap();

            // The replacement takes the middle slot, becomes the Master of the old tap's slaves
            // and the parent of its tap selects, and the shared accessor is told twice to
            // invalidate the old tap.
            _taps[1].ReplaceSelf(replacement);

            Assert.Equal(new Node[] { _taps[0], replacement, _taps[2] }, _jtag.Children);
            Assert.Same(replacement, slave.Master);
            Assert.Equal(new[] { slave }, replacement.Slaves);
            Assert.Equal(new[] { select }, replacement.TapSelects);
            Assert.Same(replacement, select.Parent);
            Assert.Equal(new Node[] { _taps[1], _taps[1] }, accessor.Invalidated);
            Assert.False(_taps[1].Valid);
            // Replacing a tap with a node of another type, or replacing a tap that is not in the
            // tree, throws ApplicationException.
            Assert.Throws<ApplicationException>(() => _taps[0].ReplaceSelf(new PNodeTapSelect()));
            Assert.Throws<ApplicationException>(() => slave.ReplaceSelf(new PNodeTap()));
        }

        [Fact]
        public void BaseReplaceSelfDropsTheNewNodesChildrenAndTakesTheOld()
        {
            var pins = new PNodePins();
            var obs = new PNodeObs { ObsBank = EObsBank.BankAB };
            _port.AddChild(obs);
            _port.AddChild(pins);
            var newJtag = new PNodeJtag { Chain = 1 };
            var stale = new PNodeTap();
            newJtag.AddChild(stale);

            // The new chain's own tap is dropped and marked invalid. The new chain takes the old
            // chain's slot and its three taps, and the OBS and pins siblings stay after it.
            _jtag.ReplaceSelf(newJtag);

            Assert.Equal(new Node[] { newJtag, obs, pins }, _port.Children);
            Assert.Equal(_taps, newJtag.Children);
            Assert.False(stale.Valid);
            // LoggerID shows the new chain number, and __repr__ shows the OBS bank in parentheses.
            Assert.Equal("PNodeJtag: Chain=1, DebugPort=7", newJtag.LoggerID);
            Assert.Contains("    OBS (BankAB)" + Environment.NewLine + "    Pins", _root.__repr__());
            // Replacing the root throws and leaves the port in place.
            Assert.Throws<ApplicationException>(() => _root.ReplaceSelf(new PNodeRoot()));
            Assert.Equal(new Node[] { _port }, _root.Children);
        }

        [Fact]
        public void LoggerIdsNameTheDebugPort()
        {
            var i2c = new PNodeI2c();
            var port = new PNodeInterfacePort("ifp");
            var virtualJtag = new PNodeVirtualJtag { VirtualChainId = "v1" };
            var virtualTap = new PNodeTap { DeviceType = "GT" };
            _port.AddChild(i2c);
            _port.AddChild(port);
            _taps[0].AddChild(virtualJtag);
            virtualJtag.AddChild(virtualTap);

            Assert.Equal("PNodeDebugPort: 7", _port.LoggerID);
            Assert.Equal("PNodeI2c: DebugPort=7", i2c.LoggerID);
            Assert.Equal("PNodeInterfacePort: Name=ifp, DebugPort=7", port.LoggerID);
            // The virtual chain's LoggerID prints the debug port as eight hex digits, where the
            // others print it in decimal. A tap inside the virtual chain takes position 0 there,
            // and its LoggerID ends with the chain's ID.
            Assert.Equal("PNodeVirtualJtag: VirtualChain=v1, Chain=0, DebugPort=0x00000007", virtualJtag.LoggerID);
            Assert.Equal("PNodeTap: GT, TapPosition=0, DebugPort=7, VirtualChain = v1", virtualTap.LoggerID);
            Assert.True(virtualTap.IsVirtual);
            // A chain with no debug port above it logs only its type name.
            Assert.Equal("PNodeJtag", new PNodeJtag().LoggerID);
            // An empty port name throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new PNodeInterfacePort(""));
        }
    }
}
