/*
 * Tests the config items that wrap one property of an owning object. The items come either from
 * CScanHwRdpi.GetNewSettings, found by Identifier, or are built directly as ConfigItem(owner,
 * property name, unit or null, text). Each test writes text through FromString, or previews it
 * through FindValue or FindValues, and then checks both the item's text and the owner's property.
 * So an item reads and writes the live object. The texts covered are doubles with SI prefixes and
 * units, hex, nullable uint, enum, bool, BitData and string lists, plus bad input and a
 * comma-decimal culture.
 */
using System;
using System.Collections.Generic;
using Intel.DAL.Common.BinaryUtilities;
using Intel.DAL.Services.TargetTopology;
using Xunit;

namespace TargetTopology.Tests
{
    // Job 6: config items over [ConfigItemUI] properties.
    public class ConfigItemTests
    {
        /// <summary>
        /// Gives a double property marked eDoubleSig3 and no unit, so a preview can be checked
        /// without a CScanHwRdpi.
        /// </summary>
        private class Knob
        {
            [ConfigItemUI(EValuePresentation.eDoubleSig3)]
            public double Level { get; set; }
        }

        /// <summary>
        /// Builds a fresh settings array on each call and gives null when no Identifier matches
        /// exactly.
        /// </summary>
        private static IConfigItem Setting(CScanHwRdpi rdpi, string name)
        {
            return Array.Find(rdpi.GetNewSettings(), item => item.Identifier == name);
        }

        [Fact]
        public void TclkRateTextSetsBothDividersAndReadsBack()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            IConfigItem rate = Setting(rdpi, "TclkRate");

            // One rate text sets both divider properties (49 each, as asserted), and the rate
            // reads back as the same text.
            rate.FromString("1MHz");

            Assert.Equal("1MHz", rate.ToString());
            Assert.Equal(49, rdpi.TclkHigh);
            Assert.Equal(49, rdpi.TclkLow);
        }

        [Fact]
        public void DoubleTextTakesSiPrefixesAndUnitWithoutCase()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            IConfigItem rate = Setting(rdpi, "TclkRate");

            // A space before the prefix and a lowercase unit are accepted, and the read-back is
            // normalised to "500kHz". "2.5M" without a unit still reads back with "MHz".
            rate.FromString("500 khz");
            Assert.Equal(500e3, rdpi.TclkRate, 6);
            Assert.Equal("500kHz", rate.ToString());

            rate.FromString("2.5M");
            Assert.Equal("2.5MHz", rate.ToString());
        }

        [Fact]
        public void DoubleTextReadsBackUnderACommaCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, yet "2.5MHz" is expected, so parsing
            // and printing don't follow the current culture. The finally block restores the
            // thread's culture so that later tests are unaffected.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
                IConfigItem rate = Setting(rdpi, "TclkRate");
                rate.FromString("2.5M");

                Assert.Equal("2.5MHz", rate.ToString());
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("TclkRate", "fast")]
        [InlineData("TdoDeskew", "seven")]
        [InlineData("JtagEnabled", "maybe")]
        [InlineData("TclkEdgeRate", "WARP")]
        public void BadTextLeavesTheValue(string name, string text)
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            // Values that are not defaults are set first, so a bad text that reset the item to its
            // default would still fail the check.
            rdpi.TdoDeskew = 3;
            rdpi.TclkEdgeRate = CScanHwRdpi.ETclkEdgeRate.MEDIUM;
            IConfigItem item = Setting(rdpi, name);
            string before = item.ToString();

            item.FromString(text);

            Assert.Equal(before, item.ToString());
            Assert.Equal(before, item.FindValue(text));
        }

        [Fact]
        public void FindValuePreviewsWithoutChanging()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            IConfigItem deskew = Setting(rdpi, "TdoDeskew");

            // "-5" previews as "-1": the value is held to a lower bound of -1, and the property
            // stays 0.
            Assert.Equal("-1", deskew.FindValue("-5"));
            Assert.Equal(0, rdpi.TdoDeskew);

            var knob = new Knob { Level = 1.23456 };
            Assert.Equal("2", new ConfigItem(knob, "Level", null, "level").FindValue("2"));
            Assert.Equal(1.23456, knob.Level);
        }

        [Fact]
        public void HexPresentationShowsAndTakesHex()
        {
            var port = new PNodeDebugPort { RdpiServerCapabilities = 0x1F };
            var hex = new ConfigItem(port, "RdpiServerCapabilities", null, "caps");
            var plain = new ConfigItem(port, "HardwareID", null, "serial");
            // HardwareID is set after the item is built, yet the item shows "255", so the item
            // reads the property on each call.
            port.HardwareID = 255;

            // The constructor arguments match those of the plain item, so the hex form comes from
            // the property. A uint shows as eight digits, so 0x1F gives "0x0000001F".
            Assert.Equal("0x0000001F", hex.ToString());
            hex.FromString(hex.ToString().Replace("1F", "20"));
            Assert.Equal(0x20u, port.RdpiServerCapabilities);
            Assert.Equal("255", plain.ToString());
            // An item shown in decimal still accepts 0x text: "0x10" gives 16.
            plain.FromString("0x10");
            Assert.Equal(16u, port.HardwareID);
        }

        [Fact]
        public void NullableUIntShowsNoneAndTakesHexUnderEveryHexName()
        {
            var tap = new PNodeTap();
            var idcode = new ConfigItem(tap, "Idcode", null, "idcode");
            // A null value shows "(none)", and "(none)" written back sets null again.
            Assert.Equal("(none)", idcode.ToString());

            idcode.FromString("0x1234ABCD");
            Assert.Equal(0x1234ABCDu, tap.Idcode);
            Assert.Equal("0x1234ABCD", idcode.ToString());

            idcode.FromString("(none)");
            Assert.Null(tap.Idcode);

            var core = new LNodeCore { CoreID = 10 };
            Assert.Equal("0x0000000A", new ConfigItem(core, "CoreID", null, "core").ToString());
        }

        [Fact]
        public void EnumAndBoolOfferTheirTexts()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            IConfigItem edge = Setting(rdpi, "TclkEdgeRate");
            IConfigItem sync = Setting(rdpi, "SyncTclk");

            // Enum names come in declaration order; bool offers "False" then "True".
            Assert.Equal(new[] { "SLOW", "MEDIUM", "FAST" }, edge.Enumeration);
            Assert.Equal(new[] { "False", "True" }, sync.Enumeration);
            edge.FromString("FAST");
            sync.FromString("True");

            Assert.Equal(CScanHwRdpi.ETclkEdgeRate.FAST, rdpi.TclkEdgeRate);
            Assert.True(rdpi.SyncTclk);
            Assert.Equal("FAST", edge.ToString());
        }

        [Fact]
        public void FindValuesSpreadsDoublesAndRoundsInts()
        {
            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);

            // The step is (10-0)/(5-1)=2.5, giving 0, 2.5, 5, 7.5 and 10, each with the % unit.
            Assert.Equal(new[] { "0%", "2.5%", "5%", "7.5%", "10%" }, Setting(rdpi, "TclkDutyCycle").FindValues("0", "10", 5));
            // For an int the step 10/3 gives 0, 3.33, 6.67 and 10, which round to 0, 3, 7 and 10.
            // A bool, a count of 1 or an unparseable bound gives null instead.
            Assert.Equal(new[] { "0", "3", "7", "10" }, Setting(rdpi, "TdoDeskew").FindValues("0", "10", 4));
            Assert.Null(Setting(rdpi, "SyncTclk").FindValues("0", "1", 2));
            Assert.Null(Setting(rdpi, "TdoDeskew").FindValues("0", "10", 1));
            Assert.Null(Setting(rdpi, "TclkDutyCycle").FindValues("low", "10", 5));
            Assert.Null(Setting(rdpi, "TdoDeskew").FindValues("0", "ten", 4));

            // With "ns" as the unit, the values carry it and FromString takes "7ns" back.
            var skew = new ConfigItem(rdpi, "TdoDeskew", "ns", "skew");
            string[] values = skew.FindValues("0ns", "10ns", 4);
            Assert.Equal(new[] { "0ns", "3ns", "7ns", "10ns" }, values);
            skew.FromString(values[2]);
            Assert.Equal(7, rdpi.TdoDeskew);
        }

        [Fact]
        public void BitDataAndStringListTexts()
        {
            // With a width of 8 bits, ToHex gives two digits: "0x50".
            var device = new PNodeI2cDevice(new BitData(8, 0x50));
            var address = new ConfigItem(device, "Address", null, "address");
            Assert.Equal("0x50", address.ToString());
            address.FromString("0x1A");
            Assert.Equal(0x1Au, device.Address.ToUInt32());

            var tap = new PNodeTap();
            tap.Tags = new List<string> { "core", "uncore" };
            // List entries are joined with a comma and a space.
            Assert.Equal("core, uncore", new ConfigItem(tap, "Tags", null, "tags").ToString());
        }
    }
}
