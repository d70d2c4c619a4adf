/*
 * Root topology node that adds only service lookup. The broker is queried with this node as the
 * discriminator, and the result is false if no broker is set or no service is found.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;

    [Serializable]
    public class PNodeRoot : PNode
    {
        public PNodeRoot()
            : base()
        {
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = default(TService);

            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeRoot>(this, 
                            new object[] { "node", this});
            }

            return service != null;
        }
    }
}
