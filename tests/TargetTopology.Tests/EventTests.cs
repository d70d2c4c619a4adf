/*
 * Sends each target event type through a new EventBroker and checks that a subscriber receives
 * exactly the payload that was published. It then checks the text form of the p-mode payload.
 */
using System.Collections.Generic;
using Intel.Composite;
using Intel.Composite.Interface;
using Intel.DAL.Common.BinaryUtilities;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 8: target events through the event broker.
    public class EventTests
    {
        /// <summary>
        /// TEvent must derive from CompositeEvent of the payload type and have a parameterless
        /// constructor. Each call builds its own broker, so each check sees only its own
        /// subscriber.
        /// </summary>
        private static void AssertDelivered<TEvent, TPayload>(TPayload payload) where TEvent : CompositeEvent<TPayload>, new()
        {
            var broker = new EventBroker();
            var received = new List<TPayload>();
            broker.GetEvent<TEvent>().Subscribe(received.Add);

            broker.GetEvent<TEvent>().Publish(payload);

            // Comparing against a one-item array catches both a missed delivery and a duplicate
            // one.
            Assert.Equal(new[] { payload }, received);
        }

        [Fact]
        public void EveryEventReachesItsSubscribersWithItsPayload()
        {
            AssertDelivered<MessageEvent, string>("message");
            AssertDelivered<AsynchronousErrorEvent, string>("error");
            AssertDelivered<ReconfigStartEvent, string>("start");
            AssertDelivered<ReconfigCompleteEvent, ReconfigInformation>(new ReconfigInformation { Domain = "d0", TreesHaveChanged = true });
            AssertDelivered<TargetBclkLossEvent, string>("bclk loss");
            AssertDelivered<TargetBclkRestoreEvent, string>("bclk restore");
            AssertDelivered<TargetPowerLossEvent, string>("power loss");
            AssertDelivered<TargetPowerRestoreEvent, string>("power restore");
            AssertDelivered<TargetPrdyEvent, string>("prdy");
            AssertDelivered<TargetResetBreakHintEvent, string>("reset break");
            AssertDelivered<TargetResetEvent, string>("reset");
            AssertDelivered<TargetSleepStallEntryEvent, string>("stall entry");
            AssertDelivered<TargetSleepStallExitEvent, string>("stall exit");

            // The p-mode event carries a structured payload rather than a string.
            var info = new TargetPModeEventInformation { PodId = 5, PModeValue = new BitData(8, 3) };
            AssertDelivered<TargetPModeEvent, TargetPModeEventInformation>(info);
        }

        [Fact]
        public void PModePayloadPrintsAsTextEvenAsAnObject()
        {
            var info = new TargetPModeEventInformation { PodId = 5, PModeValue = new BitData(8, 3) };
            // PodId prints as eight hex digits and the 8-bit value as two, and the PModeEvents
            // field is left out while it is unset. string.Format and a cast to object produce the
            // same text as a direct ToString call.
            Assert.Equal("TargetPModeEvent<PodId=0x00000005,PModeValue=0x03>", string.Format("{0}", info));

            info.PModeEvents = new HashSet<string>();
            // An empty set prints as {}.
            Assert.Equal("TargetPModeEvent<PodId=0x00000005,PModeValue=0x03,PModeEvents={}>", ((object)info).ToString());

            info.PModeEvents = new HashSet<string> { "sleep", "wake" };
            // Event names print in quotes, separated by commas.
            Assert.Equal("TargetPModeEvent<PodId=0x00000005,PModeValue=0x03,PModeEvents={\"sleep\",\"wake\"}>", info.ToString());
        }
    }
}
