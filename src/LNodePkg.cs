using System;
using System.Text;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a package node in the hierarchy of the target construct
    /// </summary>
   [Serializable]
    public class LNodePkg : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodePkg class. 
        /// </summary>
        public LNodePkg()
            : base()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Used together with Name to pick a package in LNodeDomain.Pkg.
        /// </summary>
        public uint Instance { get; internal set; }

        [ConfigItemUI(EValuePresentation.AsHex)]
        public uint PackageId { get; internal set; }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Returns debug text that is unique for this node type and instance, showing the most important info.
        /// </summary>
        /// <returns>StringBuilder object with certain allocated memory for appending debug text efficiently.</returns>
        protected override StringBuilder _UniqueDebugText()
        {
            // PackageId and Instance are not shown; only "Package" and the name appear.
            StringBuilder txt = new StringBuilder();
            txt.Append("Package");
            if (Name != null && Name != "")
            {
                txt.AppendFormat(" ('{0}')", Name);
            }
            return txt;
        }

        /// <summary>
        /// Used to create individual die objects.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LNodeDie Die(uint index)
        {
            // Only direct children are checked; the first die whose DieID equals index is
            // returned, or null.
            foreach (Node child in Children)
            {
                if (child is LNodeDie)
                {
                    LNodeDie childDie = child as LNodeDie;
                    if (childDie.DieID == index)
                    {
                        return childDie;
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
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodePkg>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        #endregion Public Methods
    }
}
