using System;
using System.Text;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a target node in the hierarchy of the target construct.
    /// </summary>
    [Serializable]
    public class LNodeDomain : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeDomain class.
        /// </summary>
        public LNodeDomain()
            : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns debug text that is unique for this node type and instance, showing the most important info.
        /// </summary>
        /// <returns>StringBuilder object with certain allocated memory for appending debug text efficiently.</returns>
        protected override StringBuilder _UniqueDebugText()
        {
            // Always prints the name in quotes, even when it is null or empty.
            StringBuilder txt = new StringBuilder();
            txt.AppendFormat("Target ('{0}')", Name);
            return txt;
        }

        /// <summary>
        /// Used to create individual pkg objects.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public LNodePkg Pkg(string name, uint instance)
        {
            // Both the name and the instance must match, and the name is compared with case.
            foreach (Node child in Children)
            {
                if (child is LNodePkg)
                {
                    LNodePkg childPkg = child as LNodePkg;
                    if (childPkg.Instance == instance && childPkg.Name == name)
                    {
                        return childPkg;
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
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeDomain>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        #endregion Public Methods
    }
}
