namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Reflection;
    using log4net;
    using MasterFrame = Intel.DAL.MasterFrame.MasterFrame;

    /// <summary>
    /// Provides an interface to retrieve an instance of the ServiceTargetTopology service.
    /// </summary>
    /// <example> 
    /// This sample shows how to call the <see cref="Instance"/> property.
    /// <code>
    /// IServiceTargetTopology isService = ServiceTargetTopologyFactory.Instance;
    /// </code>
    /// </example>
    public static class ServiceTargetTopologyFactory
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceTargetTopologyFactory));
        private static IServiceTargetTopology _instance = null;
        private static IServiceTargetTopology _localInstance = null;

        /// <summary>
        /// Provides an instance of the <see cref="IServiceTargetTopology"/> service to the caller.
        /// </summary>
        /// <value>
        /// <value>An object that implements the <see cref="IServiceTargetTopology"/> interface.</value>
        /// </value>
        public static IServiceTargetTopology Instance
        {
            get
            {
                // The inner check is always true inside the outer one, so the debug message logs
                // on every null fetch. No lock is taken, so concurrent first calls may each query
                // MasterFrame.
                if (_instance == null)
                {
                    if (_instance == null)
                    {
                        _logger.Debug("Calling ServiceTargetTopologyFactory.Instance for the first time.");
                    }
                    // If MasterFrame returns null, the next call queries again.
                    _instance = MasterFrame.GetMasterFrame().GetService<IServiceTargetTopology>();
                }
                return _instance;
            }
        }

        public static IServiceTargetTopology LocalInstance
        {
            get
            {
                if (_localInstance == null)
                {
                    try
                    {
                        // The implementation is resolved by name at runtime, so the assembly and
                        // type names must match exactly.
                        Type sttType = Assembly.Load("ServiceTargetTopology").GetType("Intel.DAL.Services.TargetTopology.Impl.ServiceTargetTopology");
                        // Two null arguments are passed; the constructor chosen must accept two
                        // reference-type parameters.
                        object[] ctorParams = new object[] { null, null };
                        _localInstance = (IServiceTargetTopology)Activator.CreateInstance(sttType, ctorParams);
                    }
                    catch(Exception ex)
                    {
                        string strMsg = "Unable to load ServiceTargetTopology Assembly - possibly assembly not found or version problem: ";
                        _logger.Error(strMsg, ex);
                        // The failure is logged with its full exception, but the caller receives
                        // only the message text.
                        throw new ApplicationException(strMsg + ex.Message);
                    }
                }
                return _localInstance;
            }
        }
    }
}
