using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Diagnostics;

using log4net;
using Intel.DAL.Common.BinaryUtilities;
using Intel.Composite.Interface;
using Intel.DAL.MasterFrame;

namespace Intel.DAL.Services.TargetTopology
{
    [Serializable]
    public abstract class Node : MarshalByRefObject
    {
        // NOTE: Most Node based objects support serialization. However, because the IServiceBroker object is not serializable (it contains
        //   an event broker object as a data member, and event broker objects not serializable), it is not yet possible to serialize a
        //   Node (or any derived) object. 

        /// <summary>
        /// A debug function specifically intended for debug memory watches in Visual Studio
        /// </summary>
        public string __repr__()
        {
            // The text covers the visible subtree starting from this node.
            StringBuilder sb = new StringBuilder();
            _DebugText( sb, String.Empty );
            return sb.ToString();
        }


        private List<Node> _children;
        private bool _bEnabled;
        private bool _bInvisible;
        private bool _bValid;
        private uint _globalId;
        bool _bDummy;
        internal List<string> _subtypes;
        private string _uniqueTdefKey;


        //UI only:  unique identifier per Node instantiation used for web services and UI communication
        //   NOTE:  this does -NOT- serialize as part of the tree. Trees only permit one instance of
        //      a particular node object at a time.
        [ConfigItemUI]
        public uint GlobalId
        {
            get
            {
                return _globalId;
            }
        }


        //UI only: Used for radio control disc instances, and virtual devices
        public uint? InstanceID
        { get; internal set; }

        //UI only:  instances of the device type
        internal uint? DevTypeInstId
        { get; set; }

        //UI only:  global instance of the device type
        internal uint? GlobalDevTypeInstId
        { get; set; }


        /// <summary>
        /// This function is the default implementation of the 'DebugText' functionality to inheritable nodes.
        /// Inheriting nodes should override this function if they want more or less specific information about 
        /// the node in the tree.
        /// </summary>
        /// <returns>String description of self</returns>
        protected virtual StringBuilder _UniqueDebugText()
        {
            StringBuilder sb = new StringBuilder(); 
            string name = GetType().Name; 
            // This removes the first five characters of the runtime type name. For example,
            // PNodeDomain gives "Domain". A type name shorter than five characters throws
            // ArgumentOutOfRangeException.
            sb.Append(name.Substring("PNode".Length));
            return sb;
        }

        private void _DebugText(StringBuilder sb, string indent)
        {
            // A hidden node prints nothing, and neither does any of its subtree. Each level adds
            // two spaces of indent.
            if ( !_bInvisible)
            {
                // Node object uniquely identifies self to the caller. It is the job of the inherited
                //    functions to implement this object to generate proper/complete string.
                sb.Append(indent).Append(_UniqueDebugText());

                // create a string for each child and have them append it
                foreach( Node child in Children)
                {
                    if ( !child._bInvisible) { 
                        sb.Append( Environment.NewLine); 
                        child._DebugText(sb, indent + "  "); 
                    }
                }
            }
        }

        public Node()
        {
            _CommonConstuctorFlow();
        }

        private void _CommonConstuctorFlow()
        {
            _children = new List<Node>();
            _bValid = true;
            _bEnabled = true;
            _bInvisible = false;
            _bDummy = false;
            Tags = new List<string>();

            //UI only:  unique identifier per Node instantiation used for web services and UI communication
            _globalId = _nextGlobalId;
            _nextGlobalId++;
            _uniqueTdefKey = String.Empty;
        }

        //Constructor used to create dummy parent nodes and dummy device nodes.
        public Node(string dummyDeviceType, string dummyStepping) : this (dummyDeviceType, dummyStepping, false, true) { }

        public Node(string dummyDeviceType, string dummyStepping, bool valid, bool dummy)
        {
            _CommonConstuctorFlow();
            Valid = valid;
            Dummy = dummy;
            DeviceType = dummyDeviceType;
            Stepping = dummyStepping;
            // The key is built only after DeviceType, Stepping and subtypes are set. Building it
            // earlier would leave out those parts.
            _UpdateUniqueTdefKey();
        }

        //Constructor used to create dummy parent nodes and dummy device nodes when subtypes are available.
        public Node(string dummyDeviceType, string dummyStepping, List<string> dummySubtypes)
        {
            _CommonConstuctorFlow();
            Valid = false;
            Dummy = true;
            DeviceType = dummyDeviceType;
            Stepping = dummyStepping;
            _subtypes = dummySubtypes;
            _UpdateUniqueTdefKey();
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread without taking the service lock. It
        /// unregisters every cached service instance from the broker.
        /// </summary>
        ~Node()
        {
            // If I have services, make sure that they are marked eligible for garbage 
            //   collection when I go away                     

            IServiceRegistry sb = _serviceBroker;  // no sense doing the property multiple times

            //services being deleted
            if (sb != null)
            {
                foreach (KeyValuePair<Type, object> entry in _services)
                {
                    sb.RemoveServiceInstanceByDiscriminatorInstance(entry.Value);

                }
            }
        }

        // Used to indicate that this is a dummy node and is not part of the actual output for this configuration. A dummy node
        //    is created by the registry as a placeholder for actual functionality.
        public bool Dummy
        {
            get
            {
                return _bDummy;
            }
            internal set
            {
                _bDummy = value;
            }
        }

        public Node Parent
        { get; internal set; }


        // A set of services that this node has a reference to. Each service object is of the requested type or has
        //    validated caller interface support for objects that cannot be casted directly.
        internal Dictionary<Type, Object> _services = new Dictionary<Type, object>();


        // Used to lookup and create services requested on each node.
        internal IServiceRegistry _serviceBroker;


        internal IServiceRegistry ServiceBroker
        {
            set
            {
                // assume the node's service broker is valid, using first one provided.
                if (_serviceBroker == null)
                {
                    _serviceBroker = value;
                }
                // This goes through the property rather than the field, so the first-wins rule
                // also applies at every lower level.
                foreach ( Node n in _children)
                {
                    n.ServiceBroker = value;
                }
            }
        }

        //Legacy DID present for all device nodes. Certain platform device nodes domain assignment depends on it. 
        public uint? LegacyDID
        {
            get;
            set;
        }


        [ConfigItemUI]
        public string Stepping
        { get; internal set; }


        [ConfigItemUI]
        public string DeviceType
        { get; internal set; }

        [ConfigItemUI]
        public List<string> Tags
        { get; internal set; }


        public virtual string LoggerID
        {
            get
            {
                return this.GetType().Name;
            }
        }


        public bool Valid
        {
            get
            {
                return _bValid;
            }
            internal set
            {
                // Invalidating a node invalidates its whole subtree, depth first.
                if (!value)
                {
                    if (_children.Count != 0)
                    {
                        foreach (Node child in _children)
                        {
                            if (child != null)
                            {
                                child.Valid = false;
                            }
                        }
                    }

                    _bValid = false;
                }
                else
                {
                    // Marking a node valid marks every ancestor valid up to the root. Its children
                    // are left as they are.
                    if (Parent != null)
                    {
                        // if a Child marks itself valid, it also implies that its parent is valid.
                        // Example- a dummy parent node with a real child node.
                        Parent.Valid = true;

                    }

                    _bValid = true;
                }
            }
        }

        [ConfigItemUI]
        public bool Enabled
        {
            get 
            {
                return _bEnabled; 
            }
            set
            {
                // if a parent is disabled, it's implied all children are disabled so we need to traverse the tree.
                if (!value)
                {
                    if (_children.Count != 0)
                    {
                        foreach (Node child in _children)
                        {
                            if (child != null)
                            {
                                child.Enabled = value;
                            }
                        }
                    }

                    _bEnabled = value;
                }
                else
                {
                    //
                    // If a node is being purposely enabled, then its parent must be enabled to allow it to be enabled.
                    //
                    if (Parent != null)
                    {
                        if (Parent.Enabled)
                        {
                            _bEnabled = value;
                        }
                        else
                        {
                            StringBuilder sbExceptionText = new StringBuilder();
                            sbExceptionText.Append("Cannot enable a node which has a disabled Parent.");
                            sbExceptionText.Append(" Please enable the Parent first.");
                            throw new ApplicationException(sbExceptionText.ToString());
                        }
                    }

                    _bEnabled = value;
                }
            }
        }

        [ConfigItemUI]
        public bool Invisible
        {
            get 
            {
                return _bInvisible; 
            }
            set
            {
                // Hiding a node hides its whole subtree.
                if (true == value)
                {
                    foreach (Node child in _children)
                    {
                        if(child != null)
                        {
                            child.Invisible = value;
                        }
                    }

                    _bInvisible = value;
                }
                else
                {
                    //
                    // If a node is being purposely marked visible, then its parent must be visible.
                    //
                    if (Parent != null)
                    {
                        if (!Parent.Invisible)
                        {
                            _bInvisible = value;
                        }
                        else
                        {
                            StringBuilder sbExceptionText = new StringBuilder();
                            sbExceptionText.Append("Cannot make visible a node which has an invisible Parent.");
                            sbExceptionText.Append(" Please make the Parent visible first.");
                            throw new ApplicationException(sbExceptionText.ToString());
                        }
                    }

                    _bInvisible = value;
                }
            }
        }


        // NOTE: Arrays provided externally should be read-only. 
        public Node[] Children
        {
            get
            {
                return _children.ToArray();
            }
        }


        public bool HasChildren
        {
            get
            {
                return (_children != null &&  _children.Count > 0);
            }
        }

        internal void AddChild(Node childNodeToBeAdded)
        {
            if (childNodeToBeAdded == null)
            {
                throw new ArgumentNullException();
            }

            //
            // Allow each child to self-identify if they are to be disabled/invalidated
            //
            if (!_bValid)
            {
                childNodeToBeAdded._bValid = false;
            }

            if (!_bEnabled)
            {
                childNodeToBeAdded._bEnabled = false;
            }

            if (_bInvisible)
            {
                childNodeToBeAdded._bInvisible = true;
            }

            // The duplicate check searches the whole tree from the root, not just this node. This
            // stops a node from appearing twice anywhere in the tree, including an ancestor being
            // added under itself.
            Node root = this._GetRoot();
            if (false == root.HasDescendant(childNodeToBeAdded))
            {
                _children.Add(childNodeToBeAdded);
                childNodeToBeAdded.Parent = this;

                // this object and everything below it should have a consistent service broker assignment - 
                //    we are relying on the factory to build broker instances properly as it goes along.
                childNodeToBeAdded.ServiceBroker = this._serviceBroker;

            }
            else
            {
                StringBuilder sbExceptionText = new StringBuilder();
                sbExceptionText.Append("Node that you are trying to add is already present in the tree");
                throw new ApplicationException(sbExceptionText.ToString());
            }
        }

        internal void InsertChild(int i4Index,Node childNodeToBeInserted)
        {
            if (childNodeToBeInserted == null)
            {
                throw new ArgumentNullException();
            }

            //
            // Allow each child to self-identify if they are to be disabled/invalidated
            //
            if (!_bValid)
            {
                childNodeToBeInserted._bValid = false;
            }

            if (!_bEnabled)
            {
                childNodeToBeInserted._bEnabled = false;
            }

            if (_bInvisible)
            {
                childNodeToBeInserted._bInvisible = true;
            }

            Node root = this._GetRoot();
            if (root.HasDescendant(childNodeToBeInserted) == false)
            {
                // The index follows List.Insert rules: a value less than 0 or greater than Count
                // throws ArgumentOutOfRangeException.
                _children.Insert(i4Index, childNodeToBeInserted);
                childNodeToBeInserted.Parent = this;

                // this object and everything below it should have a consistent service broker assignment - 
                //    we are relying on the factory to build broker instances properly as it goes along.
                childNodeToBeInserted.ServiceBroker = this._serviceBroker;

            }
            else
            {
                StringBuilder sbExceptionText = new StringBuilder("Node that you are trying to insert is already present in the tree");
                throw new ApplicationException(sbExceptionText.ToString());
            }
        }

        /// <summary>
        /// The search is depth first and stops at the first match. A null argument returns false.
        /// </summary>
        public bool HasDescendant(Node nodeToBeSearched)
        {
            bool bRetVal = false;

            if (nodeToBeSearched != null)
            {
                // A node counts as its own descendant, so passing this returns true.
                if (nodeToBeSearched == this)
                {
                    // provided node is a child of self.
                    bRetVal = true;
                }
                else
                {
                    if (HasChildren)
                    {
                        foreach (Node childNode in Children)
                        {
                            if (bRetVal)
                            {
                                // on one of the prior iterations we have found that the node exists as a child (at some level).
                                break;
                            }

                            bRetVal = childNode.HasDescendant(nodeToBeSearched);
                         }
                    }
                }
            }

            return bRetVal;
        }

        public bool HasTag(string Tag)
        {
            bool bRetVal = false;
            // Tags are matched case-insensitively by ordinal comparison. A null or empty tag never
            // matches.
            if (!String.IsNullOrEmpty(Tag) && Tags != null)
            {
                foreach(string tag in Tags )
                {
                    if( String.Compare(tag, Tag, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bRetVal = true;
                        break;
                    }
                }
            }
            return bRetVal;
        }

        public bool HasAnyTag(List<string> lTag)
        {
            // The result is true if any of this node's tags equals any listed tag, ignoring case.
            // A null or empty list gives false.
            bool bRetVal = false;
            if (lTag != null && Tags != null)
            {
                foreach (string myTag in Tags)
                {
                    foreach (string tag in lTag)
                    {
                        if (String.Compare(myTag, tag, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            bRetVal = true;
                            break;
                        }
                    }
                }
            }
            return bRetVal;
        }

        public bool HasAllTags(List<string> lTag)
        {
            // An empty list returns false, not true. The result is true only if every listed tag
            // is found case-insensitively.
            bool bRetVal = false;
            if (lTag != null && Tags != null)
            {
                foreach (string sTag in lTag)
                {
                    bRetVal = false;
                    foreach (string myTag in Tags)
                    {
                        if (String.Compare(myTag, sTag, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            bRetVal = true;
                            break;
                        }
                    }
                    if (!bRetVal)
                    {
                        break;
                    }
                }
            }
            return bRetVal;
        }

        // A node with a particular type has changed its usage of that type (yes, a strange kind of recursion)
        internal void Discard(bool discardJustChildren)
        {
            // NOTE: If only children are to be discarded, stop self now

            // By discarding a node, assumption is that all services are gone.
            //   NOTE: Split-stepping leaves services tied to the deleted nodes unchanged. This can probably be
            //   addressed at a service level. If/when split-stepping works on services, please move this call to the 
            //   appropriate worker function.
            if (!discardJustChildren)
            {
                _bValid = false;
                _services.Clear();
            }


            if (_children.Count != 0)
            {
                foreach (Node child in _children)
                {
                    child.Discard(false);
                }
                // The children's Parent links are not cleared when the list is emptied.
                _children.Clear();
            }
        }


        public TNode FindAncestor<TNode>() where TNode : Node
        {
            return FindAncestorByType(typeof(TNode)) as TNode;
        }

        public Node FindAncestorByType(Type tNode)
        {
            // The search begins at this node, so a node of the requested type returns itself. Null
            // means no ancestor matches.
            if (tNode.IsInstanceOfType(this))
            {
                return this;
            }
            else
            {
                if (Parent != null)
                {
                    return Parent.FindAncestorByType(tNode);
                }
                else
                {
                    return null;
                }
            }
        }

        // Note: this is not as efficient as other implemenations due to the double-recursion.! 
        public List<TNode> FindDescendants<TNode>(EEnabledType enabledType) where TNode : Node
        {
            return FindDescendants<TNode>(enabledType, false);

        }

        //
        // Find all matching descendant nodes using a specified type to match acceptable nodes.
        //
        public List<Node> FindDescendantsByType(Type tNode, EEnabledType enabledType)
        {
            return FindDescendantsByType(tNode, enabledType, false);
        }

        //
        // Find all matching descendant nodes using a specified type to match acceptable nodes.
        //
        private List<Node> FindDescendantsByType(Type tNode, EEnabledType enabledType, bool directDescendents)
        {
            List<Node> retVal = new List<Node>();

            // An invalid node and its whole subtree are skipped, whatever their enabled state.
            if (_bValid)
            {
                if ((enabledType == EEnabledType.ENABLED_NODES) && (_bEnabled == true))
                {
                    if (tNode.IsInstanceOfType(this))
                    {
                       retVal.Add(this);
                    }
                }
                else if ((enabledType == EEnabledType.DISABLED_NODES) && (_bEnabled == false))
                {
                    if (tNode.IsInstanceOfType(this))
                    {
                        retVal.Add(this);
                    }
                }
                else if (enabledType == EEnabledType.ALL_NODES)
                {
                    if (tNode.IsInstanceOfType(this))
                    {
                        retVal.Add(this);
                    }
                }

                if (_children != null)
                {
                    foreach (Node child in _children)
                    {
                        if (child != null)
                        {
                            // A few more checks are required to see if we should stop the functionality here...
                            if (directDescendents)
                            {
                                if (tNode.IsInstanceOfType(child))
                                {
                                    retVal.Add(child);
                                }
                            }
                            else
                            {
                                retVal.AddRange(child.FindDescendantsByType(tNode, enabledType, false));
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        // Returns a list of all matching descendant nodes, recursively traversing into branches of matching nodes.
        private List<TNode> FindDescendants<TNode>(EEnabledType enabledType, bool directDescendents) where TNode : Node
        {
            List<TNode> retVal = new List<TNode>();

            if (_bValid)
            {
                if ((enabledType == EEnabledType.ENABLED_NODES) && (_bEnabled == true))
                {
                    if (typeof(TNode).IsInstanceOfType(this))
                    {
                        retVal.Add(this as TNode);
                    }
                }
                else if ((enabledType == EEnabledType.DISABLED_NODES) && (_bEnabled == false))
                {
                    if (typeof(TNode).IsInstanceOfType(this))
                    {
                        retVal.Add(this as TNode);
                    }
                }
                else if (enabledType == EEnabledType.ALL_NODES)
                {
                    if (typeof(TNode).IsInstanceOfType(this))
                    {
                        retVal.Add(this as TNode);
                    }
                }

                if (_children != null)
                {
                    foreach (Node child in _children)
                    {
                        if (child != null)
                        {
                            // A few more checks are required to see if we should stop the functionality here...
                            if (directDescendents)
                            {
                                if (typeof(TNode).IsInstanceOfType(child))
                                {
                                    retVal.Add(child as TNode);
                                }
                            }
                            else
                            {
                                retVal.AddRange(child.FindDescendants<TNode>(enabledType, false));
                            }
                        }
                    }
                }
            }
            return retVal;
        }


        // Returns a list of all matching descendant nodes, recursively traversing into branches of matching nodes.
        public List<Node> FindAllDescendants(EEnabledType enabledType)
        {
            // Passing true makes this recurse through the public overload into every valid
            // subtree. Invalid branches are left out.
            return FindAllDescendants(enabledType,true);
        }

        // Returns a list of all descendant nodes matching a specified type, but not recursing into those nodes once
        //  a parent successfully matches.
        public List<TNode> FindDirectDescendants<TNode>(EEnabledType enabledType) where TNode : Node
        {
            return FindDescendants<TNode>(enabledType, true);
        }

        // Returns a list of all matching descendant nodes, recursively traversing into branches of matching nodes.
        private List<Node> FindAllDescendants(EEnabledType enabledType, bool allDescendents)
        {
            List<Node> retVal = new List<Node>();

            //
            // Check to see if this Node can be added to the list of matching Nodes
            //
            if (_bValid)
            {
                if ((enabledType == EEnabledType.ENABLED_NODES) && (_bEnabled == true))
                {
                    retVal.Add(this);
                }
                else if ((enabledType == EEnabledType.DISABLED_NODES) && (_bEnabled == false))
                {
                    retVal.Add(this);
                }
                else if (enabledType == EEnabledType.ALL_NODES)
                {
                    retVal.Add(this);
                }

                if (_children != null)
                {
                    foreach (Node child in _children)
                    {
                        if (child != null)
                        {
                            // A few more checks are required to see if we should stop the functionality here...
                            if (allDescendents)
                            {
                                retVal.AddRange(child.FindAllDescendants(enabledType));
                            }
                            else
                            {
                                retVal.Add(child);
                            }
                        }
                    }
                }
            }
            return retVal;

        }

        //
        // Return a service generically.  Most services are created via service brokers, but adventiotous
        // services might be created within Nodes.  New Nodes today are responsible for behaving appropriate 
        // for the function requested, and are not required to use the service broker if it is non-intunitive
        // to it's own contribution to the whole service.
        //
        public TService GetService<TService>() where TService : class
        {
            // Serializing creation of services
            lock(s_protectServiceInstantiation)
            {
                var retval = GetServiceByType(typeof(TService)) as TService;
                // A null result from GetServiceByType, or a cached service that does not cast to
                // TService, is reported as a ServiceRegistryException.
                if( retval==null)
                    throw new Composite.Interface.ServiceRegistryException("Unable to obtain the requested service.", typeof(TService), null);
                return retval;
            }
        }

        // Return a service generically providing the service type.
        public object GetServiceByType(Type serviceType)
        {
            // Serializing creation of services
            lock (s_protectServiceInstantiation)
            {
                object service = null;
                // Dummy nodes are allowed to get services even when invalid. Nodes that are
                // invalid but not dummies throw here.
                if (!_bValid && !_bDummy)
                {
                    throw new System.Exception("Attempting to acquire a service with an invalid node.");
                }

                object childService = null;
                List<Exception> serviceBrokerErrorList = new List< Exception>( 8 );

                // Here's the plan:  
                // 1) check to see if the requested service type has already been marked as being 
                //   "loaded" for this node. If so, return that instance. Else:
                // 2) check to see if the factory has been told about what type of object is to be 
                //   loaded (that is, the node specifies a service the be loaded). If so, return that 
                //   instance. Else:
                // 3) check to see if the factory has a default implementation of the node (that is, 
                //   if at the factory level they bind a naked Node type as the service ptr. This effectively
                //   is legacy functionality - in the past all services had to go through the factory and we 
                //   just made it a naked Node. With the advent of polymorphic services, support that as well.
                // 4) If a service could not be found, return the exception incurred during the attempt.
                if (!_services.TryGetValue(serviceType, out childService))
                {
                    if (_serviceBroker != null)
                    {
                        // The node has asked for a service. The full service contract requires the service
                        //   be tagged as being possibly associated with this particular node. Historically 
                        //   this was produced when the the broker was disassociated with the service and passed
                        //   in a "this" pointer to the node. While we don't require that to happen, we still require
                        //    the node to pass 'this' node in the discriminator context. Don't ask why.

                        // lets obtain the instance from the factory - the goal is to have just one single ptr to 
                        //  an implementation class. I.e., there should be just one udp. The factory has also 
                        //  told us about the kind of node we are creating - specifically, it may provide a 
                        //  different service for that node type.

                        Type nodeType = this.GetType();

                        // Check for a specfic Node Type service provider.
                        Exception serviceFailureException = null;
                            
                        // a positive result could very well be zero IF the implementation
                        //  has requested a "null" handler, which means something 'cool' will happen,
                        //  which is some action that removes functionality from the device or module.
                        //  In this case "service" will be zero, but "serviceBrokerErrorList" length == 0.

                        while( !( _serviceBroker.TryGetServiceByDiscriminatorInstance(
                                serviceType, nodeType, this, out service, out serviceFailureException, new object[] { "node", this })))
                        {
                            if( serviceFailureException!=null)
                                serviceBrokerErrorList.Add( serviceFailureException);
                            
                            // Stopping at Node keeps the walk from reaching MarshalByRefObject or
                            // object.
                            if (nodeType == typeof(Node))
                            {
                                break;
                            }

                            // walk backwards towards the Node level to provide service discrimination via node type as a first
                            //   attempt. Note that there's no reason discrimination can't always go to this point. Perhaps
                            //   if I wasn't lazy I'd push the discrimination to the lowest level, and make every
                            //   service implementation provide discriminator values. But I'm lazy.
                            nodeType = nodeType.BaseType;
                        }

                        // Check for a generic "Node" service provider if this doesn't exist.
                        if (service == null)
                        {
                            nodeType = this.GetType();
                            while (!(_serviceBroker.TryGetServiceByDiscriminator(serviceType, nodeType, out service, out serviceFailureException, new object[] { "node", this })))
                            {
                                if( serviceFailureException!=null)
                                    serviceBrokerErrorList.Add( serviceFailureException);

                                if (nodeType == typeof(Node))
                                {
                                    break;
                                }

                                // walk backwards towards the Node level to provide service discrimination via node type as a first
                                //   attempt. Note that there's no reason discrimination can't always go to this point. Perhaps
                                //   if I wasn't lazy I'd push the discrimination to the lowest level, and make every
                                //   service implementation provide discriminator values. But I'm lazy.
                                nodeType = nodeType.BaseType;
                            }
                        }

                        // Check for a generic service provider.
                        if (service == null)
                        {
                            if (_serviceBroker.TryGetService(serviceType, out service, out serviceFailureException, new object[] { "node", this }))
                            {
                                ;
                            }
                            else
                            {
                                if( serviceFailureException!=null)
                                    serviceBrokerErrorList.Add( serviceFailureException);
                            }
                        }
                    }

                    // Only store the service if it is non-zero.
                    if (service != null)
                    {
                        _services.Add(serviceType, service);
                    }
                }
                else
                {
                    // if we have already done a look-up, there
                    //   is a successfully producted service.
                    service = childService;
                }

                // If there was an exception issued while provisioning the broker service, pass the
                //   exception up the call-stack to inform the callee what the particular condition of failure was.
                if (service == null)
                {

                    Exception firstError = null;
                    foreach( var ser in serviceBrokerErrorList )
                    {
                        if( ser != null && ser.InnerException != null )
                        {
                            firstError = ser.InnerException;
                            break;
                        }   
                    }
                    // A broker error without an inner exception is passed up as it is.
                    if( firstError == null && serviceBrokerErrorList.Count > 0 )
                        firstError = serviceBrokerErrorList[0];
                    throw new Composite.Interface.ServiceRegistryException("Unable to obtain the requested service.", serviceType, firstError);
                }
                return service;
            }
        }

        // When commanded, reset the service implementation contained on this node.
        public void ResetService<TService>() where TService : class
        {
            // Serializing creation of services
            lock (s_protectServiceInstantiation)
            {
                if (!_bValid && !_bDummy)
                {
                    throw new System.Exception("Attempting to flush a service with an invalid node.");
                }

                object service;
                // Resetting a type that was never loaded does nothing. A loaded service that does
                // not implement IResettable throws instead.
                if (_services.TryGetValue(typeof(TService), out service))
                {
                    IResettable resettable = service as IResettable;
                    if (resettable != null)
                    {
                        resettable.ResetService();
                    }
                    else
                    {
                        string errMsg = "ResetService method does not exist for service " + service.GetType().FullName;
                        throw new Exception(errMsg);
                    }
                }
            }
        }

        public bool IsServiceLoaded<TService>() where TService : class
        {
            // Serializing creation of services
            lock (s_protectServiceInstantiation)
            {
                if (!_bValid && !_bDummy)
                {
                    throw new System.Exception("Attempting to check for service with an invalid node.");
                }

                return _services.ContainsKey(typeof(TService));
            }
        }

        internal void AddService<TService>(TService service) where TService : class
        {
            // Serializing creation of services
            lock (s_protectServiceInstantiation)
            {
                // Dictionary.Add throws if a service of this type is already cached for the node.
                _services.Add(typeof(TService), service);
            }
        }
        
        protected virtual bool _TryGetNodeSpecificService<TService>(out TService service)
            where TService : class
        {
            service = null;
            return false;
        }


        //
        // Node specific functions
        //

        internal void MoveNode(Node targetParentNode)
        {
            if(targetParentNode != null)
            {
                if(Parent != null)
                {
                    // The node is detached from its old parent's list before AddChild runs.
                    // Otherwise the duplicate check would reject it when both nodes share a root.
                    Parent._children.Remove(this);
                }
                
                // The moved node takes on the new parent's invalid, disabled or invisible state,
                // but its broker changes only if it had none.
                targetParentNode.AddChild(this);
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        internal void RemoveChild(Node childNodeToBeRemoved)
        {
            if(childNodeToBeRemoved != null)
            {
                _children.Remove(childNodeToBeRemoved);
                // The removed child keeps its own flags, broker and services. Only the parent link
                // is cleared.
                childNodeToBeRemoved.Parent = null;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }


        //
        // Internal helper functions
        //

        private Node _GetRoot()
        {
            Node retNode = null; 
            
            if(Parent != null)
            {
                retNode = Parent._GetRoot();
            }
            else
            {
                retNode = this;
            }                        
            return retNode;
        }

        // origNode is replaced with newNode.  At the moment the newNode can have a different parent than the origNode,
        // hence we need to take care in assigning the children of new node correctly into the new parent. This is usually
        // not a problem as in most cases the responsibility of assigning children correctly will lie with the callee.
        internal virtual void ReplaceSelf(Node newNode)
        {
            // Is this verification too stringent? Now a FUSE node can't overwrite a DEVICE node. That doesn't seem like a bad
            //   thing.
            if (this.GetType() != newNode.GetType())
            {
                throw new ApplicationException("Cannot replace a Node with another Node that is not the same type!!");
            }
            // A node without a parent, such as a root, has no place to be replaced in.
            if (this.Parent == null)
            {
                throw new ApplicationException("Cannot replace a Node that has no parent!!");
            }

            Node origNodeParent = Parent;

            // The replacement node's own children are discarded before the original's children
            // move over. Each discarded child is invalidated and its service cache cleared, so the
            // replacement ends up holding only the moved children.
            newNode.Discard(true);

            // assign all the children in origNode to the new node

            foreach (Node child in Children)
            {
                // first remove this child from the parent
                RemoveChild(child);
                // Each child takes on the replacement node's valid, enabled and invisible state
                // and its service broker through AddChild.
                newNode.AddChild(child);
            }

            // assign all the children in origNodeParent to the new node
            List<Node> allChilds = new List<Node>(origNodeParent.Children);

            // Every sibling is detached first, because AddChild rejects any node that is still
            // reachable from the root.
            foreach (Node child in allChilds)
            {
                origNodeParent.RemoveChild(child);
            }

            // Now add all the childs once again - the only change is that the origNode is replaced with the new
            // node.
            int i4Index = allChilds.IndexOf(this);
            // The parent's child list is rebuilt with the replacement at the original's index, so
            // sibling order is kept. For example, children [A, this, C] become [A, newNode, C].
            allChilds[i4Index] = newNode;

            foreach (Node child in allChilds)
            {
                origNodeParent.AddChild(child);
            }

            // Mark the discard flag to true when you discard the node
            Discard(false);
        }

        /// <summary>
        /// List of PFW subtype strings
        /// </summary>
        public IEnumerable<string> DeviceSubtypes
        {
            get { return _subtypes; }
        }

        /// <summary>
        /// Returned the formatted tree construct describing a target topology
        /// </summary>
        /// <param name="sb"></param>
        internal void _GetDebugText(StringBuilder sb, string indent)
        {
            _DebugText(sb, indent);
        }


        /// <summary>
        /// Calls an overloadable function to return a tdef key that is unique to the device. Device identification is limited to
        /// device type, stepping, device items, and subtypes.
        /// </summary>
        /// <returns></returns>
        public string GetUniqueTdefKey()
        {
            // The key is cached once it is not empty. Changing DeviceType, Stepping or subtypes
            // later does not change it unless _UpdateUniqueTdefKey is called again.
            if (string.IsNullOrEmpty(_uniqueTdefKey))
            {
                _UpdateUniqueTdefKey();
            }
            return _uniqueTdefKey;
        }

        /// <summary>
        /// this re-acquires the tdef key based upon current device type, stepping, and, subtype.
        ///     
        ///     To be overloaded later if we think that the device "psuedo-stepping" doesn't entirely distinguish
        ///     tdef uniqueness... in fact maybe we should c oncater it with subtypes. Whether I'm right or wrong,
        ///         the base node object doesn't think this is necessary functionality
        /// </summary>
        internal void _UpdateUniqueTdefKey()
        {
            // The format is DeviceType, then ".Stepping", then ".<sub1,sub2>". For example, type
            // "X", stepping "A0" and subtypes [s1, s2] give "X.A0.<s1,s2>". With no device type
            // the key starts with the dot.
            _uniqueTdefKey = string.Empty;
            if (!String.IsNullOrEmpty(DeviceType))
            {
                _uniqueTdefKey += DeviceType;
            }
            if (!String.IsNullOrEmpty(Stepping))
            {
                _uniqueTdefKey += "." + Stepping;
            }
            if (_subtypes != null && _subtypes.Count > 0)
            {
                var strBuilder = "<";
                for (int i = 0; i < _subtypes.Count; ++ i)
                {
                    if (i > 0)
                    {
                        strBuilder += ",";
                    }
                    strBuilder += _subtypes[i];
                }
                strBuilder += ">";
                _uniqueTdefKey += "." + strBuilder;
            }
        }


        private static object s_protectServiceInstantiation = new object();

        // NOTE: Created bu UI to provide quick access to nodes.
        private static uint _nextGlobalId = 0;
        
    } //public abstract class Node


    [Serializable]
    public abstract class PNode : Node
    {
        /// <summary>
        /// The logger is named after PNode for every derived type. Per-node identity is carried by
        /// LoggerID instead.
        /// </summary>
        protected readonly ILog _logger = LogManager.GetLogger(typeof(PNode));

        internal string _hierarchyPath = string.Empty;

        public PNode() { }
        public PNode(string dummyDeviceType, string dummyDeviceStepping) : this(dummyDeviceType, dummyDeviceStepping, false, true) { }
        public PNode(string dummyDeviceType, string dummyStepping, bool valid, bool dummy)
            : base(dummyDeviceType, dummyStepping, valid, dummy)
        {}

        // Everything below here is related to the actual interpretation of the Node contents and functionality
        public object TargetTopologyDefs
        {
            get; set;
        }

        //override the base members to cast them to PNode. This allows us to access
        //   derived class members without explicit casts, and without declaring them "new" 
        //   which is not really desirable IMO.

        internal void AddChild(PNode childNodeToBeAdded)
        {
            base.AddChild(childNodeToBeAdded);
        }

        public List<LNode> FindAllLogicalReferences(bool onlyNode, LNode logicalStartPoint)
        {
            //the things I do for a simple clean-up in -> P sub system
            //    Declare the return value
            List<LNode> retVal = new List<LNode>();

            //    Declare the working node, which is safe to null-ify later.
            LNode potentialLogicalReference = null;

            if (logicalStartPoint != null)
            {
                //get a list of all of the descendents, which includes our start-point.

                //for N-logical nodes, iterate thorugh and test each property for reference equality.
                foreach (var node in logicalStartPoint.FindAllDescendants(EEnabledType.ALL_NODES))
                {
                    potentialLogicalReference = node as LNode;
                    if (potentialLogicalReference != null)
                    {
                        // Each reference is checked separately, so a logical node that refers to
                        // this subtree through several resources appears once for each match.
                        if (potentialLogicalReference.Jtag != null && _IsJtagReferencePresent(onlyNode, potentialLogicalReference))
                        {
                            retVal.Add(potentialLogicalReference);
                        }

                        if (potentialLogicalReference.I2c != null && _IsI2cReferencePresent(onlyNode, potentialLogicalReference))
                        {
                            retVal.Add(potentialLogicalReference);
                        }

                        if (potentialLogicalReference.Obs != null && _IsObsReferencePresent(onlyNode, potentialLogicalReference))
                        {
                            retVal.Add(potentialLogicalReference);
                        }

                        if (potentialLogicalReference.Pins != null && _IsPinsReferencePresent(onlyNode, potentialLogicalReference))
                        {
                            retVal.Add(potentialLogicalReference);

                        }
                    }
                }
            }
            return retVal;
        }

        private bool _IsJtagReferencePresent(bool onlyNode, LNode logicalNode)
        {
            // NOTE: This is more clumsy/verbose than required. This is here to make the logic
            //     more self-documenting. If this is performance-critical, things could be re-factored.
            PNode tryThisReference = null;
            bool bRetVal = false;

            // for the standard logical node, there are only four references for each of resources:  jtag, i2c, obs, and pins
            tryThisReference = logicalNode.Jtag;
            if ( tryThisReference != null)
            {
                // With onlyNode set, only a reference to this exact instance counts. Otherwise any
                // reference into this node's subtree also counts.
                if (tryThisReference == this)
                {
                    // if the jtag and the node type are the same object, then it's the same node.
                    bRetVal = true;
                }
                else
                {
                    //only check descendants if onlyNode param is false!!
                    if (!onlyNode)
                    {
                        bRetVal = HasDescendant(tryThisReference);
                    }
                }
            }
            return bRetVal;
        }

        private bool _IsI2cReferencePresent(bool onlyNode, LNode logicalNode)
        {
            // NOTE: This is more clumsy/verbose than required. This is here to make the logic
            //     more self-documenting. If this is performance-critical, things could be re-factored.
            PNode tryThisReference = null;
            bool bRetVal = false;

            // for the standard logical node, there are only four references for each of resources:  jtag, i2c, obs, and pins
            tryThisReference = logicalNode.I2c;
            if (tryThisReference != null)
            {
                if (tryThisReference == this)
                {
                    // if the i2c and the node type are the same object, then it's the same node.
                    bRetVal = true;
                }
                else
                {
                    //only check descendants if onlyNode param is false!!
                    if (!onlyNode)
                    {
                        bRetVal = HasDescendant(tryThisReference);
                    }
                }
            }
            return bRetVal;
        }

        private bool _IsObsReferencePresent(bool onlyNode, LNode logicalNode)
        {
            // NOTE: This is more clumsy/verbose than required. This is here to make the logic
            //     more self-documenting. If this is performance-critical, things could be re-factored.
            PNode tryThisReference = null;
            bool bRetVal = false;

            // for the standard logical node, there are only four references for each of resources:  jtag, i2c, obs, and pins
            tryThisReference = logicalNode.Obs;
            if (tryThisReference != null)
            {
                if (tryThisReference == this)
                {
                    // if the obs and the node type are the same object, then it's the same node.
                    bRetVal = true;
                }
                else
                {
                    //only check descendants if onlyNode param is false!!
                    if (!onlyNode)
                    {
                        bRetVal = HasDescendant(tryThisReference);
                    }
                }
            }
            return bRetVal;
        }

        private bool _IsPinsReferencePresent(bool onlyNode, LNode logicalNode)
        {
            // NOTE: This is more clumsy/verbose than required. This is here to make the logic
            //     more self-documenting. If this is performance-critical, things could be re-factored.
            PNode tryThisReference = null;
            bool bRetVal = false;

            // for the standard logical node, there are only four references for each of resources:  jtag, i2c, obs, and pins
            tryThisReference = logicalNode.Pins;
            if (tryThisReference != null)
            {
                if (tryThisReference == this)
                {
                    // if the pins and the node type are the same object, then it's the same node.
                    bRetVal = true;
                }
                else
                {
                    //only check descendants if onlyNode param is false!!
                    if (!onlyNode)
                    {
                        bRetVal = HasDescendant(tryThisReference);
                    }
                }
            }
            return bRetVal;
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = null;
            if (_serviceBroker != null)
            {
                // This looks up a service bound to this instance under the PNode discriminator.
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNode>(this, new object[] { "node", this } );
            }
            return (service != null);
        }
    } // public abstract class PNode

    [Serializable]
    public class PNodeDebugPort : PNode
    {
        /// <summary>
        /// DebugPort Node constructor
        /// </summary>
        public PNodeDebugPort() 
        {
            //Initialize the variables which are not local
            SyncInDebugPort = null;
            SyncOutDebugPort = null;
            IsSyncMaster = false;
        }

    
        protected override StringBuilder _UniqueDebugText() 
        { 
            StringBuilder sb = new StringBuilder();
            sb.Append("Debug Port(");
            if ((HardwareType != "Deprecated") && (HardwareType != "") && (HardwareType != null))
            {
                sb.AppendFormat("{0}-{1}", HardwareType, LinkType);
            }
            else
            {
                sb.Append("xdpa");
            }
            // The serial is written in uppercase hex. For example, 255 gives "serial#0xFF".
            sb.AppendFormat(" serial#0x{0:X}", HardwareID);
            sb.Append(")");
            return sb;
        }

        /// <summary>
        /// Unique hardware platform identifier. 
        /// serial number of the debugger box.
        /// </summary>
        [ConfigItemUI]
        public uint HardwareID
        { get; internal set; }

        /// <summary>
        /// This property returns the link type informaton.
        /// </summary>
        [ConfigItemUI]
        public string LinkType
        { get; internal set; }

        private string _fpgaID;

        /// <summary>
        /// Represents the Fpga ID information.
        /// </summary>
        [ConfigItemUI]
        public string FpgaID
        {
            get
            {
                // For this hardware type, every read publishes a notice through the event broker
                // service. It then replaces the stored value, which stays replaced even after the
                // type changes.
                if (HardwareType == "Intel CCA")
                {
                    this.GetService<IEventBroker>().GetEvent<MessageEvent>().Publish("Note: This command is not supported with DCI. Please enable DCI logging to capture Fpga ID.\n");
                    _fpgaID = "NotAvailable";
                }
                return _fpgaID;
            }
            internal set
            {
                _fpgaID = value;
            }
        }

        /// <summary>
        /// Represents the hardware that is connected.
        /// </summary>
        [ConfigItemUI]
        public string HardwareType
        { get; internal set; }

        /// <summary>
        /// This represents the pluginname which used when connecting to the system.
        /// </summary>
        [ConfigItemUI]
        public string PluginName
        { get; internal set; }

        /// <summary>
        /// This Property represents the revision number of the xdpa.
        /// </summary>
        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? RevisionID
        { get; internal set; }


        private uint _driverVersion;

        /// <summary>
        /// Represents the Driver Version information.
        /// </summary>
        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? DriverVersion
        {
            get
            {
                if (HardwareType == "Intel CCA")
                {
                    this.GetService<IEventBroker>().GetEvent<MessageEvent>().Publish("Note: This command is not supported with DCI. Please enable DCI logging to capture Driver Version.\n");
                }
                return _driverVersion;
            }
            internal set
            {
                // Setting null stores 0, so the getter never returns null.
                _driverVersion = value.GetValueOrDefault();
            }
        }

        /// <summary>
        /// This represents the RdpiServerCapabilities.
        /// </summary>
        [ConfigItemUI(EValuePresentation.Hex)]
        public uint RdpiServerCapabilities
        { get; internal set; }

        private uint _boardIpn;

        /// <summary>
        /// This is the Board IPN.
        /// </summary>
        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? BoardIpn
        {
            get
            {
                if (HardwareType == "Intel CCA")
                {
                    this.GetService<IEventBroker>().GetEvent<MessageEvent>().Publish("Note: This command is not supported with DCI. Please enable DCI logging to capture Board IPN.\n");
                }
                return _boardIpn;
            }
            internal set
            {
                // Setting null stores 0, so the getter never returns null.
                _boardIpn = value.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Instance Id for this node.
        /// </summary>
        public uint RdpiPodId
        { get; internal set; }

        public override string LoggerID
        {
            get
            {
                return String.Format("{0}: {1}", GetType().Name, RdpiPodId);
            }
        }

        /// <summary>
        /// Handle used when connecting via DCI or XDPA.
        /// </summary>
        public uint RdpiServerHandle
        { get; internal set; }

        /// <summary>
        /// Initializing the layers to find the debugger attached.
        /// </summary>
        public CScanHwRdpi ScanHwRdpi
        { get; internal set; }

        /// <summary>
        /// SyncIn TOP Block Debug Port if present.
        /// </summary>
        [ConfigItemUI]
        public PNodeDebugPort SyncInDebugPort
        { get; internal set; }

        /// <summary>
        /// Global Id of the SyncIn Debug Port
        /// </summary>
        [ConfigItemUI]
        public uint? SyncInDebugPortLink
        {
            get
            {
                uint? returnValue = null;
                // The result is null when no sync-in port is linked. Otherwise it is that port's
                // GlobalId.
                if (SyncInDebugPort != null)
                {
                    returnValue = SyncInDebugPort.GlobalId;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// SyncOut Port from Debugger if present
        /// </summary>
        [ConfigItemUI]
        public PNodeDebugPort SyncOutDebugPort
        { get; internal set; }

        /// <summary>
        /// Global Id of the SyncOut Debug Port
        /// </summary>
        [ConfigItemUI]
        public uint? SyncOutDebugPortLink
        {
            get
            {
                uint? returnValue = null;
                // The result is null when no sync-out port is linked.
                if (SyncOutDebugPort != null)
                {
                    returnValue = SyncOutDebugPort.GlobalId;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Master Node used for sync operation.
        /// </summary>
        [ConfigItemUI]
        public bool IsSyncMaster
        { get; internal set; }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = null;
            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeDebugPort>(this, new object[] { "node", this });
            }
            return (service != null);
        }
    }// [Serializable] public class PNodeDebugPort : PNode

    [Serializable]
    public class PNodeDomain : PNode
    {
        public PNodeDomain()
        { }

        protected override StringBuilder _UniqueDebugText()
        { 
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Target ('{0}')", Name);
            return sb; 
        }


        [ConfigItemUI]
        public string Name
        { get; internal set; }

        public override string LoggerID
        {
            get
            {
                return String.Format("{0}: {1}", GetType().Name, Name);
            }
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = null;
            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeDomain>(this, new object[] { "node", this } );
            }
            return (service != null);
        }
    }

    [Serializable]
    public class PNodeI2c : PNode
    {
        public bool HighSpeed = false;

        public PNodeI2c()
        { }

        protected override StringBuilder _UniqueDebugText()
        { 
            StringBuilder sb = new StringBuilder();
            sb.Append("I2C bus");
            return sb;
        }

        /// <summary>
        /// Used when initializing the layers.
        /// </summary>
        public CScanHwRdpi ScanHwRdpi
        { get; internal set; }

        public override string LoggerID
        {
            get
            {
                // The debug port id is included only when the direct parent is a debug port.
                PNodeDebugPort debugPortParent = Parent as PNodeDebugPort;
                if (debugPortParent != null)
                {
                    return String.Format("{0}: DebugPort={1}", GetType().Name, debugPortParent.RdpiPodId);                
                }
                else
                {
                    return GetType().Name;
                }
            }
        }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = null;
            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeI2c>(this, new object[] { "node", this } );
            }
            return (service != null);
        }
    }

    [Serializable]
    public class PNodeI2cDevice : PNode
    {
        public PNodeI2cDevice()
        { }

        public PNodeI2cDevice(BitData address)
        {
            Address = address;
        }

        protected override StringBuilder _UniqueDebugText()
        { 
            StringBuilder sb = new StringBuilder();
            // Address must be set before this runs, because the parameterless constructor leaves
            // it null.
            sb.AppendFormat("I2C device (address={0})", Address.ToString());
            return sb; 
        }

        [ConfigItemUI]
        public BitData Address
        { get; internal set; }

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = null;
            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeI2cDevice>(this, new object[] { "node", this } );
            }
            return (service != null);
        }

    }
} // namespace Intel.DAL.Services.TargetTopology
