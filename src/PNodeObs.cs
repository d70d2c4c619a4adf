/*
 * Topology node for an OBS bank selection that carries an EObsBank value and a CScanHwRdpi
 * reference. Its debug text and logger ID show the bank, and service lookup goes through the
 * broker with this node as the discriminator.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Text;

    [Serializable]
    public class PNodeObs : PNode
    {
        public PNodeObs()
            : base()
        {
        }

        protected override StringBuilder _UniqueDebugText()
        {
            var sb = new StringBuilder();
            // Under Flags, an exact match such as 0x3 prints as BankAB, while 0x5 prints as BankA,
            // BankC.
            sb.AppendFormat("OBS ({0})", ObsBank.ToString());
            return sb;
        }

        #region Properties

        [ConfigItemUI]
        public EObsBank ObsBank { get; internal set; }

        public CScanHwRdpi ScanHwRdpi { get; internal set; }

        public override string LoggerID
        {
            get
            {
                PNodeDebugPort dbgPort = Parent as PNodeDebugPort;
                if (dbgPort != null)
                {
                    return string.Format("{0}: ObsBank={1}, DebugPort={2}", GetType().Name, ObsBank, dbgPort.RdpiPodId);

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
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeObs>(this, 
                            new object[] { "node", this});
            }

            // False when no broker is set or when the broker yields null.
            return service != null;
        }

        #endregion
    }
}
