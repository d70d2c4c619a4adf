/*
 * Topology node for a virtual JTAG chain identified by a string ID. It holds the chain's tap
 * children and a set of chain-select, broadcast and dummy-bit settings shown through ConfigItemUI.
 * It finds taps by sibling position, computes the current chain length from serialized taps, and
 * builds a logger ID by walking up to the enclosing JTAG chain and debug port. Service lookup
 * passes this node inside the discriminator array rather than as a separate instance.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Text;

    [Serializable]
    public class PNodeVirtualJtag : PNode
    {
        public PNodeVirtualJtag()
            : base()
        {
        
        }

        protected override StringBuilder _UniqueDebugText()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("JTAG Virtual Chain {0}", VirtualChainId);
            return sb;
        }

        #region Properties

        [ConfigItemUI]
        public string VirtualChainId { get; internal set; }

        public override string LoggerID
        {
            get
            {
                string id = string.Format("{0}: VirtualChain={1}", GetType().Name, VirtualChainId);

                try
                {
                    PNodeDebugPort dbgPort = null;

                    // The nearest PNodeJtag ancestor supplies the chain number, and that chain's
                    // direct parent must be a PNodeDebugPort for the port to be printed; a missing
                    // node prints null. The port ID is formatted as eight hex digits, for example
                    // 0x0000001A for 26.
                    PNodeJtag jtagPort = this.FindAncestor<PNodeJtag>();
                    if (jtagPort != null)
                    {
                        dbgPort = jtagPort.Parent as PNodeDebugPort;
                    }
                    id +=
                        string.Format(", Chain={0}, DebugPort={1}", jtagPort != null ? string.Format("{0}", jtagPort.Chain) : "null", 
                                dbgPort != null ? string.Format("0x{0:X8}", dbgPort.RdpiPodId) : "null");
                }
                catch (Exception ex)
                {
                    // The exception message is appended on a new line, so a logger ID is still
                    // returned.
                    id += Environment.NewLine + ex.Message;
                }
                return id;
            }
        }

        /// <summary>
        /// Returns the child tap whose sibling index equals tapPosition, counting every child
        /// rather than only serialized ones, or null if none matches. Example: with three taps,
        /// position 2 returns the last one.
        /// </summary>
        public PNodeTap TapController(uint tapPosition)
        {
            foreach (Node node in Children)
            {
                if (node is PNodeTap)
                {
                    PNodeTap tap = node as PNodeTap;
                    if (tap.TapPosition == tapPosition)
                    {
                        return tap;
                    }
                }
            }
            return null;
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = default(TService);

            if (_serviceBroker != null)
            {
                // Here the node is the first element of the discriminator array rather than a
                // separate instance argument, unlike the other node types shown.
                service = _serviceBroker.GetServiceByDiscriminator<TService, PNodeVirtualJtag>(
                            new object[] {this, "node", this});
            }

            return service != null;
        }

        /// <summary>
        /// These chain-select, broadcast and dummy-bit values are set internally and shown through
        /// ConfigItemUI.
        /// </summary>
        [ConfigItemUI]
        public uint IrChainSelect { get; internal set; }
                   
        [ConfigItemUI]
        public uint DrChainSelect { get; internal set; }

        [ConfigItemUI]
        public uint BroadcastIrChainSelect { get; internal set; }

        [ConfigItemUI]
        public uint BroadcastDrChainSelect { get; internal set; }

        [ConfigItemUI]
        public uint BroadcastConfigRegister { get; internal set; }

        [ConfigItemUI]
        public uint BroadcastConfigRegisterLen { get; internal set; }

        [ConfigItemUI]
        public uint BroadcastConfigRegIrOffset { get; internal set; }

        [ConfigItemUI]
        public uint BroadcastConfigRegDrOffset { get; internal set; }

        [ConfigItemUI]
        public uint DummyBitsHighDR { get; internal set; }

        [ConfigItemUI]
        public uint DummyBitsLowDR { get; internal set; }

        [ConfigItemUI]
        public uint DummyBitsHighIR { get; internal set; }

        [ConfigItemUI]
        public uint DummyBitsLowIR { get; internal set; }

        public uint CurrentChainLength
        {
            get
            {
                // This has the same rule as PNodeJtag: the current position of the last serialized
                // tap plus one is returned, 0 if there is none, and every child must be a PNodeTap.
                for (int i = Children.Length - 1; i >= 0; --i)
                {
                    if (((PNodeTap)Children[i]).IsSerialized)
                    {
                        // TapPositionCurrent is 0-based, so the length is one more
                        return ((PNodeTap)Children[i]).TapPositionCurrent + 1;
                    }
                }
                return 0;
            }
        }
        #endregion
    }
}
