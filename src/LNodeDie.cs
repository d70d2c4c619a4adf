using System;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a die node in the hierarchy of the target construct.
    /// </summary>
    [Serializable]
    public class LNodeDie : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeDie class.
        /// </summary>
        public LNodeDie()
            : base()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// DieID stays null when it is not set, so Die(index) never matches it.
        /// </summary>
        [ConfigItemUI(EValuePresentation.AsHex)]
        public uint? DieID { get; internal set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gets individual core nodes in this die.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LNodeCore Core(uint index)
        {
            // Only direct children are checked; the first core whose CoreID equals index is
            // returned, or null.
            foreach (Node child in Children)
            {
                if (child is LNodeCore)
                {
                    LNodeCore childCore = (LNodeCore)child;
                    if (childCore.CoreID == index)
                    {
                        return childCore;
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
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeDie>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        #endregion Public Methods
    }
}
