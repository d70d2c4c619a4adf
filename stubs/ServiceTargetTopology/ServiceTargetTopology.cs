// Stand-in for the target-topology service implementation (the ServiceTargetTopology assembly that
// ServiceTargetTopologyFactory.LocalInstance loads by name). The real service drives the probe
// hardware - autoconfig, JTAG scans, pins, transports - and reads the target files; it is not
// rebuilt here. This plain stand-in keeps the settings it is given, offers empty trees, and throws
// NotSupportedException from every member that needs the hardware or the target files.
using System;
using System.Collections.Generic;
using System.Xml;
using Intel.Composite.Interface;
using Intel.DAL.Common.BinaryUtilities;

namespace Intel.DAL.Services.TargetTopology.Impl
{
    public class ServiceTargetTopology : IServiceTargetTopology
    {
        private readonly LNodeRoot _logicalRoot = new LNodeRoot();
        private readonly PNodeRoot _physicalRoot = new PNodeRoot();
        private readonly GNodeRoot _groupRoot = new GNodeRoot();

        // The host hands in its service registry and event broker; the stand-in has no use for them.
        public ServiceTargetTopology(IServiceRegistry serviceRegistry, IEventBroker eventBroker)
        {
        }

        private static NotSupportedException _NeedsTarget(string member)
        {
            return new NotSupportedException(member + " needs the real target service (probe hardware and target files); this is a stand-in.");
        }

        public OnDeviceTreeUpdate DeviceTreeUpdateCallbacks { get; set; }
        public string DefaultTargetDevicesFilename { get { throw _NeedsTarget("DefaultTargetDevicesFilename"); } }

        public LNodeRoot LogicalRoot { get { return _logicalRoot; } }
        public PNodeRoot PhysicalRoot { get { return _physicalRoot; } }
        public GNodeRoot GroupRoot { get { return _groupRoot; } }

        public bool AutoconfigOnTreeAccess { get; set; }
        public bool BoundaryScanValidate { get; set; }
        public int ReconfigOnPowerWaitTime { get; set; }
        public int ReconfigOnResetWaitTime { get; set; }
        public bool ReconfigInProgress { get { return false; } }
        public int ReconfigTimeout { get; set; }
        public int JobExecutionTimeout { get; set; }
        public int HaltTimeout { get; set; }
        public int NumHaltRetries { get; set; }
        public int NumDeviceDiscoveryAttempts { get; set; }
        public bool ResetTapOnHaltFailure { get; set; }
        public bool DisableTargetPowerCheckForJtagScans { get; set; }
        public bool DisablePodBasedBreakAllResponder { get; set; }
        public bool DisableTapStatusPollForPrdyAfterPir { get; set; }
        public bool EnableAutoAuthorization { get; set; }
        public int PostPackageWakeupWaitTime { get; set; }
        public bool KillJobsOnJtagErrorHang { get; set; }
        public bool AutoReconfigOnPowerEvent { get; set; }
        public bool AutoReconfigOnResetEvent { get; set; }

        public IConfigItem[] GetDeviceProperties(Node node) { throw _NeedsTarget("GetDeviceProperties"); }
        public void SetDeviceProperty(Node node, IConfigItem configItem, string strSetting) { throw _NeedsTarget("SetDeviceProperty"); }
        public IConfigItem[] GetInterfaceSettings(PNode pNode) { throw _NeedsTarget("GetInterfaceSettings"); }
        public void UpdateWithDeviceDefs(PNode pNode) { throw _NeedsTarget("UpdateWithDeviceDefs"); }
        public void SetInterfaceSetting(PNode pNode, IConfigItem configItem, string strSetting) { throw _NeedsTarget("SetInterfaceSetting"); }
        public string GetTargetConfigurationName() { throw _NeedsTarget("GetTargetConfigurationName"); }
        public void SetTargetDevices(string strXml) { throw _NeedsTarget("SetTargetDevices"); }
        public void SetTargetDevices(XmlDocument xmlDocument) { throw _NeedsTarget("SetTargetDevices"); }
        public void LoadTargetDevices(string strFile) { throw _NeedsTarget("LoadTargetDevices"); }
        public void SaveTargetDevices(string strFile) { throw _NeedsTarget("SaveTargetDevices"); }
        public int GetNumOfPods() { throw _NeedsTarget("GetNumOfPods"); }
        public void DefineJtagChainContents(PNodeJtag pnodeJtag, List<ManualTap> tapList) { throw _NeedsTarget("DefineJtagChainContents"); }
        public void Autoconfig() { throw _NeedsTarget("Autoconfig"); }
        public uint[] GetAvailableDebugPorts() { throw _NeedsTarget("GetAvailableDebugPorts"); }
        public string GetDebugPortType(uint debugPortId) { throw _NeedsTarget("GetDebugPortType"); }
        public bool BeginManualConfig() { throw _NeedsTarget("BeginManualConfig"); }
        public void EndManualConfig() { throw _NeedsTarget("EndManualConfig"); }
        public string[] GetDomains() { throw _NeedsTarget("GetDomains"); }
        public PNodeDomain GetDomainPNode(string domain) { throw _NeedsTarget("GetDomainPNode"); }
        public LNodeDomain GetDomainLNode(string domain) { throw _NeedsTarget("GetDomainLNode"); }
        public GNodeDomain GetDomainGNode(string domain) { throw _NeedsTarget("GetDomainGNode"); }
        public void AddDomain(string strName) { throw _NeedsTarget("AddDomain"); }
        public void RemoveDomain(string strName) { throw _NeedsTarget("RemoveDomain"); }
        public void RenameDomain(string strOldName, string strNewName) { throw _NeedsTarget("RenameDomain"); }
        public void AddDebugPort(PNodeDomain pNodeDomain, uint o4HardwareId) { throw _NeedsTarget("AddDebugPort"); }
        public void RemoveDebugPort(PNodeDebugPort targetDebugPort) { throw _NeedsTarget("RemoveDebugPort"); }
        public Type[] GetValidChildTypes(Node parentNode) { throw _NeedsTarget("GetValidChildTypes"); }
        public void AddChild(Node node, Type type) { throw _NeedsTarget("AddChild"); }
        public void RemoveChild(Node node) { throw _NeedsTarget("RemoveChild"); }
        public IConfigItem[] GetNodeProperties(Node targetNode) { throw _NeedsTarget("GetNodeProperties"); }
        public IConfigItem GetNodeProperty(Node targetNode, string propertyName) { throw _NeedsTarget("GetNodeProperty"); }
        public bool NodeHasProperty(Node targetNode, string propertyName) { throw _NeedsTarget("NodeHasProperty"); }
        public void SetNodeProperty(Node targetNode, IConfigItem configItem, string strValue) { throw _NeedsTarget("SetNodeProperty"); }
        public Node MatchNode(Node oldNode) { throw _NeedsTarget("MatchNode"); }
        public void AutoGenerateDebugPortInterfaces(PNodeDebugPort pnodeDebugPort) { throw _NeedsTarget("AutoGenerateDebugPortInterfaces"); }
        public void AutoGenerateI2cDevices(PNodeI2c pnodeI2c) { throw _NeedsTarget("AutoGenerateI2cDevices"); }
        public void GenerateLogicalDomainContents(LNodeDomain targetDomain) { throw _NeedsTarget("GenerateLogicalDomainContents"); }
        public BitData DiscoverJtagDrContents(PNodeTap pNodeTap, uint irValue, uint maxLength, out ETdiTdoContinuity eTdiTdoContinuity) { throw _NeedsTarget("DiscoverJtagDrContents"); }
        public void CaptureTapReset(PNodeJtag pNodeJtag, uint uMaxDevices, out List<uint?> list_uIdcodes, out ETdiTdoContinuity eTdiTdoContinuity) { throw _NeedsTarget("CaptureTapReset"); }
        public void RegisterPrdyCallback(ProcessPrdyDelegate callbackDelegate) { throw _NeedsTarget("RegisterPrdyCallback"); }
        public void RegisterDeviceTreeChangeCallback(ProcessDeviceTreeChangeDelegate callbackDelegate) { throw _NeedsTarget("RegisterDeviceTreeChangeCallback"); }
        public void SetPinEventsActive(PNodeDebugPort targetDebugPort, bool SetActive) { throw _NeedsTarget("SetPinEventsActive"); }
        public bool QueryPinEventsActive(PNodeDebugPort targetDebugPort) { throw _NeedsTarget("QueryPinEventsActive"); }
        public bool QueryPinAsserted(PNodeDebugPort targetDebugPort, string pinName) { throw _NeedsTarget("QueryPinAsserted"); }
        public void ForcePinAsserted(PNodeDebugPort targetDebugPort, string pinName, bool forceValue) { throw _NeedsTarget("ForcePinAsserted"); }
        public void ForcePinAssertedRemove(PNodeDebugPort targetDebugPort, string pinName) { throw _NeedsTarget("ForcePinAssertedRemove"); }
        public bool QueryPinIsForced(PNodeDebugPort targetDebugPort, string pinName) { throw _NeedsTarget("QueryPinIsForced"); }
        public List<string> GetAvailablePins(PNodeDebugPort targetDebugPort) { throw _NeedsTarget("GetAvailablePins"); }
        public BitData QueryPinPayload(PNodeDebugPort targetDebugPort, string pinName) { throw _NeedsTarget("QueryPinPayload"); }
        public bool WaitForReconfig(int millisecondsTimeout, out bool timeoutOccured) { throw _NeedsTarget("WaitForReconfig"); }
        public void TransportEnable(PNodeDebugPort nodDebugPort) { throw _NeedsTarget("TransportEnable"); }
        public void TransportDisable(PNodeDebugPort nodDebugPort) { throw _NeedsTarget("TransportDisable"); }
        public void TransportDisconnect(PNodeDebugPort nodDebugPort) { throw _NeedsTarget("TransportDisconnect"); }
        public void ReloadTopoDefs() { throw _NeedsTarget("ReloadTopoDefs"); }
        public List<LNodeThread> FindAllThreadsOnTheSameDebugPort(PNodeDebugPort debugPort, EEnabledType enabledType) { throw _NeedsTarget("FindAllThreadsOnTheSameDebugPort"); }
        public bool QueryAutoReconfigOnEvent(PNodeDebugPort debugPort, string pinName) { throw _NeedsTarget("QueryAutoReconfigOnEvent"); }
        public void SetAutoReconfigOnEvent(PNodeDebugPort debugPort, string pinName, bool value) { throw _NeedsTarget("SetAutoReconfigOnEvent"); }
        public bool IsPinAssertedOnJtagChain(PNodeJtag jtagChain, string pinName) { throw _NeedsTarget("IsPinAssertedOnJtagChain"); }
    }
}
