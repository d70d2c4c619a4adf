/*
 * Topology node for a named interface port. Its debug text and logger ID are built from the name
 * and the parent, and services are looked up through the service broker with this node as the
 * discriminator.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Text;

    [Serializable]
    public class PNodeInterfacePort : PNode
    {
        private readonly string _name;

        /// <summary>
        /// The parameterless constructor leaves Name null, while the named constructor rejects a
        /// null or empty name.
        /// </summary>
        public PNodeInterfacePort()
        {
        }

        public PNodeInterfacePort(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _name = name;
        }

        [ConfigItemUI]
        public string Name
        {
            get { return _name; }
        }

        protected override StringBuilder _UniqueDebugText()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("InterfacePort ({0})", Name);
            return sb;
        }

        public override string LoggerID
        {
            get
            {
                // The debug port ID is added only when the direct parent is a PNodeDebugPort;
                // otherwise only the type name is returned.
                PNodeDebugPort dbgPort = Parent as PNodeDebugPort;
                if (dbgPort != null)
                {
                    return string.Format("{0}: Name={1}, DebugPort={2}", GetType().Name, Name, dbgPort.RdpiPodId);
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
                // The broker is queried with this node as the discriminator instance; the result
                // is true for any non-null service and false when no broker is set.
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeInterfacePort>(this, 
                            new object[] { "node", this});
            }

            return service != null;
        }
    }
}
