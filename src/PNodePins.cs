/*
 * Topology node for the pins interface that holds a CScanHwRdpi reference. Its logger ID names the
 * debug port when the parent is one, and services are looked up through the broker with this node
 * as the discriminator.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;

    [Serializable]
    public class PNodePins : PNode
    {
        public PNodePins()
            : base()
        {
        }

        #region Properties
        public CScanHwRdpi ScanHwRdpi { get; internal set; }

        public override string LoggerID
        {
            get
            {
                PNodeDebugPort dbgPort = Parent as PNodeDebugPort;
                if (dbgPort != null)
                {
                    // Pins carry no other identifying value, so only the parent debug port's
                    // RdpiPodId is added.
                    return string.Format("{0}: DebugPort={1}", GetType().Name, dbgPort.RdpiPodId);
                }
                else
                {
                    return GetType().Name;
                }
            }
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = default(TService);

            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodePins>(this, 
                            new object[] { "node", this});
            }

            return service != null;
        }
        #endregion
    }
}
