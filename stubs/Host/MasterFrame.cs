// Stand-in for the outside host framework's master frame (Intel.DAL.MasterFrame): one per
// process, answering services from a registry that the host fills.
using System;
using Intel.Composite;

namespace Intel.DAL.MasterFrame
{
    public class MasterFrame
    {
        private static readonly MasterFrame s_masterFrame = new MasterFrame();

        private MasterFrame()
        {
            Services = new ServiceRegistry();
        }

        public static MasterFrame GetMasterFrame()
        {
            return s_masterFrame;
        }

        /// <summary>
        /// The registry that the host fills with the services it offers.
        /// </summary>
        public ServiceRegistry Services { get; private set; }

        public T GetService<T>() where T : class
        {
            object service;
            Exception failure;
            Services.TryGetService(typeof(T), out service, out failure);
            return service as T;
        }
    }
}
