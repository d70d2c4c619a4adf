using System;
using System.Collections.Generic;
using System.Xml;

using Intel.DAL.Common.BinaryUtilities;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Interface for the TargetTopology service
    /// </summary>
    public interface IServiceTargetTopology
    {


        /// <summary>
        /// Delegate to call when the device tree has changed.
        /// </summary>
        OnDeviceTreeUpdate DeviceTreeUpdateCallbacks
        {
            // Holds a multicast delegate, so a setter that assigns instead of combining replaces
            // every handler already subscribed.
            get;
            set;
        }
        /// <summary>
        /// Name of the default target devices file.
        /// </summary>
        string DefaultTargetDevicesFilename { get; }

		/// <summary>
		/// Gets a set of devices associated with the given node.
		/// </summary>
		/// <param name="node">Owner of the settings.</param>
		/// <returns>Collection ot the ConfigItems</returns>
        IConfigItem[] GetDeviceProperties(Node node);

        /// <summary>
        /// Set custom device property
        /// </summary>
        void SetDeviceProperty(Node node, IConfigItem configItem, string strSetting);

        /// <summary>
        /// Get the settings according to the nodes interfaces
        /// </summary>
        IConfigItem[] GetInterfaceSettings(PNode pNode);

        /// <summary>
        /// Disambiguate the interface type in devicedefs. 
        /// </summary>
        void UpdateWithDeviceDefs(PNode pNode);

        /// <summary>
        /// Set custom interface setting
        /// </summary>
        void SetInterfaceSetting(PNode pNode, IConfigItem configItem, string strSetting);


        /// <summary>
        /// Get the name of the loaded target configuration.
        /// </summary>
        string GetTargetConfigurationName();

		/// <summary>
		/// Set all of the TAPs at once.
		/// </summary>
		/// <param name="strXml">Decimal String of Device to add.</param>
        void SetTargetDevices(string strXml);

        /// <summary>
        /// Set all of the TAPs at once.
        /// </summary>
        /// <param name="xmlDocument">Decimal String of Device to add.</param>
        void SetTargetDevices(XmlDocument xmlDocument);

        /// <summary>
        /// Load and XML file with all of the TAPs
        /// </summary>
        /// <param name="strFile">The name of the file to load.</param>
        void LoadTargetDevices(string strFile);

        /// <summary>
        /// Save an XML file with all of the TAPs
        /// </summary>
        /// <param name="strFile">The name of the file to save.</param>
		void SaveTargetDevices(string strFile);


        /// <summary>
        //Returns the number of pod-based debug ports. This can be used to compare the number of pods recognized by the pod detection
        //to the actual hardware configuration.
        /// </summary>
        int GetNumOfPods();

        /// <summary>
        /// Creates the PJtag tree from the output of an IR/DR scan
        /// </summary>
        /// <param name="pnodeJtag">The Jtag scan over which to enumerate the device</param>
        /// <param name="tapList">Tap configuration used as data area for the IR/DR scan</param>
        void DefineJtagChainContents(PNodeJtag pnodeJtag, List<ManualTap> tapList);

        /// <summary>
        /// Retrieve the Logical tree of (untyped) nodes boradly categorized logical topology information
        /// </summary>
        LNodeRoot LogicalRoot { get; }

        /// <summary>
        /// Retrieve the PHysical tree of nodes describing the
        /// hardware topology
        /// </summary>
        PNodeRoot PhysicalRoot { get; }
        
        /// <summary>
        /// Retrieve the group tree of nodes describing the
        /// breakdown of device accessor groups.
        /// </summary>
        GNodeRoot GroupRoot { get; }

        /// <summary>
        /// After the manual config is done, this
        /// is used to commit to physical change 
        /// to the system.
        /// </summary>
        void Autoconfig();

        /// <summary>
        /// Returns the hardware IDs of the available debug 
        /// ports.  These IDs are used to identify the 
        /// debug ports when manually configuring a domain.
        /// </summary>
        /// <returns>List of hardware IDs for the
        /// detected debug ports.</returns>
        uint[] GetAvailableDebugPorts();

        /// <summary>
        /// Return the type of debug port given
        /// its ID.
        /// </summary>
        /// <param name="debugPortId">Hardware ID of
        /// the debug port</param>
        /// <returns>"JTAG" or "ACC"</returns>
        string GetDebugPortType(uint debugPortId);

		/// <summary>
        /// Start the manual config. This creates a
        /// domain where the client can configure a domain without
        /// affecting the system as a whole. When all of the
        /// the domains are configured, an autoconfig is called
        /// to start a bsr and device discover.
		/// </summary>
		/// <returns>True if the device tree changed, false if it didn't</returns>
		bool BeginManualConfig();

		/// <summary>
		/// Causes the client to give up any manual topology definition that it has in progress.
		/// </summary>
		void EndManualConfig();

		/// <summary>
		/// Returns the names of the domains in the target.
		/// </summary>
		string[] GetDomains();
		/// <summary>
		/// Returns a reference of the supplied domain name.
		/// </summary>
		/// <param name="domain">Name of the domain being queried.</param>
		/// <returns>A handle to the requested domain if it exists, otherwise <c>null</c>.</returns>
		PNodeDomain GetDomainPNode(string domain);
		/// <summary>
		/// Returns the logical-tree node for the named domain, the counterpart of GetDomainPNode
		/// for the logical tree.
		/// </summary>
		LNodeDomain GetDomainLNode(string domain);
		/// <summary>
		/// Returns the group-tree node for the named domain, the counterpart of GetDomainPNode for
		/// the group tree.
		/// </summary>
		GNodeDomain GetDomainGNode(string domain);
		/// <summary>
		/// Adds a new domain to the target.
		/// </summary>
		/// <param name="strName">Name of the new domain to add.</param>
		void AddDomain(string strName);
		/// <summary>
		/// Removes the supplied domain from the target.
		/// </summary>
		/// <param name="strName">Name of the domain to remove.</param>
		void RemoveDomain(string strName);

		/// <summary>
		/// Renames the supplied domain.
		/// </summary>
		/// <param name="strOldName">Current name of the domain to rename.</param>
		/// <param name="strNewName">New domain name.</param>
		void RenameDomain(string strOldName, string strNewName);

		/// <summary>
		/// Adds a new debug port of the supplied hardware MID.
		/// </summary>
		/// <param name="pNodeDomain">The domain to add the debug port to.</param>
		/// <param name="o4HardwareId">The hardware mount ID that identifies the debug port hardware</param>
		void AddDebugPort(PNodeDomain pNodeDomain, uint o4HardwareId);

		/// <summary>
		/// Removes the supplied debug port from the domain.
		/// </summary>
		/// <param name="targetDebugPort">The debug port to remove.</param>
		void RemoveDebugPort(PNodeDebugPort targetDebugPort);


		/// <summary>
		/// Retrieves a list of types that can be added to node.
		/// </summary>
		/// <param name="parentNode">Node type to query</param>
		Type[] GetValidChildTypes(Node parentNode);

		/// <summary>
		/// Adds a new child node to the given node.
		/// </summary>
		/// <param name="node">Parent node</param>
		/// <param name="type">Child node type</param>
		void AddChild(Node node, Type type);

		/// <summary>
		/// Removes the given node from the target tree.
		/// </summary>
		/// <param name="node">Node to remove.</param>
		void RemoveChild(Node node);

		/// <summary>
		/// Retrieves the properties of the given node.
		/// </summary>
		/// <param name="targetNode">Target to node to be retrieved from.</param>
		/// <returns>Collection of the requested ConfigItems.</returns>
		IConfigItem[] GetNodeProperties(Node targetNode);
		/// <summary>
		/// Retrieves the named property from the given node, if it exists.
		/// </summary>
		/// <param name="targetNode">Node to be retrieved from.</param>
		/// <param name="propertyName">Name if the property to retrieve.</param>
		/// <returns>The requested ConfigItem if it exits, otherwise <c>null</c>.</returns>
		IConfigItem GetNodeProperty(Node targetNode, string propertyName);
		/// <summary>
		/// Query if the given node posesses a property with the given name.
		/// </summary>
		/// <param name="targetNode">Node to query</param>
		/// <param name="propertyName">Name of the property to check.</param>
		/// <returns><c>True</c> if the node has the prpoerty, otherwise it returns <c>false</c>.</returns>
		bool NodeHasProperty(Node targetNode, string propertyName);
		/// <summary>
		/// Sets a new value for the named property, optionall coercing the type of value
		/// to be the property type.
		/// </summary>
		/// <param name="targetNode">Node on which to set the property.</param>
		/// <param name="configItem">ConfigItem property to set the value on.</param>
		/// <param name="strValue">New value for the configItem's property.</param>
		void SetNodeProperty(Node targetNode, IConfigItem configItem, string strValue);

        /// <param name="oldNode">An old Node</param>
		Node MatchNode(Node oldNode);

        /// <summary>
        /// Run the device discovery process to create a physical tree given
        /// the supplied logical tree node.
        /// </summary>
        /// <param name="pnodeDebugPort">Debug port on which to build out the physical topology</param>
        void AutoGenerateDebugPortInterfaces(PNodeDebugPort pnodeDebugPort);

        /// <summary>
        /// Add any I2C slaves that have not yet been detected
        /// </summary>
        void AutoGenerateI2cDevices(PNodeI2c pnodeI2c);

        /// <summary>
        /// Builds the logical tree contents for the given domain, so the domain's physical tree
        /// should be populated before this is called.
        /// </summary>
        void GenerateLogicalDomainContents(LNodeDomain targetDomain);

        /// <summary>
        /// Scans the DR selected by irValue on the given TAP, reading at most maxLength bits, and
        /// reports through eTdiTdoContinuity whether the TDI to TDO path was continuous.
        /// </summary>
        BitData DiscoverJtagDrContents(PNodeTap pNodeTap, uint irValue, uint maxLength, out ETdiTdoContinuity eTdiTdoContinuity);

        /// <summary>
        /// Resets the TAPs on the chain and captures up to uMaxDevices IDCODE values. Entries are
        /// nullable, so a device that returned no IDCODE keeps its position in the list as null.
        /// </summary>
        void CaptureTapReset(PNodeJtag pNodeJtag, uint uMaxDevices, out List<uint?> list_uIdcodes, out ETdiTdoContinuity eTdiTdoContinuity);

        // Pin event notifications
        void RegisterPrdyCallback(ProcessPrdyDelegate callbackDelegate);
        /// <summary>
        /// Registers a handler that receives a text message whenever the device tree changes. This
        /// is separate from the DeviceTreeUpdateCallbacks property, which takes no arguments.
        /// </summary>
        void RegisterDeviceTreeChangeCallback(ProcessDeviceTreeChangeDelegate callbackDelegate);

        /// <summary>
        /// Enables or disables event posting to the service.
        /// </summary>
        /// <param name="targetDebugPort">The debug port whose events should be activated.</param>
        /// <param name="SetActive">Turns on events if <c>true</c>, off if <c>false</c>.</param>
        void SetPinEventsActive(PNodeDebugPort targetDebugPort, bool SetActive);

        /// <summary>
        /// Asks whether pin events are currently being posted to the service.
        /// </summary>
        /// <param name="targetDebugPort">The debug port to query.</param>
        /// <returns><c>true</c> if events are being posted, <c>false</c> if not.</returns>
        bool QueryPinEventsActive(PNodeDebugPort targetDebugPort);


        /// <summary>
        /// Returns the true value for the given pin name.
        /// </summary>
        bool QueryPinAsserted(PNodeDebugPort targetDebugPort, string pinName);

        /// <summary>
        /// Force a pin to a given value
        /// </summary>
        /// <param name="forceValue">the value to force the pin to</param>
        void ForcePinAsserted(PNodeDebugPort targetDebugPort, string pinName, bool forceValue);
       
        /// <summary>
        /// Removes force on a pin, putting back the normal pin behavior
        /// </summary>
        void ForcePinAssertedRemove(PNodeDebugPort targetDebugPort, string pinName);
        
        /// <summary>
        /// Returns true if the pin is currently currently forced.
        /// </summary>
        bool QueryPinIsForced(PNodeDebugPort targetDebugPort, string pinName);

        /// <summary>
        /// Lists the pin names that this debug port accepts in the pin query and force methods.
        /// </summary>
        List<string> GetAvailablePins(PNodeDebugPort targetDebugPort);
        /// <summary>
        /// Returns the raw bits behind the named pin rather than only its asserted state.
        /// </summary>
        BitData QueryPinPayload(PNodeDebugPort targetDebugPort, string pinName);

        // Autoconfig parameters
        /// <summary>
        /// After accessing the target topology, should an autoconfig be performed?
        /// </summary>
        bool AutoconfigOnTreeAccess { get; set; }
        /// <summary>
        /// Only perform an autoconfig if the EDL is present in the system?
        /// </summary>
        bool BoundaryScanValidate { get; set; }

		/// <summary>
		/// How long to wait after a Wait_For_Platform_Power_Good before allowing the next command to work.
		/// </summary>
		int ReconfigOnPowerWaitTime { get; set; }
		/// <summary>
		/// How long to wait after a rPLT_RESET# before allowing the next command to work.
		/// </summary>
		int ReconfigOnResetWaitTime { get; set; }
        /// <summary>
        /// Used to see if a Power Based Autoconfig is currently running.
        /// </summary>
        bool ReconfigInProgress { get; }
        /// <summary>
        /// Blocks application until the in progress power based autoconfig finishes.
        /// </summary>
        /// <returns>true if the reconfig finished. false if the autoconfig was not running or timed out.</returns>
        bool WaitForReconfig(int millisecondsTimeout, out bool timeoutOccured);

        /// <summary>
        /// How long to wait for a power jtag bsr operation to succeed.
        /// </summary>
        int ReconfigTimeout { get; set; }
		/// <summary>
        /// How long to wait for a jtag operation to succeed when running a jscript.
		/// </summary>
		int JobExecutionTimeout { get; set; }

		/// <summary>
		/// Enable the debug port's transport object so that connections and reads can be performed.
		/// </summary>
		/// <param name="nodDebugPort">The debug port to enable.</param>
		void TransportEnable(PNodeDebugPort nodDebugPort);

		/// <summary>
		/// Disable the debug port's transport object prior to unloading.
		/// </summary>
		/// <param name="nodDebugPort">The debug port to disable.</param>
		void TransportDisable(PNodeDebugPort nodDebugPort);
		/// <summary>
		/// Disconnect the port's access object, but retain transport access.
		/// <remarks>Disconnecting a port forces a subsequent transport invalidate.</remarks>
		/// </summary>
		/// <param name="nodDebugPort">The port to disconect.</param>
		void TransportDisconnect(PNodeDebugPort nodDebugPort);

		/// <summary>
		/// The number of ms that a thread has to halt before it times out
		/// </summary>
        int HaltTimeout { get; set; }
		/// <summary>
		/// The number of attempts that the client should try to halt a thread.
		/// </summary>
        int NumHaltRetries { get; set; }
		/// <summary>
		/// The number of attempts that the client should try to automatically find devices on a port.
		/// </summary>
        int NumDeviceDiscoveryAttempts { get; set; }
		/// <summary>
		/// If all of the device discovery fails to find a device, reset the tap and try again.
		/// </summary>
        bool ResetTapOnHaltFailure { get; set; }
		/// <summary>
		/// Disables the automatic error checking between JTAG operations.
		/// </summary>
        bool DisableTargetPowerCheckForJtagScans { get; set; }
		/// <summary>
		/// Do not use the JTAG based ball fakery for pod based break_all_responders
		/// </summary>
        bool DisablePodBasedBreakAllResponder { get; set; }
        /// <summary>
        /// Do not check for prdy after pir instruction even when 'ready to accept bscan' is the current tap state
        /// </summary>
        bool DisableTapStatusPollForPrdyAfterPir { get; set; }

        /// <summary>
        /// Turn on auto authorization.  This causes MFx to immediate authorize itself when the service connects if needed.
        /// </summary>
        bool EnableAutoAuthorization { get; set; }

        /// <summary>
        /// How long to wait after a wakeup from package reset before allowing the next command to work.
        /// </summary>
        int PostPackageWakeupWaitTime
        {
            // The value is a wait time applied before the next command after a package wakeup, in
            // the same manner as the other reconfig wait times.
            get;
            set;
        }


		/// <summary>
		/// When set, queued jobs are killed if a JTAG error leaves an operation hung.
		/// </summary>
		bool KillJobsOnJtagErrorHang { get; set; }

		/// <summary>
		/// Force a reload of the .tdf files.  This is useful when the client wants the
		/// latest topology descriptions for all nodes.
		/// </summary>
		void ReloadTopoDefs();

        /// <summary>
        /// Collects the logical threads reachable through the given debug port, filtered by
        /// enabledType.
        /// </summary>
        List<LNodeThread> FindAllThreadsOnTheSameDebugPort(PNodeDebugPort debugPort, EEnabledType enabledType);

        /// <summary>
        /// Turns on automatic reconfiguration after a power event. The wait before the next command
        /// is set by ReconfigOnPowerWaitTime.
        /// </summary>
        bool AutoReconfigOnPowerEvent { get; set; }
        /// <summary>
        /// Turns on automatic reconfiguration after a reset event. The wait before the next command
        /// is set by ReconfigOnResetWaitTime.
        /// </summary>
        bool AutoReconfigOnResetEvent { get; set; }

        /// <summary>
        /// Reports whether a change on the named pin of this debug port triggers an automatic
        /// reconfiguration.
        /// </summary>
        bool QueryAutoReconfigOnEvent(PNodeDebugPort debugPort, string pinName);
        /// <summary>
        /// Enables or disables automatic reconfiguration for the named pin on one debug port,
        /// giving per-pin control alongside the global power and reset flags.
        /// </summary>
        void SetAutoReconfigOnEvent(PNodeDebugPort debugPort, string pinName, bool value);

        /// <summary>
        /// Queries the named pin through a JTAG chain rather than through a debug port.
        /// </summary>
        bool IsPinAssertedOnJtagChain(PNodeJtag jtagChain, string pinName);
    }

    /// <summary>
    /// Callbak delegate for when the device tree has changed.
    /// </summary>
    public delegate void OnDeviceTreeUpdate();
    /// <summary>
    /// Receives a text message when a PRDY pin event is posted.
    /// </summary>
    public delegate void ProcessPrdyDelegate(string strMessage);
    /// <summary>
    /// Receives a text message describing a change to the device tree.
    /// </summary>
    public delegate void ProcessDeviceTreeChangeDelegate(string strMessage);
}
