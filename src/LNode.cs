using System;
using System.Collections.Generic;
using System.Text;
using log4net;
using Intel.DAL.Common.BinaryUtilities;
using Intel.DAL.MasterFrame;

using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Logical node: links a logical unit to its physical scan, two-wire bus, observation and pin
    /// nodes, which live in the physical tree and are only referenced here.
    /// </summary>
    [Serializable]
    public abstract class LNode : Node
    {
        public LNode()
        {
        }

        public LNode(string dummyDeviceType, string dummyDeviceStepping) : base(dummyDeviceType, dummyDeviceStepping)
        {
        }

        public LNode(string dummyDeviceType, string dummyDeviceStepping, List<string> dummySubtypes) : base(dummyDeviceType, dummyDeviceStepping, dummySubtypes)
        {
        }

        protected override StringBuilder _UniqueDebugText()
        {
            // The type name with its "LNode" prefix cut off, e.g. LNodeCore gives "Core", then the
            // name if set: Core ('c0'). A type name shorter than the prefix would make Substring
            // throw.
            StringBuilder sb = new StringBuilder();

            //Append a shortened name for the type
            sb.Append(this.GetType().Name.Substring("LNode".Length));

            //Add the node's name
            if(( Name != null ) && ( Name != "" ))
            {
                sb.AppendFormat(" ('{0}')", Name);
            }

            return sb;
        }

        [ConfigItemUI]
		public string Name { get; internal set;}

        public override string LoggerID
        {
            get
            {
                return String.Format("{0}: {1}", this.GetType().Name, Name);
            }
        }

        [ConfigItemUI]
        public PNode Jtag { get; internal set; }

        [ConfigItemUI]
        public PNodeI2c I2c { get; internal set; }

        [ConfigItemUI]
        public PNodeObs Obs { get; set; }

        [ConfigItemUI]
        public PNodePins Pins { get; internal set; }

        //helper getters, for UIs and what not
        [ConfigItemUI]
        public uint? JtagLink
        {
            get
            {
                uint? r = null;

                if (Jtag != null)
                {
                    r = Jtag.GlobalId;
                }

                return r;
            }
        }

        [ConfigItemUI]
        public uint? I2cLink
        {
            get
            {
                uint? r = null;

                if (I2c != null)
                {
                    r = I2c.GlobalId;
                }

                return r;
            }
        }

        [ConfigItemUI]
        //strictly for presentation purposes. 
        public uint? ObsLink
        {
            get
            {
                uint? r = null;

                if (Obs != null)
                {
                    r = Obs.GlobalId;
                }

                return r;
            }
        }
        [ConfigItemUI]
        //strictly for presentation purposes. 
        public uint? PinsLink
        {
            get
            {
                uint? r = null;

                if (Pins != null)
                {
                    r = Pins.GlobalId;
                }

                return r;
            }
        }


        internal void AddChild(LNode childNodeToBeAdded)
        {
            base.AddChild(childNodeToBeAdded);
        }

        internal void InsertChild(int i4Index, LNode childNodeToBeInserted)
        {
            base.InsertChild(i4Index, childNodeToBeInserted);
        }

        //if we are removing this node and all its descendants, we may need to cross-tree reference them and remove references to them.  Since this removal isn't handled
        //in base, we handle it here
        internal void Discard(bool discardJustChildren)
        {
            // Links are cleared first, across the whole subtree, so the physical nodes stay in
            // place while the logical ones go.
            _RemoveCrossTreeReferences();
            base.Discard(discardJustChildren);
        }

        /// <summary>
        /// Recurses before clearing its own links. The cast assumes every child is an LNode; any
        /// other child type throws InvalidCastException.
        /// </summary>
        private void _RemoveCrossTreeReferences()
        {
            //prior to removing this node and its descendats, remove this subtree's cross-tree references.  These will always refer to P nodes.  Always
            //be sure we are not deleting a P node by accident
            if (Children != null)
            {
                foreach (Node n in Children)
                {
                    ((LNode)n)._RemoveCrossTreeReferences();
                }
            }
            // Only the references are dropped; the physical nodes they pointed to are left
            // untouched.
            I2c = null;
            Jtag = null;
            Obs = null;
            Pins = null;
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            // With no broker, or when the broker finds nothing, this returns false with service
            // left at its default.
            service = default(TService);

            if (_serviceBroker != null)
            {
                // The lookup is keyed on this node under the "node" discriminator, so a service is
                // bound to one node instance.
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, LNode>(this, "node", this);
            }

            return service != null;
        }


        #region related L Nodes

        public virtual List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            return FindDescendants<LNodeThread>(enabledType);
        }

        public virtual List<LNodeUncore> FindRelatedLNodeUncores(EEnabledType enabledType)
        {
            return FindDescendants<LNodeUncore>(enabledType);
        }

        public virtual List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            return FindDescendants<LNodeCore>(enabledType);
        }

        public virtual List<LNodeBox> FindRelatedLNodeBoxes(EEnabledType enabledType)
        {
            return FindDescendants<LNodeBox>(enabledType);
        }

        #endregion


        /// <summary>
        /// Only a node of the exact same runtime type is accepted, so newNode as LNode below cannot
        /// be null. Children move to the new node, the new node takes this node's slot among the
        /// parent's children, the physical links are copied, and then this node is discarded.
        /// </summary>
        internal override void ReplaceSelf(Node newNode)
        {
            if (this.GetType() != newNode.GetType())
            {
                throw new ApplicationException("Cannot replace a Node with another Node that is not the same type!!");
            }
            // A node without a parent, such as a root, has no place to be replaced in.
            if (this.Parent == null)
            {
                throw new ApplicationException("Cannot replace a Node that has no parent!!");
            }

            LNode newRealNode = newNode as LNode;

            Node parent = this.Parent;

            //Add the children to the new node
            foreach (Node child in Children)
            {
                //The replaced node's children are all added to the new node, and are removed from the old node
                RemoveChild(child);

                newRealNode.AddChild(child);
            }

            //Replace this node with the new node
            List<Node> siblings = new List<Node>(parent.Children);

            foreach (Node node in siblings)
            {
                parent.RemoveChild(node);
            }

            // Taken from the snapshot, since the parent's own list was just emptied. If this node
            // is not among the parent's children, IndexOf returns -1 and the assignment throws.
            int i4Index = siblings.IndexOf(this);

            // Swapping in the snapshot and re-adding every sibling keeps the new node at the old
            // position, so sibling order is preserved.
            siblings[i4Index] = newNode;

            //Add all the children back in the same spot
            foreach (Node node in siblings)
            {
                parent.AddChild(node);
            }

            //fixup
            newRealNode.Jtag = this.Jtag;
            newRealNode.I2c = this.I2c;
            newRealNode.Obs = this.Obs;
            newRealNode.Pins = this.Pins;

            //Discard this node (will automatically discard its children)
            Discard(false);
        }

    }
}
