/*
 * Checks how CScanHwRdpi exposes a debug port's settings as IConfigItem entries and turns them
 * into a dictionary of named BitData writes. The interface type given to the constructor decides
 * which settings and which writes exist. Values set afterwards, either through typed properties or
 * through an item's FromString, are what PendingHooksWrites reads back. The tests trace how values
 * are clamped and encoded: the clock rate into high and low phase counts, voltages into byte-wide
 * fields, and the OBS group count into skew bank writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.DAL.Common.BinaryUtilities;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 7: a debug port's interface settings and the hardware writes they queue.
    public class DebugPortSettingsTests
    {
        /// <summary>
        /// Collects the setting identifiers in the order GetNewSettings returns them, so the
        /// setting lists of two interface types can be compared directly.
        /// </summary>
        private static string[] Names(CScanHwRdpi rdpi)
        {
            return rdpi.GetNewSettings().Select(item => item.Identifier).ToArray();
        }

        [Fact]
        public void JtagChainSettingsBecomeHooksWrites()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            IConfigItem[] settings = rdpi.GetNewSettings();
            // FromString changes the same value the typed property holds, so the writes built
            // afterwards show the -1 deskew as 0x000F and the disabled JTAG as 0.
            Array.Find(settings, item => item.Identifier == "TdoDeskew").FromString("-1");
            Array.Find(settings, item => item.Identifier == "JtagEnabled").FromString("False");

            Dictionary<string, BitData> writes = rdpi.PendingHooksWrites();

            // Chain 0 exposes fifteen settings, and its clock writes carry the Tck0 prefix with no
            // Tck1 key among them.
            Assert.Equal(15, settings.Length);
            Assert.Equal("0x000F", writes["TdoSkew"].ToHex());
            Assert.Equal(0u, writes["EnableJtag"].ToUInt32());
            // TdoRefVoltage is left at its default here and still produces a write, 0xA0.
            Assert.Equal(0xA0u, writes["TdoRefVoltage"].ToUInt32());
            Assert.Contains("Tck0EdgeRate", writes.Keys);
            Assert.Contains("Tck0FreeRunning", writes.Keys);
            Assert.DoesNotContain("Tck1EdgeRate", writes.Keys);
        }

        [Fact]
        public void EachInterfaceTypeHasItsOwnSettingsAndWrites()
        {
            // Chain 1 has the same setting names as chain 0, but its clock writes are keyed Tck1.
            // FAST edge rate becomes 2 and free running becomes 1.
            var chain1 = new CScanHwRdpi(DebugPortInterfaceType.JtagChain1) { FreeRunningTclk = true, TclkEdgeRate = CScanHwRdpi.ETclkEdgeRate.FAST };
            Dictionary<string, BitData> chain1Writes = chain1.PendingHooksWrites();
            Assert.Equal(Names(new CScanHwRdpi(DebugPortInterfaceType.JtagChain0)), Names(chain1));
            Assert.Equal(1u, chain1Writes["Tck1FreeRunning"].ToUInt32());
            Assert.Equal(2u, chain1Writes["Tck1EdgeRate"].ToUInt32());
            Assert.DoesNotContain("Tck0EdgeRate", chain1Writes.Keys);

            var i2c = new CScanHwRdpi(DebugPortInterfaceType.I2C) { I2cEnabled = false };
            // I2C has two settings whose write keys are spelled differently from the setting
            // names, and the keys come out in the same order as the settings.
            Assert.Equal(new[] { "I2cEnabled", "DisconnectI2cAtPowerLoss" }, Names(i2c));
            Assert.Equal(new[] { "EnableI2C", "DisconnectI2CAtPowerLoss" }, i2c.PendingHooksWrites().Keys.ToArray());
            Assert.Equal(0u, i2c.PendingHooksWrites()["EnableI2C"].ToUInt32());

            var pins = new CScanHwRdpi(DebugPortInterfaceType.Pins);
            // Pins expose eighteen settings but queue only six writes, while a plain DebugPort
            // interface has neither settings nor writes.
            Assert.Equal(18, pins.GetNewSettings().Length);
            Assert.Equal(6, pins.PendingHooksWrites().Count);

            var port = new CScanHwRdpi(DebugPortInterfaceType.DebugPort);
            Assert.Empty(port.GetNewSettings());
            Assert.Empty(port.PendingHooksWrites());
        }

        [Fact]
        public void DutyCycleSplitsThePeriodAndKeepsTheRate()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            // The default clock is 100e6 divided by a 12-cycle period, split evenly between high
            // and low.
            Assert.Equal(100e6 / 12, rdpi.TclkRate, 6);
            Assert.Equal(50, rdpi.TclkDutyCycle);

            // At 1e6 the period is 100 base cycles. A 40 percent duty cycle gives 40 high and 60
            // low, stored one less as 39 and 59. Since 40 + 60 = 100, the rate reads back as
            // exactly 1e6.
            rdpi.TclkRate = 1e6;
            rdpi.TclkDutyCycle = 40;
            Assert.Equal(39, rdpi.TclkHigh);
            Assert.Equal(59, rdpi.TclkLow);
            Assert.Equal(1e6, rdpi.TclkRate, 6);

            rdpi.TclkDutyCycle = 50;
            rdpi.TclkRate = 10e3;
            // 5000 cycles a phase take exponent 4: 3840 + (71 + 1) * 16 + 4 = 4996.
            Assert.Equal(0x447, rdpi.TclkHigh);
            Assert.Equal(0x447, rdpi.TclkLow);
            Assert.Equal(100e6 / 9992, rdpi.TclkRate, 6);
        }

        [Fact]
        public void ReferenceVoltagesClampAndRound()
        {
            // Hook voltages above or below the range clamp to 0xFF and 0 in the write, and the
            // property itself reads back the clamped 3.3 for the 9.0 that was set.
            var pins = new CScanHwRdpi(DebugPortInterfaceType.Pins) { Hook0RefVoltage = 1.0, Hook1RefVoltage = 9.0, Hook2RefVoltage = -1.0 };
            Dictionary<string, BitData> writes = pins.PendingHooksWrites();
            Assert.Equal(77u, writes["Hook0RefVoltage"].ToUInt32());
            Assert.Equal(0xFFu, writes["Hook1RefVoltage"].ToUInt32());
            Assert.Equal(0u, writes["Hook2RefVoltage"].ToUInt32());
            Assert.Equal(3.3, pins.Hook1RefVoltage, 6);

            // OBS reference voltages are given as percentages: 40 percent of 255 is 102, which is
            // 0x66, and 150 clamps to 0xFF.
            var obs = new CScanHwRdpi(DebugPortInterfaceType.OBS) { ObsAbRefVoltage = 40, ObsCdRefVoltage = 150 };
            Assert.Equal(0x66u, obs.PendingHooksWrites()["ObsAbRefVoltage"].ToUInt32());
            Assert.Equal(0xFFu, obs.PendingHooksWrites()["ObsCdRefVoltage"].ToUInt32());

            // TdoRefVoltage is given as 50 and TapVoltageOvrd as 1.65, and their writes are 128
            // and 127.
            var jtag = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0) { TdoRefVoltage = 50, TapVoltageOvrd = 1.65 };
            Assert.Equal(128u, jtag.PendingHooksWrites()["TdoRefVoltage"].ToUInt32());
            Assert.Equal(127u, jtag.PendingHooksWrites()["TapVoltageOvrd"].ToUInt32());
        }

        [Fact]
        public void PinsNotWiredFlagsToggleOneAtATime()
        {
            // PinsNotWired is a flags value that the per-pin booleans read and write one bit at a
            // time, so changing one flag leaves the others as they were.
            var pins = new CScanHwRdpi(DebugPortInterfaceType.Pins) { DbrPinNotWired = true, PrdyPinNotWired = true };
            Assert.Equal(CScanHwRdpi.EPinsNotWired.Dbr | CScanHwRdpi.EPinsNotWired.Prdy, pins.PinsNotWired);

            pins.DbrPinNotWired = false;
            Assert.Equal(CScanHwRdpi.EPinsNotWired.Prdy, pins.PinsNotWired);
            Assert.True(pins.PrdyPinNotWired);

            // Assigning All sets every per-pin flag in one step.
            pins.PinsNotWired = CScanHwRdpi.EPinsNotWired.All;
            Assert.True(pins.ResetPinNotWired && pins.PreqPinNotWired && pins.PwrGoodPinNotWired && pins.DbrPinNotWired);
        }

        [Fact]
        public void ObsGroupsChooseTheSkewBanks()
        {
            // With the default group count OBS has a single combined ABCD skew bank, and the
            // ObsSkewBankAB value set here does not reach its write, which stays 0.
            var obs = new CScanHwRdpi(DebugPortInterfaceType.OBS) { ObsSkewBankAB = 3 };
            Assert.Contains("ObsSkewBankABCD", Names(obs));
            Assert.Equal(0u, obs.PendingHooksWrites()["ObsSkewBankABCD"].ToUInt32());

            // A group count of 3 is not kept; the property reads back as 1.
            obs.NumberOfObsGroups = 3;
            Assert.Equal(1u, obs.NumberOfObsGroups);

            // Two groups split the bank into AB and CD, and the ObsSkewBankAB value of 3 set
            // earlier now appears in its own write.
            obs.NumberOfObsGroups = 2;
            Dictionary<string, BitData> writes = obs.PendingHooksWrites();
            Assert.Equal(new[] { "ObsSkewBankAB", "ObsSkewBankCD" }, Names(obs).Where(n => n.StartsWith("ObsSkew")).ToArray());
            Assert.Equal(3u, writes["ObsSkewBankAB"].ToUInt32());
            Assert.Equal(0u, writes["ObsSkewBankCD"].ToUInt32());
            Assert.DoesNotContain("ObsSkewBankABCD", writes.Keys);

            obs.NumberOfObsGroups = 4;
            // Four groups give four banks, counted here as keys one letter longer than
            // ObsSkewBank.
            Assert.Equal(4, obs.PendingHooksWrites().Keys.Count(k => k.Length == "ObsSkewBankA".Length && k.StartsWith("ObsSkewBank")));
        }

        [Fact]
        public void ObsWritesInvertPtiHeaderAndFollowPrdyOverload()
        {
            var obs = new CScanHwRdpi(DebugPortInterfaceType.OBS);
            // The PtiHeaderEnable write is the inverse of the property: the default gives 0 and
            // false gives 1.
            Assert.Equal(0u, obs.PendingHooksWrites()["PtiHeaderEnable"].ToUInt32());
            Assert.Equal(0u, obs.PendingHooksWrites()["PRDY_AS_TAPREADY"].ToUInt32());

            obs.PtiHeaderEnable = false;
            // DeepPackageSleep sets PRDY_AS_TAPREADY to 1, while TAPPowerGood drops that write
            // altogether.
            obs.PRDYOverloadMode = CScanHwRdpi.EPRDYOverloadModeOptions.DeepPackageSleep;
            Assert.Equal(1u, obs.PendingHooksWrites()["PtiHeaderEnable"].ToUInt32());
            Assert.Equal(1u, obs.PendingHooksWrites()["PRDY_AS_TAPREADY"].ToUInt32());

            obs.PRDYOverloadMode = CScanHwRdpi.EPRDYOverloadModeOptions.TAPPowerGood;
            Assert.DoesNotContain("PRDY_AS_TAPREADY", obs.PendingHooksWrites().Keys);
        }

        [Fact]
        public void DeskewAndFillStayInRange()
        {
            // Deskew and fill clamp to 14 and 1 when they are set, and the TdoSkew write carries
            // the clamped deskew.
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0) { TdoDeskew = 20, TdiFill = 7 };
            Assert.Equal(14, rdpi.TdoDeskew);
            Assert.Equal(1, rdpi.TdiFill);
            Assert.Equal(14u, rdpi.PendingHooksWrites()["TdoSkew"].ToUInt32());
        }
    }
}
