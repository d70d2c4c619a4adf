using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// A topology node that doesn't directly represent hardware elements, but their collections
    /// (package, core, thread, etc) and have no direct target connections... 
    /// </summary>
    /// <remarks>
    /// GNode is an abstract base class for:
    /// - GNodeRunControl;   -- topological group of all cores & threads used for execution/trace control
    /// - GNodeCoreGroup;    -- topological group of only cores & their threads, used to group, e.g., only HW cores
    /// - GNodeDomain;       -- topological group of independent run control mechanisms (so, where should SMM go?)
    /// - GNodeRoot;         -- topological group parent for all the other nodes
    /// - GNodeGroup;        -- topological group of any other GNodes
    /// </remarks>
    [Serializable]
    public abstract class GNode : Node
    {
        #region Fields

        /// <summary>
        /// Keeps track of the nodes that belongs to the group
        /// </summary>
        protected List<LNode> _lnodes;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GNode class.
        /// </summary>
        public GNode()
        {
            // Name starts out empty instead of null, so LoggerID and the name comparisons never
            // see null.
            Name = string.Empty;
            _lnodes = new List<LNode>();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Returns string identifier (type + name) for this GNode for the logger.
        /// </summary>
        public override string LoggerID
        {
            get { return string.Format("{0}: {1}", GetType().Name, Name); }
        }

        [ConfigItemUI]
        public string Name { get; internal set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets an enumeration of the nodes that make up this group.  
        /// </summary>
        public List<LNode> LNodes
        {
            get { return _lnodes; }
        }

        /// <summary>
        /// Throws on null and on a duplicate, so each LNode shows up at most once in a group.
        /// </summary>
        public virtual void AddNode(LNode lnode)
        {
            if (lnode == null)
            {
                throw new ArgumentNullException(string.Format("Don't allow adding null to the group {0}!", Name));
            }
            else if (_lnodes.Contains(lnode) == true)
            {
                throw new TopologyException(string.Format("LNode<{0}> was already added into this group {1}!", lnode.Name, this.Name));
            }

            _lnodes.Add(lnode);
        }

        /// <summary>
        /// Throws when the node is absent, null included, so a removal that does nothing is never
        /// silent.
        /// </summary>
        public virtual void RemoveNode(LNode lnode)
        {
            if (false == _lnodes.Contains(lnode))
            {
                throw new TopologyException("Can't remove " +
                    (lnode != null ? string.Format("LNode<{0}> ", lnode.Name) : "null") +
                    " from group " + this.Name + ", it is not in this group!");
            }

            _lnodes.Remove(lnode);
        }


        /// <summary>
        /// Finds all the cores within this group.
        /// </summary>
        /// <returns>IEnumerable of cores within this group</returns>
        public virtual List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            // Passing true also gathers cores beneath each member LNode, not just members that are
            // cores themselves.
            return this.FindRelatedLNodes<LNodeCore>(enabledType, true);
        }

        /// <summary>
        /// Finds all of the threads within this group.
        /// </summary>
        /// <returns>IEnumerable of threads within this group</returns>
        public virtual List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            return this.FindRelatedLNodes<LNodeThread>(enabledType, true);
        }

        /// <summary>
        /// Search from current node and all descendants for a GNode with the given name.
        /// </summary>
        /// <param name="name">Item to search for</param>
        /// <returns>List of matching GNodes.</returns>
        public List<GNode> FindDescendants(string name)
        {
            // For a null or empty name the result is an empty list, not every node.
            List<GNode> nodes = new List<GNode>();

            if (!string.IsNullOrEmpty(name))
            {
                foreach (GNode node in this.FindDescendants<GNode>(EEnabledType.ALL_NODES))      // Search all descendant
                {
                    // The match ignores case, and the group itself is left out even when its own
                    // name matches.
                    if (node != this && name.Equals(node.Name, StringComparison.OrdinalIgnoreCase))    // Skip "this"
                    {
                        nodes.Add(node);
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Collects every descendant of type TNode except this node itself.
        /// </summary>
        public List<TNode> FindDescendantsExcludingCurrent<TNode>(EEnabledType enabledType) where TNode : Node
        {
            var nodeList = new List<TNode>();
            var allNodes = FindAllDescendants(enabledType);

            if (allNodes.Count > 0)
            {
                foreach (var node in allNodes)
                {
                    if (node != this && node is TNode)
                    {
                        nodeList.Add(node as TNode);
                    }
                }
            }

            return nodeList;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Child groups come first, then this group's own LNodes, so results are in child order
        /// before members. Duplicates are not removed when an LNode belongs to more than one group.
        /// </summary>
        public List<TNode> FindRelatedLNodes<TNode>(EEnabledType enabledType, bool includeDescendantsOfLNodes) where TNode : Node
        {
            List<TNode> foundNodes = new List<TNode>();

            if (this.Children != null)
            {
                //
                // Search all children
                //
                foreach (Node child in this.Children)
                {
                    // A direct cast, so a child that is not a GNode throws InvalidCastException.
                    GNode childGNode = (GNode)child;

                    List<TNode> childNodes = childGNode.FindRelatedLNodes<TNode>(enabledType, includeDescendantsOfLNodes);

                    if (childNodes.Count > 0)
                    {
                        foundNodes.AddRange(childNodes);
                    }
                }
            }

            //
            // Search all LNodes directly beneath this group node 
            //
            foreach (LNode lnode in _lnodes)
            {
                if (lnode != null)
                {
                    // When true, each member LNode's subtree is searched; when false, only the
                    // members themselves are matched by type.
                    if (includeDescendantsOfLNodes)
                    {
                        List<TNode> foundNodesLNode = lnode.FindDescendants<TNode>(enabledType);

                        if (foundNodesLNode.Count > 0)
                        {
                            foundNodes.AddRange(foundNodesLNode);
                        }
                    }
                    else
                    {
                        //
                        // Add the node for the lnode if it is the type we're looking for
                        //
                        if (lnode is TNode)
                        {
                            foundNodes.Add(lnode as TNode);
                        }
                    }
                }
            }

            return foundNodes;
        }

        internal void AddChild(GNode childNode)
        {
            base.AddChild(childNode);
        }

        internal void InsertChild(int index, GNode childNode)
        {
            base.InsertChild(index, childNode);
        }

        /// <summary>
        /// The LNode references across the whole subtree are cleared before the base discard, so
        /// discarded groups no longer hold them.
        /// </summary>
        internal void Discard(bool discardJustChildren)
        {
            _RemoveCrossTreeReferences();
            base.Discard(discardJustChildren);
        }

        /// <summary>
        /// Returns debug text that is unique for this node type and instance, showing the most important info.
        /// </summary>
        /// <returns>StringBuilder object with certain allocated memory for appending debug text efficiently.</returns>
        protected override StringBuilder _UniqueDebugText()
        {
            StringBuilder txt = base._UniqueDebugText();

            if (!string.IsNullOrEmpty(Name))
            {
                txt.AppendFormat(" ('{0}')", Name);
            }

            if (_lnodes.Count > 0)
            {
                string indent = "  ";
                // The indent grows by two spaces for each GNode ancestor, so members line up under
                // their group in the nested debug output. A group two levels down gets six spaces.
                for (GNode gnode = this.Parent as GNode; gnode != null; gnode = gnode.Parent as GNode)
                {
                    indent += "  ";
                }
                foreach (LNode lnode in _lnodes)
                {
                    txt.AppendLine();
                    lnode._GetDebugText(txt, indent);
                }
            }

            return txt;
        }

        /// <summary>
        /// Recurses depth-first, emptying every descendant group's LNode list before this one's.
        /// </summary>
        private void _RemoveCrossTreeReferences()
        {
            if (Children != null)
            {
                foreach (GNode childNode in Children)
                {
                    childNode._RemoveCrossTreeReferences();
                }
            }

            _lnodes.Clear();
        }

        /// <summary>
        /// The replacement must be of the exact same runtime type.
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

            GNode newGNode = newNode as GNode;

            Node myParent = this.Parent;

            // Move my children to be the new node's children
            //
            foreach (Node myChild in this.Children)
            {
                this.RemoveChild(myChild);
                newGNode.AddChild(myChild);
            }

            // A snapshot of the siblings is taken so the new node can be put back at the same
            // index; all siblings are removed and then added again in order.
            List<Node> parentSiblings = new List<Node>(myParent.Children);

            foreach (Node myParentChild in parentSiblings)
            {
                myParent.RemoveChild(myParentChild);
            }

            // Insert the new node where my node was located in my parent's list of children
            //
            int myIndex = parentSiblings.IndexOf(this);

            parentSiblings[myIndex] = newNode;

            foreach (Node myParentChild in parentSiblings)
            {
                myParent.AddChild(myParentChild);
            }

            // Copy any info out of my node onto the new node
            //

            // GNode info...
            //
            newGNode.Name = this.Name;
            // Iterates over a copy, because RemoveNode changes LNodes.
            foreach (LNode lnode in new List<LNode>(this.LNodes))
            {
                this.RemoveNode(lnode);
                newGNode.AddNode(lnode);
            }
            // Discard myself
            //
            Discard(false);
        }

        #endregion Private Methods
    }
}
