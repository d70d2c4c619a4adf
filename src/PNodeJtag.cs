namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Text;

    [Serializable]
    public class PNodeJtag : PNode
    {
        public PNodeJtag()
            : base()
        {
        }

        protected override StringBuilder _UniqueDebugText()
        {
            var sb = new StringBuilder();
            // Chain is set internally, so the text reflects whatever chain number the topology
            // builder assigned.
            sb.AppendFormat("JTAG Chain {0}", Chain);
            return sb;
        }

        #region Properties

        [ConfigItemUI]
        public uint Chain { get; internal set; }
        
        [ConfigItemUI]
        public uint ChildrenLength { get { return (uint)this.Children.Length; } }

        public override string LoggerID
        {
            get
            {
                PNodeDebugPort dbgPort = Parent as PNodeDebugPort;
                if (dbgPort != null)
                {
                    return string.Format("{0}: Chain={1}, DebugPort={2}", GetType().Name, Chain, dbgPort.RdpiPodId);
                }
                else
                {
                    return GetType().Name;
                }
            }
        }

        public PNodeTap TapController(uint tapPosition)
        {
            // A linear scan over children; TapPosition is itself a linear scan, so this lookup is
            // quadratic in chain length. Returns null when no tap has that position.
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

        public CScanHwRdpi ScanHwRdpi { get; internal set; }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = default(TService);

            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeJtag>(this, 
                            new object[] { "node", this});
            }

            return service != null;
        }

        public uint CurrentChainLength
        {
            get
            {
                // This walks backwards to find the last serialized tap and returns its current
                // position plus one. Every child is cast to PNodeTap, so a non-tap child throws
                // InvalidCastException. For taps [on, off, on], the last one is at current
                // position 1, so the length is 2.
                for (int i = Children.Length - 1; i >= 0; --i)
                {
                    if (((PNodeTap)Children[i]).IsSerialized)
                    {
                        // TapPositionCurrent is 0-based, so the length is one more
                        return ((PNodeTap)Children[i]).TapPositionCurrent + 1;
                    }
                }
                // With no children, or with no serialized tap, the chain length is reported as 0.
                return 0;
            }
        }
        #endregion
    }
}
