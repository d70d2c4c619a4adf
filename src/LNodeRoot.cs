using System;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    [Serializable]
    public class LNodeRoot : LNode
    {

        public LNodeRoot()
            : base()
        {
        }

        // This will search the children for a node that has the identifier passed in.
        // The purpose is to allow us to translate char* identifier to an LNodeDomain
        // this is used by the DirectLib API.
        public LNodeDomain Domain(string identifier)
        {
            // Only direct children are checked, with an exact, case-sensitive name match; returns
            // null when none is found.
            foreach (Node child in Children)
            {
                if (child is LNodeDomain)
                {
                    LNodeDomain domain = child as LNodeDomain;
                    if (domain.Name == identifier)
                    {
                        return domain;
                    }
                }
            }
            return null;
        }

        /// <inheritdoc />
        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            // Returns false when no broker is set or the broker yields null.
            service = default(TService);

            if (this._serviceBroker != null)
            {
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeRoot>(this, new Object[] { "node", this });
            }

            return service != null;
        }
    }
}
