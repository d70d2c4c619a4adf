/*
 * Checks that the factory's LocalInstance is the concrete service class loaded from its own
 * assembly and is reused on later reads. It also checks that Instance hands back the object
 * registered with the master frame.
 */
using Intel.DAL.MasterFrame;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 9: the factory hands out the service.
    public class ServiceAccessTests
    {
        [Fact]
        public void LocalInstanceLoadsTheServiceAssemblyAndInstanceAnswersFromTheMasterFrame()
        {
            IServiceTargetTopology local = ServiceTargetTopologyFactory.LocalInstance;

            Assert.Equal("Intel.DAL.Services.TargetTopology.Impl.ServiceTargetTopology", local.GetType().FullName);
            Assert.Equal("ServiceTargetTopology", local.GetType().Assembly.GetName().Name);
            Assert.Same(local, ServiceTargetTopologyFactory.LocalInstance);

            // Instance is read only after local is registered with the master frame, so the Same
            // check ties Instance to that registration.
            MasterFrame.GetMasterFrame().Services.RegisterService(typeof(IServiceTargetTopology), local);
            Assert.Same(local, ServiceTargetTopologyFactory.Instance);
        }
    }
}
