/*
 * Holds the hardware settings for one debug port of a probe and turns them into named bit values.
 * Each instance is bound to one interface type: a JTAG chain, I2C, OBS or the pins. GetNewSettings
 * and PendingHooksWrites both branch on that type, so each offers or emits only that interface's
 * settings. Public properties convert user units such as percent, volts or hertz into the raw byte
 * or 16-bit register fields kept in protected members, and many setters bump m_o4LastInitUpdate.
 * PendingHooksWrites reads those raw fields back out as width-tagged BitData keyed by hook name,
 * while static BitField masks and private helpers describe register layouts, decode clock codes
 * and pack JTAG tap tables.
 */
using System;
using System.Collections.Generic;
using log4net;
using Intel.DAL.Common.BinaryUtilities;

namespace Intel.DAL.Services.TargetTopology
{
    [Serializable]
    public class CScanHwRdpi {
        //---------------------------------------------------------------
        #region  registers
        private static readonly BitField32 brI2C_ADDR_CNT = new BitField32(6, 2);		//< Number of address bytes: See I2C.C_NUM_I2C_ADDR_BYTES enumeration in LineBeast.h



        private enum EI2cFirstByte {
            GENERAL_CALL = 0,
            START = 1,		//< Not supported.
            CBUS = 2,		//< Not supported.
            HIGH_SPEED = 8,		//< Not supported.
            ADDR_10BIT = 0xF0		//< Not supported.
        }

        /// <summary>
        /// Together with brI2C_ADDR_CNT these fill bits 0..1, 4..5 and 6..7 of the I2C control
        /// word. Bits 2..3 have no field here.
        /// </summary>
        private static readonly BitField32 brI2C_DATA_LENGTH = new BitField32(4, 2);		//< See I2C.C_I2C_DATA_WIDTH enumeration in LineBeast.h
        private static readonly BitField32 brI2C_TRANS_CTRL = new BitField32(0, 2);		//< See I2C.C_CYCLE_TYPE enumeration in LineBeast.h

        /// <summary>
        /// brSCI_WR and brSCI_RD are the single bits 4 and 5, the same two bits that brSCI_CMD
        /// covers as one 2-bit field. A command word can therefore be built through either view,
        /// but mixing the two views on one word overwrites the same bits.
        /// </summary>
        private static readonly BitField32 brSCI_TMS = new BitField32(0, 4);
        private static readonly BitField32 brSCI_WR = new BitField32(4, 1);
        private static readonly BitField32 brSCI_RD = new BitField32(5, 1);
        private static readonly BitField32 brSCI_CMD = new BitField32(4, 2);		//< Compressed : See SCI_REGS.SCI_CMD_VAL enumeration in LineBeast.h
        private static readonly BitField32 brSCI_BYTE_CFG = new BitField32(6, 2);		//< Compressed : See SCI_REGS.SCI_BYTE_CONFIG_DESC enumeration in LineBeast.h
        /// <summary>
        /// Covers bits 8 through 31, the whole rest of the word above the 8 command and
        /// configuration bits, so at most 24 bits of length or data fit here.
        /// </summary>
        private static readonly BitField32 brSDC = new BitField32(8, 24);		//< Variable length

        /// <summary>
        /// The two extension fields sit at bits 4..5 and 6..7, the same positions that the SCI
        /// command and byte-config fields use in their own words.
        /// </summary>
        private static readonly BitField32 brEXT_FILL = new BitField32(4, 2);		//< See JtagLib.EExtMemFillRatio enumeration in LineBeast.h
        private static readonly BitField32 brEXT_END = new BitField32(6, 2);		//< See JtagLib.EEFillEndField enumeration in LineBeast.h

        /// <summary>
        /// Seven single-bit control flags occupying bits 0 through 6 of a 16-bit control word, one
        /// bit each.
        /// </summary>
        private static readonly BitField16 brCNTRL_GO = new BitField16(0, 1);
        private static readonly BitField16 brCNTRL_TCK0 = new BitField16(1, 1);
        private static readonly BitField16 brCNTRL_TCK1 = new BitField16(2, 1);
        private static readonly BitField16 brCNTRL_TRST = new BitField16(3, 1);
        private static readonly BitField16 brCNTRL_LOOPBK = new BitField16(4, 1);
        private static readonly BitField16 brCNTRL_RSTCFG = new BitField16(5, 1);
        private static readonly BitField16 brCNTRL_INVPAD = new BitField16(6, 1);

        /// <summary>
        /// Layout of the 16-bit TCK divider words m_o2TclkHigh and m_o2TclkLow: an 8-bit mantissa
        /// in bits 0..7, a 4-bit exponent in bits 8..11, a 3-bit mode field in bits 12..14 and a
        /// sync bit in bit 15. TclkRate and TclkDutyCycle write only the mantissa and exponent
        /// fields.
        /// </summary>
        private static readonly BitField16 brTCKDEC_MANTISSA = new BitField16(0, 8);
        private static readonly BitField16 brTCKDEC_EXPONENT = new BitField16(8, 4);
        private static readonly BitField16 brTCKDEC_MODE = new BitField16(12, 3);
        private static readonly BitField16 brTCKDEC_SYNCBCLK = new BitField16(15, 1);
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        #region  To Hooks module
        //outputs from XDP_CNR_CTRL_Apply after one or more HookWrite (SetHooks) calls
        public enum EPRDYOverloadModeOptions
        {
            /// <summary>
            /// PendingHooksWrites maps these values for the OBS interface: None writes
            /// PRDY_AS_TAPREADY as 0, DeepPackageSleep writes it as 1, and TAPPowerGood adds no
            /// such key.
            /// </summary>
            None = 0,
            DeepPackageSleep = 1,
            TAPPowerGood = 2
        }

        public enum ETclkEdgeRate
        {
            /// <summary>
            /// Stored in a byte and sent as the 2-bit Tck0EdgeRate or Tck1EdgeRate hook, so the
            /// three values 0..2 fit that width.
            /// </summary>
            SLOW = 0,
            MEDIUM = 1,
            FAST = 2
        }

        public enum ETmsRate
        {
            /// <summary>
            /// Sent as the 1-bit TmsRateFast hook, so only 0 and 1 are meaningful.
            /// </summary>
            SLOW = 0,
            FAST = 1
        }

        /// <summary>
        /// One register write: an 8-bit register number with a 16-bit value, or a dynamic entry
        /// whose Value is left at 0.
        /// </summary>
        private struct CnrSetting {
            public byte Register;
            public UInt16 Value;
            public bool IsDynamic;

            public CnrSetting(byte o1Register, UInt16 o2Value) {
                this.Register = o1Register;
                this.Value = o2Value;
                this.IsDynamic = false;
            }

            /// <summary>
            /// Calling this overload always sets IsDynamic to true and Value to 0, whatever bool is
            /// passed. The bool argument only picks this overload over the value one.
            /// </summary>
            public CnrSetting(byte o1Register, bool bIsDynamic) {
                this.Register = o1Register;
                this.Value = 0;
                this.IsDynamic = true;
            }
        }

        /// <summary>
        /// Pairs the register writes that assert a hook setting with those that deassert it. The
        /// single-setting constructor wraps each setting in a one-element array, so a reader can
        /// treat both forms as arrays.
        /// </summary>
        private struct HooksSettingsByCnrWrites {
            public CnrSetting[] CnrSettingsToAssert;
            public CnrSetting[] CnrSettingsToDeassert;

            public HooksSettingsByCnrWrites(CnrSetting[] cnrSettingsAssert, CnrSetting[] cnrSettingsDeassert) {
                this.CnrSettingsToAssert = cnrSettingsAssert;
                this.CnrSettingsToDeassert = cnrSettingsDeassert;
            }

            public HooksSettingsByCnrWrites(CnrSetting cnrSettingAssert, CnrSetting cnrSettingDeassert) {
                this.CnrSettingsToAssert = new CnrSetting[] { cnrSettingAssert };
                this.CnrSettingsToDeassert = new CnrSetting[] { cnrSettingDeassert };
            }
        }
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        #region Internal Properties

        private const uint csm_o4DefaultMaxSdiPayload = 32768;
        /// <summary>
        /// Default upper bounds for the SDI payload, command payload and writeback sizes, 32768
        /// each. The m_o4Max fields below start from these values.
        /// </summary>
        private const uint csm_o4DefaultMaxCmdPayload = 32768;
        private const uint csm_o4DefaultMaxWriteback = 32768;

        protected Intel.Composite.Interface.IServiceRegistry m_serviceRegistry;
        protected PNodeDebugPort m_pNodeDebugPort;
        protected PNode m_pNode;
        protected DebugPortInterfaceType m_interfaceType;
        /// <summary>
        /// Change counter incremented by many public setters on every call, even when the new value
        /// equals the old one. It only grows and, being a uint, wraps to 0 after 4294967295
        /// increments.
        /// </summary>
        protected uint m_o4LastInitUpdate = 0;

        protected uint m_o4MaxSdiPayload = csm_o4DefaultMaxSdiPayload;
        protected uint m_o4MaxCmdPayload = csm_o4DefaultMaxCmdPayload;
        protected uint m_o4MaxWriteback = csm_o4DefaultMaxWriteback;

        protected bool m_bTapVoltageOvrdEnable;
        protected bool m_bPtiClockEnable;
        protected bool m_bTristateObsAbFnAtReset;
        protected bool m_bTristateObsAbDataAtSleepStall;
        protected bool m_bTristateObsCdDataAtSleepStall;
        protected bool m_bTristateObsAbFnAtSleepStall;
        protected bool m_bTristateObsCdFnAtSleepStall;
        protected bool m_bTristateJtagAtSleepStall;
        protected bool m_bTristateI2cAtPowerLoss;

        protected bool m_bEnableObsAbFnTermination;
        protected bool m_bEnableObsCdFnTermination;
        protected bool m_bEnableObsAbDataTermination;
        protected bool m_bEnableObsCdDataTermination;
        protected bool m_EnableRunControlObsFnB;
        protected bool m_EnableRunControlObsFnC;
        protected bool m_EnableRunControlObsFnD;
        protected bool m_EnablePrdyReportingObsFnB;
        protected bool m_EnablePrdyReportingObsFnC;
        protected bool m_EnablePrdyReportingObsFnD;

        protected EPinsNotWired m_ePinsNotWired;
        protected bool m_bJtagForceMemoryScanDelay;
        protected EPRDYOverloadModeOptions m_ePRDYOverloadMode;
        /// <summary>
        /// Null means no skew has been chosen, and PendingHooksWrites sends a null skew as 0. Which
        /// fields matter depends on m_NumberObsGroups: A..D for 4 groups, AB and CD for 2 groups,
        /// ABCD for 1 group.
        /// </summary>
        protected uint? m_ObsSkewBankA = null; 
        protected uint? m_ObsSkewBankB = null;
        protected uint? m_ObsSkewBankC = null;
        protected uint? m_ObsSkewBankD = null;
        protected uint? m_ObsSkewBankAB = null;
        protected uint? m_ObsSkewBankCD = null;
        protected uint? m_ObsSkewBankABCD = null;

        protected Node m_nodeDevice;
        protected PNode[] m_hitList;

        protected uint m_o4CurrentInitRevision = 0xFFFFFFFF;
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        #region  Properties

        //ref clock = ?
        protected double m_f8Jclk = 100e6;

        //ref voltages
        protected double m_f8VRef = 3.3;
        /// <summary>
        /// Raw reference bytes on a 0..255 scale. The Tdo, I2c and ObsAb/ObsCd bytes are shown as a
        /// percentage of 255, and the hook bytes as volts against m_f8VRef. For example, 0xA0 reads
        /// as 160/255 ≈ 62.7 %, 0x66 as 40 %, and 0x30 as 48 × 3.3 / 255 ≈ 0.62 V. Each literal is
        /// written with four hex digits but fits in a byte.
        /// </summary>
        protected byte m_o1TdoRefVoltage = 0x00A0;
        protected byte m_o1I2cRefVoltage = 0x0066;
        protected byte m_o1ObsAbRefVoltage = 0x00AB;
        protected byte m_o1ObsCdRefVoltage = 0x00AB;
        protected byte m_o1Hook0RefVoltage = 0x0030;
        protected byte m_o1Hook1RefVoltage = 0x0030;
        protected byte m_o1Hook2RefVoltage = 0x0030;
        protected byte m_o1Hook3RefVoltage = 0x0030;
        protected byte m_o1Hook6RefVoltage = 0x0030;
        protected byte m_o1Hook7RefVoltage = 0x0030;
        /// <summary>
        /// Keeps the St reference byte shifted into bits 4..11. Through StRefVoltage, bit 13
        /// (0x2000) is also set, and the getter reads the byte back from bits 4..11 only.
        /// </summary>
        protected ushort m_o2StRefVoltage = 0xA030;
        /// <summary>
        /// Scaled against a fixed 3.3 V in TapVoltageOvrd, not against m_f8VRef, so changing
        /// m_f8VRef does not change how this byte is read.
        /// </summary>
        protected byte m_o1TapVoltageOvrd = 0x0010;

        //global XDP settings
        protected bool m_bPtiHeaderEnable = true;
        /// <summary>
        /// These enables and power-loss tristates default to true, so a fresh instance reports
        /// JTAG, I2C and both OBS banks enabled, and disconnected at power loss, until a setter
        /// changes them.
        /// </summary>
        protected bool m_bJtagEnabled = true; //JtagSettings
        protected bool m_bI2cEnabled = true; //I2cSettings
        protected bool m_bObsAbEnabled = true;//ObsAbSettings
        protected bool m_bObsCdEnabled = true;//ObsCdSettings
        protected bool m_bTristateObsAbAtPowerLoss = true;//ObsAbSettings
        protected bool m_bTristateObsCdAtPowerLoss = true;//ObsCdSettings
        protected bool m_bTristateObsAbDataAtReset = true;//ObsAbSettings
        protected bool m_bTristateObsCdDataAtReset = true;//ObsCdSettings
        protected bool m_bTristateObsCdFnAtReset = true;//ObsCdSettings
        protected bool m_bTristateJtagAtPowerLoss = true;//JtagSettings
        protected bool m_EnableRunControlObsFnA = true;
        protected bool m_EnablePrdyReportingObsFnA = true;
        /// <summary>
        /// Kept at 1 or more by the JtagMemoryScanDelay setter. The polling interval has no such
        /// floor.
        /// </summary>
        protected uint m_iJtagMemoryScanDelay = 5;
        protected uint m_iJtagPollingInterval = 200;
        /// <summary>
        /// The setter accepts only 1, 2 or 4. GetNewSettings and PendingHooksWrites choose their
        /// skew entries by this value.
        /// </summary>
        protected uint m_NumberObsGroups = 1;

        //JTAG_SettingsT
        protected ushort m_o2TclkLow = 5;
        /// <summary>
        /// Raw TCK divider words in the brTCKDEC layout. High holds the pre-divide phase and Low
        /// the post-divide phase. The value 5 is mantissa 5 with exponent 0, so each phase lasts 6
        /// Jclk cycles, giving 100e6 / 12 ≈ 8.33 MHz at 50 % duty.
        /// </summary>
        protected ushort m_o2TclkHigh = 5;
        protected byte m_o1TdoDeskew;
        /// <summary>
        /// Raw copies of ETclkEdgeRate and ETmsRate. Their setters store the enum value as a byte
        /// and do not bump m_o4LastInitUpdate.
        /// </summary>
        protected byte m_o1TclkEdgewRate;
        protected byte m_o1TmsRate;
        protected bool m_bSyncTclk;
        protected bool m_bFreeRunningTclk;
        protected byte m_o1TdiFill;
        protected bool m_bTrstOnTlr = true;

        /// <summary>
        /// Exposes the raw divider word, not a time. Use TclkRate and TclkDutyCycle for hertz and
        /// percent.
        /// </summary>
        public ushort TclkLow {
            get {
                return m_o2TclkLow;
            }
        }
        public ushort TclkHigh {
            get {
                return m_o2TclkHigh;
            }
        }
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        #region Public Settings

        // Voltage set in percent.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double TdoRefVoltage {
            // Returns the byte as a percentage of 255. For example, 0xFF reads as exactly 100 %
            // and 0x80 as about 50.2 %.
            get { return 100.0 * ((double)m_o1TdoRefVoltage / 0xFF); }
            // Like the other percentage setters, this clamps to 0..100 % and rounds: 50 % gives
            // 127.5, stored as 128.
            set {
                m_o4LastInitUpdate++;
                m_o1TdoRefVoltage = (byte)(value > 100.0 ? 0xFF : value < 0.0 ? 0.0 : (value / 100.0) * 0xFF + 0.5);
            }
        }

        // Voltage set in percent.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double I2cRefVoltage {
            get { return ((double)m_o1I2cRefVoltage / 0xFF) * 100.0; }
            // Besides storing the rounded byte, this setter calls CheckAndUpdateHwInit, as the six
            // hook voltage setters do. TdoRefVoltage, ObsAbRefVoltage and ObsCdRefVoltage do not
            // call it.
            set {
                m_o4LastInitUpdate++;
                m_o1I2cRefVoltage = (byte)(value > 100.0 ? 0xFF : value < 0.0 ? 0.0 : (value / 100.0) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }

        // Voltage set in percent.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double ObsAbRefVoltage {
            get { return ((double)m_o1ObsAbRefVoltage / 0xFF) * 100.0; }
            set {
                m_o4LastInitUpdate++;
                // Same clamp and rounding as TdoRefVoltage. Values above 100 store 0xFF and
                // negative values store 0.
                m_o1ObsAbRefVoltage = (byte)(value > 100.0 ? 0xFF : value < 0.0 ? 0.0 : (value / 100.0) * 0xFF + 0.5);
            }
        }

        // Voltage set in percent.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double ObsCdRefVoltage {
            get { return ((double)m_o1ObsCdRefVoltage / 0xFF) * 100.0; }
            set {
                m_o4LastInitUpdate++;
                m_o1ObsCdRefVoltage = (byte)(value > 100.0 ? 0xFF : value < 0.0 ? 0.0 : (value / 100.0) * 0xFF + 0.5);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double Hook0RefVoltage {
            // Converts back to volts as byte × m_f8VRef / 255. Because the setter rounds to a
            // byte, round trips are inexact: 1.0 V is stored as (1.0 / 3.3) × 255 + 0.5 = 78.27,
            // so 78, which reads back as 78 × 3.3 / 255 ≈ 1.009 V.
            get { return ((double)m_o1Hook0RefVoltage * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
                // Values above m_f8VRef store 0xFF and negative values store 0. The +0.5 before
                // the byte cast rounds to the nearest step of 3.3 / 255 ≈ 12.9 mV.
                m_o1Hook0RefVoltage = (byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : (value / m_f8VRef) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double Hook1RefVoltage {
            get { return ((double)m_o1Hook1RefVoltage * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
                // Same volts-to-byte conversion as Hook0RefVoltage. Hooks 2, 3, 6 and 7 below
                // repeat it, each with its own byte.
                m_o1Hook1RefVoltage = (byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : (value / m_f8VRef) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double Hook2RefVoltage {
            get { return ((double)m_o1Hook2RefVoltage * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
                m_o1Hook2RefVoltage = (byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : (value / m_f8VRef) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double Hook3RefVoltage {
            get { return ((double)m_o1Hook3RefVoltage * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
                m_o1Hook3RefVoltage = (byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : (value / m_f8VRef) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double Hook6RefVoltage {
            get { return ((double)m_o1Hook6RefVoltage * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
                m_o1Hook6RefVoltage = (byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : (value / m_f8VRef) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double Hook7RefVoltage {
            get { return ((double)m_o1Hook7RefVoltage * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
				m_o1Hook7RefVoltage = (byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : (value / m_f8VRef) * 0xFF + 0.5);
                CheckAndUpdateHwInit(m_pNodeDebugPort);
            }
        }
        [ConfigItemUI]
        public uint PulsePwrGoodCount {
            // The four pulse settings below do not bump m_o4LastInitUpdate and are not sent by
            // PendingHooksWrites. GetNewSettings gives their units as ns, none, ms and ms.
            get { return _i4PulsePwrGoodCount; }
            set { _i4PulsePwrGoodCount = value; }
        }
        /// <summary>
        /// By the ns unit stated in GetNewSettings, the default count of 16700000 ns is 16.7 ms.
        /// </summary>
        private uint _i4PulsePwrGoodCount = 16700000;

        [ConfigItemUI]
        public uint PulsePwrGoodHookPin {
            get { return _i4PulsePwrGoodHookPin; }
            set { _i4PulsePwrGoodHookPin = value; }
        }
        private uint _i4PulsePwrGoodHookPin = 1;

        [ConfigItemUI]
        public uint PulsePwrGoodSleep {
            get { return _i4PulsePwrGoodSleep; }
            set { _i4PulsePwrGoodSleep = value; }
        }
        private uint _i4PulsePwrGoodSleep = 6000;

        [ConfigItemUI]
        public uint PulsePwrGoodTimeOut {
            get { return _i4PulsePwrGoodTimeOut; }
            set { _i4PulsePwrGoodTimeOut = value; }
        }
        private uint _i4PulsePwrGoodTimeOut = 10000;

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double StRefVoltage {
            // The right shift by 4 drops the low nibble, and the byte cast drops bit 12 and above,
            // leaving bits 4..11. For example, the word 0x2FF0 yields 0xFF, which reads as the
            // full m_f8VRef.
            get { return ((double)((byte)(m_o2StRefVoltage >> 4)) * m_f8VRef) / 0xFF; }
            set {
                m_o4LastInitUpdate++;
                // Clamps and rounds like the hook setters, shifts the byte into bits 4..11, then
                // ORs in 0x2000. For example, m_f8VRef volts gives byte 0xFF and the stored word
                // 0x2FF0, while 0 V gives 0x2000.
                m_o2StRefVoltage = (ushort)(((byte)(value > m_f8VRef ? 0xFF : value < 0.0 ? 0.0 : ((value / m_f8VRef) * 0xFF + 0.5)) << 4) | 0x2000);
            }
        }

        // Voltage set in Volts.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double TapVoltageOvrd {
            get { return 3.3 * ((double)m_o1TapVoltageOvrd / 0xFF); }
            set {
                m_o4LastInitUpdate++;
                // Truncates rather than rounds. For example, 1.65 V gives 255 × 0.5 = 127.5, which
                // is stored as 127 and reads back as 127 × 3.3 / 255 ≈ 1.643 V.
                m_o1TapVoltageOvrd = (byte)(255 * (value / 3.3));
            }
        }

        [ConfigItemUI]
        public bool PtiHeaderEnable {
            get { return m_bPtiHeaderEnable; }
            set {
                m_o4LastInitUpdate++;
                m_bPtiHeaderEnable = value;
            }
        }
        [ConfigItemUI]
        public bool PtiClockEnable {
            get { return m_bPtiClockEnable; }
            set {
                m_o4LastInitUpdate++;
                m_bPtiClockEnable = value;
            }
        }
        [ConfigItemUI]
        public bool TapVoltageOvrdEnable {
            get { return m_bTapVoltageOvrdEnable; }
            set {
                m_o4LastInitUpdate++;
                m_bTapVoltageOvrdEnable = value;
            }
        }
        [ConfigItemUI]
        public ETclkEdgeRate TclkEdgeRate {
            get { return (ETclkEdgeRate)m_o1TclkEdgewRate; }
            set { m_o1TclkEdgewRate = (byte)value; }
        }
        [ConfigItemUI]
        public ETmsRate TmsRate {
            get { return (ETmsRate)m_o1TmsRate; }
            set { m_o1TmsRate = (byte)value; }
        }

        // Frequency set in Hz.
        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double TclkRate {
            get {
                // Each phase's length in Jclk cycles is (2^e − 1) × 256 + (m + 1) × 2^e + e, and
                // the rate is Jclk divided by the sum of both phases. For example, mantissa 4 with
                // exponent 0 in both words gives 5 + 5 = 10 cycles, so 100e6 / 10 = 10 MHz.
                int iMantissaH = brTCKDEC_MANTISSA.Get(m_o2TclkHigh);
                int iMantissaL = brTCKDEC_MANTISSA.Get(m_o2TclkLow);
                int iExponentH = brTCKDEC_EXPONENT.Get(m_o2TclkHigh);
                int iExponentL = brTCKDEC_EXPONENT.Get(m_o2TclkLow);

                int iPreDivide = ((((1 << iExponentH) - 1) << 8) + ((iMantissaH + 1) * (1 << iExponentH)) + iExponentH);
                int iPostDivide = ((((1 << iExponentL) - 1) << 8) + ((iMantissaL + 1) * (1 << iExponentL)) + iExponentL);

                return (m_f8Jclk / (iPreDivide + iPostDivide));
            }
            set {
                int iPreDivide;
                int iPostDivide;
                int iPreMantissa;
                int iPreExponent;
                int iPostMantissa;
                int iPostExponent;
                // The total period in Jclk cycles is split using the duty cycle read back from the
                // current registers, so the high/low proportion is kept while the period changes.
                // TclkDutyCycle returns a whole percent, so the split can drift slightly with each
                // call. For example, 10 MHz at 50 % gives 10 cycles, split 5 and 5.
                iPreDivide = (int)Math.Round((m_f8Jclk / value) * (TclkDutyCycle/100.0));
                iPostDivide = (int)Math.Round((m_f8Jclk / value) * (1.0 - (TclkDutyCycle/100.0)));

                // Picks the smallest exponent whose threshold is above the divider. For example,
                // 200 cycles is below 0x100 and gets exponent 0, while 500 cycles is below 0x301
                // but not 0x100 and gets exponent 1. Dividers of 0x7FFF0E or more get the largest
                // exponent, 15.
                iPreExponent = iPreDivide < 0x100 ? 0 : iPreDivide < 0x301 ? 1 : iPreDivide < 0x702 ? 2 : iPreDivide < 0xF03 ? 3 : iPreDivide < 0x1F04 ? 4 :
                        iPreDivide < 0x3F05 ? 5 : iPreDivide < 0x7F06 ? 6 : iPreDivide < 0xFF07 ? 7 : iPreDivide < 0x1FF08 ? 8 : iPreDivide < 0x3FF09 ? 9 :
                        iPreDivide < 0x7FF0A ? 10 : iPreDivide < 0xFFF0B ? 11 : iPreDivide < 0x1FFF0C ? 12 : iPreDivide < 0x3FFF0D ? 13 : iPreDivide < 0x7FFF0E ? 14 : 15;

                iPostExponent = iPostDivide < 0x100 ? 0 : iPostDivide < 0x301 ? 1 : iPostDivide < 0x702 ? 2 : iPostDivide < 0xF03 ? 3 : iPostDivide < 0x1F04 ? 4 :
                        iPostDivide < 0x3F05 ? 5 : iPostDivide < 0x7F06 ? 6 : iPostDivide < 0xFF07 ? 7 : iPostDivide < 0x1FF08 ? 8 : iPostDivide < 0x3FF09 ? 9 :
                        iPostDivide < 0x7FF0A ? 10 : iPostDivide < 0xFFF0B ? 11 : iPostDivide < 0x1FFF0C ? 12 : iPostDivide < 0x3FFF0D ? 13 : iPostDivide < 0x7FFF0E ? 14 : 15;

                // Inverts the phase formula with integer division, which drops any remainder. For
                // example, 500 cycles with exponent 1 gives (500 − 256 − 1) / 2 − 1 = 120, which
                // reads back as 256 + 121 × 2 + 1 = 499. A 100 kHz request at 50 % (500 + 500
                // cycles) therefore ends at 998 cycles, about 100.2 kHz.
                iPreMantissa = ((iPreDivide - (0x100 * ((1 << iPreExponent) - 1)) - iPreExponent) / (1 << iPreExponent)) - 1;
                iPostMantissa = ((iPostDivide - (0x100 * ((1 << iPostExponent) - 1)) - iPostExponent) / (1 << iPostExponent)) - 1;

                // The High word receives the pre-divide and the Low word the post-divide, the same
                // pairing that both getters read. Keep the two in step if either side changes.
                brTCKDEC_MANTISSA.Set(ref m_o2TclkHigh, (ushort)iPreMantissa);
                brTCKDEC_MANTISSA.Set(ref m_o2TclkLow, (ushort)iPostMantissa);

                brTCKDEC_EXPONENT.Set(ref m_o2TclkHigh, (ushort)iPreExponent);
                brTCKDEC_EXPONENT.Set(ref m_o2TclkLow, (ushort)iPostExponent);
            }
        }

        [ConfigItemUI(EValuePresentation.ProgressBar)]
        public double TclkDutyCycle {
            get {
                int iMantissaH = brTCKDEC_MANTISSA.Get(m_o2TclkHigh);
                int iMantissaL = brTCKDEC_MANTISSA.Get(m_o2TclkLow);
                int iExponentH = brTCKDEC_EXPONENT.Get(m_o2TclkHigh);
                int iExponentL = brTCKDEC_EXPONENT.Get(m_o2TclkLow);

                int iPreDivide = (((1 << iExponentH) - 1) << 8) + ((iMantissaH + 1) * (1 << iExponentH)) + iExponentH;
                int iPostDivide = (((1 << iExponentL) - 1) << 8) + ((iMantissaL + 1) * (1 << iExponentL)) + iExponentL;

                // Uses integer arithmetic, so the result is a whole percent rounded down. For
                // example, phases of 5 and 6 cycles give 500 / 11 = 45, not 45.45.
                return 100*iPreDivide / (iPreDivide + iPostDivide);

            }
            set {
                // Reads the current rate first so the period is kept while only the split changes.
                // The rest mirrors the TclkRate setter, with value as the percentage.
                double tclkRate = TclkRate;
                int iPreDivide;
                int iPostDivide;
                int iPreMantissa;
                int iPreExponent;
                int iPostMantissa;
                int iPostExponent;
                // For example, at 10 MHz (10 cycles) and 30 %, pre = 3 and post = 7, both with
                // exponent 0, so the mantissas are 2 and 6.
                iPreDivide = (int)Math.Round((m_f8Jclk / tclkRate) * (value / 100.0));
                iPostDivide = (int)Math.Round((m_f8Jclk / tclkRate) * (1.0 - (value / 100.0)));

                iPreExponent = iPreDivide < 0x100 ? 0 : iPreDivide < 0x301 ? 1 : iPreDivide < 0x702 ? 2 : iPreDivide < 0xF03 ? 3 : iPreDivide < 0x1F04 ? 4 :
                        iPreDivide < 0x3F05 ? 5 : iPreDivide < 0x7F06 ? 6 : iPreDivide < 0xFF07 ? 7 : iPreDivide < 0x1FF08 ? 8 : iPreDivide < 0x3FF09 ? 9 :
                        iPreDivide < 0x7FF0A ? 10 : iPreDivide < 0xFFF0B ? 11 : iPreDivide < 0x1FFF0C ? 12 : iPreDivide < 0x3FFF0D ? 13 : iPreDivide < 0x7FFF0E ? 14 : 15;

                iPostExponent = iPostDivide < 0x100 ? 0 : iPostDivide < 0x301 ? 1 : iPostDivide < 0x702 ? 2 : iPostDivide < 0xF03 ? 3 : iPostDivide < 0x1F04 ? 4 :
                        iPostDivide < 0x3F05 ? 5 : iPostDivide < 0x7F06 ? 6 : iPostDivide < 0xFF07 ? 7 : iPostDivide < 0x1FF08 ? 8 : iPostDivide < 0x3FF09 ? 9 :
                        iPostDivide < 0x7FF0A ? 10 : iPostDivide < 0xFFF0B ? 11 : iPostDivide < 0x1FFF0C ? 12 : iPostDivide < 0x3FFF0D ? 13 : iPostDivide < 0x7FFF0E ? 14 : 15;

                iPreMantissa = ((iPreDivide - (0x100 * ((1 << iPreExponent) - 1)) - iPreExponent) / (1 << iPreExponent)) - 1;
                iPostMantissa = ((iPostDivide - (0x100 * ((1 << iPostExponent) - 1)) - iPostExponent) / (1 << iPostExponent)) - 1;

                brTCKDEC_MANTISSA.Set(ref m_o2TclkHigh, (ushort)iPreMantissa);
                brTCKDEC_MANTISSA.Set(ref m_o2TclkLow, (ushort)iPostMantissa);

                brTCKDEC_EXPONENT.Set(ref m_o2TclkHigh, (ushort)iPreExponent);
                brTCKDEC_EXPONENT.Set(ref m_o2TclkLow, (ushort)iPostExponent);
            }
        }

        [ConfigItemUI]
        public bool SyncTclk {
            get { return m_bSyncTclk; }
            set {
                m_bSyncTclk = value;
                m_o4LastInitUpdate++;
            }
        }

        [ConfigItemUI]
        public bool FreeRunningTclk {
            get { return m_bFreeRunningTclk; }
            set {
                m_o4LastInitUpdate++;
                m_bFreeRunningTclk = value;
            }
        }

        [ConfigItemUI]
        public bool AssertTrstOnTlr {
            get {
                return m_bTrstOnTlr;
            }
            set {
                m_o4LastInitUpdate++;
                m_bTrstOnTlr = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDownList)]
        public int TdoDeskew {
            // Stored values 0..14 are returned unchanged, and 15 reads as −1 (15 − 16).
            get { return m_o1TdoDeskew < 15 ? m_o1TdoDeskew : m_o1TdoDeskew - 16; }
            // Negative inputs store 15 and inputs above 14 store 14, so the property spans −1..14.
            // For example, −5 stores 15 and reads back −1, while 20 reads back 14. This setter
            // does not bump m_o4LastInitUpdate.
            set { m_o1TdoDeskew = (byte)(value < 0 ? 15 : (value > 14 ? 14 : value)); }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDownList)]
        public int TdiFill {
            get { return m_o1TdiFill; }
            set {
                // Any nonzero input stores 1, so 7 reads back as 1. Only 0 and 1 ever appear here.
                m_o1TdiFill = 0;
                if (value != 0) {
                    m_o1TdiFill = 1;
                }
            }
        }

        [ConfigItemUI]
        public bool JtagEnabled {
            get {
                return m_bJtagEnabled;
            }
            set {
                m_o4LastInitUpdate++;
                m_bJtagEnabled = value;
            }
        }

        [ConfigItemUI]
        public EPinsNotWired PinsNotWired {
            get { return m_ePinsNotWired; }
            set {
                m_o4LastInitUpdate++;
                m_ePinsNotWired = value;
            }
        }

        [Flags]
        public enum EPinsNotWired
        {
            /// <summary>
            /// Flag values combine by OR. All is 31, the OR of the five pin bits, and None clears
            /// them all.
            /// </summary>
            None = 0,
            Prdy = 1,
            Preq = 2,
            Dbr = 4,
            Reset = 8,
            PwrGood = 16,
            All = Prdy | Preq | Dbr | Reset | PwrGood

        }

        [ConfigItemUI]
        public bool DbrPinNotWired {
            get {
                // The pin helpers read and write through the PinsNotWired property, so each set
                // bumps m_o4LastInitUpdate once and leaves the other flags alone. For example,
                // with Prdy set (1), setting DbrPinNotWired to true gives 5, and setting it to
                // false returns to 1.
                return ((PinsNotWired & EPinsNotWired.Dbr) == EPinsNotWired.Dbr);
            }
            set {
                if (value) {
                    PinsNotWired |= EPinsNotWired.Dbr;
                } else {
                    PinsNotWired &= ~EPinsNotWired.Dbr;
                }
            }
        }

        [ConfigItemUI]
        public bool PrdyPinNotWired {
            get {
                return ((PinsNotWired & EPinsNotWired.Prdy) == EPinsNotWired.Prdy);
            }
            set {
                if (value) {
                    PinsNotWired |= EPinsNotWired.Prdy;
                } else {
                    PinsNotWired &= ~EPinsNotWired.Prdy;
                }
            }
        }

        [ConfigItemUI]
        public bool PreqPinNotWired {
            get {
                return ((PinsNotWired & EPinsNotWired.Preq) == EPinsNotWired.Preq);
            }
            set {
                if (value) {
                    PinsNotWired |= EPinsNotWired.Preq;
                } else {
                    PinsNotWired &= ~EPinsNotWired.Preq;
                }
            }
        }

        [ConfigItemUI]
        public bool ResetPinNotWired {
            get {
                return ((PinsNotWired & EPinsNotWired.Reset) == EPinsNotWired.Reset);
            }
            set {
                if (value) {
                    PinsNotWired |= EPinsNotWired.Reset;
                } else {
                    PinsNotWired &= ~EPinsNotWired.Reset;
                }
            }
        }

        [ConfigItemUI]
        public bool PwrGoodPinNotWired {
            get {
                return ((PinsNotWired & EPinsNotWired.PwrGood) == EPinsNotWired.PwrGood);
            }
            set {
                if (value) {
                    PinsNotWired |= EPinsNotWired.PwrGood;
                } else {
                    PinsNotWired &= ~EPinsNotWired.PwrGood;
                }
            }
        }

        [ConfigItemUI]
        public uint JtagMemoryScanDelay {
            get {
                return m_iJtagMemoryScanDelay;
            }
            set {
                // 0 is raised to 1, so the stored delay is never zero.
                if (value < 1) {
                    value = 1;
                }
                m_o4LastInitUpdate++;
                m_iJtagMemoryScanDelay = value;
            }
        }

        [ConfigItemUI]
        public bool JtagForceMemoryScanDelay {
            get { return m_bJtagForceMemoryScanDelay; }
            set {
                m_o4LastInitUpdate++;
                m_bJtagForceMemoryScanDelay = value;
            }
        }

        [ConfigItemUI]
        public uint JtagPollingInterval {
            get {
                return m_iJtagPollingInterval;
            }
            set {
                m_o4LastInitUpdate++;
                m_iJtagPollingInterval = value;
            }
        }

        [ConfigItemUI]
        public bool I2cEnabled {
            get {
                return m_bI2cEnabled;
            }
            set {
                m_o4LastInitUpdate++;
                m_bI2cEnabled = value;
            }
        }

        [ConfigItemUI]
        public bool ObsAbEnabled {
            get {
                return m_bObsAbEnabled;
            }
            set {
                m_o4LastInitUpdate++;
                m_bObsAbEnabled = value;
            }
        }

        [ConfigItemUI]
        public bool ObsCdEnabled {
            get {
                return m_bObsCdEnabled;
            }
            set {
                m_o4LastInitUpdate++;
                m_bObsCdEnabled = value;
            }
        }

        /// <summary>
        /// The Disconnect properties expose the m_bTristate fields under another name.
        /// GetNewSettings refers to them by property name, and PendingHooksWrites by hook keys that
        /// spell the bank as ObsAB or ObsCD. A rename has to follow all three spellings.
        /// </summary>
        [ConfigItemUI]
        public bool DisconnectObsAbDataAtReset {
            get { return m_bTristateObsAbDataAtReset; }
            set {
                m_o4LastInitUpdate++;
                m_bTristateObsAbDataAtReset = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsAbFnAtReset
        {
            get { return m_bTristateObsAbFnAtReset; }
            set
            {
                m_o4LastInitUpdate++;
                m_bTristateObsAbFnAtReset = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsAbAtPowerLoss {
            get {
                return m_bTristateObsAbAtPowerLoss;
            }
            set {
                m_o4LastInitUpdate++;
                m_bTristateObsAbAtPowerLoss = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsCdDataAtReset {
            get { return m_bTristateObsCdDataAtReset; }
            set {
                m_o4LastInitUpdate++;
                m_bTristateObsCdDataAtReset = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsCdFnAtReset {
            get { return m_bTristateObsCdFnAtReset; }
            set {
                m_o4LastInitUpdate++;
                m_bTristateObsCdFnAtReset = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsAbDataAtSleepStall
        {
            get { return m_bTristateObsAbDataAtSleepStall; }
            set
            {
                m_o4LastInitUpdate++;
                m_bTristateObsAbDataAtSleepStall = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsAbFnAtSleepStall
        {
            get { return m_bTristateObsAbFnAtSleepStall; }
            set
            {
                m_o4LastInitUpdate++;
                m_bTristateObsAbFnAtSleepStall = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsCdDataAtSleepStall
        {
            get { return m_bTristateObsCdDataAtSleepStall; }
            set
            {
                m_o4LastInitUpdate++;
                m_bTristateObsCdDataAtSleepStall = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsCdFnAtSleepStall
        {
            get { return m_bTristateObsCdFnAtSleepStall; }
            set
            {
                m_o4LastInitUpdate++;
                m_bTristateObsCdFnAtSleepStall = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectObsCdAtPowerLoss {
            get {
                return m_bTristateObsCdAtPowerLoss;
            }
            set {
                m_o4LastInitUpdate++;
                m_bTristateObsCdAtPowerLoss = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectJtagAtSleepStall {
            get { return m_bTristateJtagAtSleepStall; }
            set {
                m_o4LastInitUpdate++;
                m_bTristateJtagAtSleepStall = value;
            }
        }
        [ConfigItemUI]
        public bool DisconnectJtagAtPowerLoss {
            get {
                return m_bTristateJtagAtPowerLoss;
            }
            set {
                m_o4LastInitUpdate++;
                m_bTristateJtagAtPowerLoss = value;
            }
        }

        [ConfigItemUI]
        public bool DisconnectI2cAtPowerLoss {
            get {
                return m_bTristateI2cAtPowerLoss;
            }
            set {
                m_o4LastInitUpdate++;
                m_bTristateI2cAtPowerLoss = value;
            }
        }

        [ConfigItemUI]
        public bool EnableObsAbFnTermination {
            get {
                return m_bEnableObsAbFnTermination;
            }
            set {
                m_o4LastInitUpdate++;
                m_bEnableObsAbFnTermination = value;
            }
        }

        [ConfigItemUI]
        public bool EnableObsCdFnTermination {
            get {
                return m_bEnableObsCdFnTermination;
            }
            set {
                m_o4LastInitUpdate++;
                m_bEnableObsCdFnTermination = value;
            }
        }

        [ConfigItemUI]
        public bool EnableObsAbDataTermination {
            get {
                return m_bEnableObsAbDataTermination;
            }
            set {
                m_o4LastInitUpdate++;
                m_bEnableObsAbDataTermination = value;
            }
        }

        [ConfigItemUI]
        public bool EnableObsCdDataTermination {
            get {
                return m_bEnableObsCdDataTermination;
            }
            set {
                m_o4LastInitUpdate++;
                m_bEnableObsCdDataTermination = value;
            }
        }

        [ConfigItemUI]
        public bool EnableRunControlObsFnA {
            get {
                return m_EnableRunControlObsFnA;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnableRunControlObsFnA = value;
            }
        }

        [ConfigItemUI]
        public bool EnableRunControlObsFnB {
            get {
                return m_EnableRunControlObsFnB;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnableRunControlObsFnB = value;
            }
        }

        [ConfigItemUI]
        public bool EnableRunControlObsFnC {
            get {
                return m_EnableRunControlObsFnC;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnableRunControlObsFnC = value;
            }
        }

        [ConfigItemUI]
        public bool EnableRunControlObsFnD {
            get {
                return m_EnableRunControlObsFnD;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnableRunControlObsFnD = value;
            }
        }

        [ConfigItemUI]
        public bool EnablePrdyReportingObsFnA {
            get {
                return m_EnablePrdyReportingObsFnA;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnablePrdyReportingObsFnA = value;
            }
        }

        [ConfigItemUI]
        public bool EnablePrdyReportingObsFnB {
            get {
                return m_EnablePrdyReportingObsFnB;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnablePrdyReportingObsFnB = value;
            }
        }

        [ConfigItemUI]
        public bool EnablePrdyReportingObsFnC {
            get {
                return m_EnablePrdyReportingObsFnC;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnablePrdyReportingObsFnC = value;
            }
        }

        [ConfigItemUI]
        public bool EnablePrdyReportingObsFnD {
            get {
                return m_EnablePrdyReportingObsFnD;
            }
            set {
                m_o4LastInitUpdate++;
                m_EnablePrdyReportingObsFnD = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankA {
            get {
                return m_ObsSkewBankA;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankA = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankB {
            get {
                return m_ObsSkewBankB;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankB = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankC {
            get {
                return m_ObsSkewBankC;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankC = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankD {
            get {
                return m_ObsSkewBankD;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankD = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankAB {
            get {
                return m_ObsSkewBankAB;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankAB = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankCD {
            get {
                return m_ObsSkewBankCD;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankCD = value;
            }
        }

        [ConfigItemUI(EValuePresentation.ComboDropDown)]
        public uint? ObsSkewBankABCD {
            get {
                return m_ObsSkewBankABCD;
            }
            set {
                m_o4LastInitUpdate++;
                m_ObsSkewBankABCD = value;
            }
        }


        [ConfigItemUI]
        public uint NumberOfObsGroups {
            get {
                return m_NumberObsGroups;
            }
            set {
                m_o4LastInitUpdate++;
                // Values other than 1, 2 or 4 are ignored, yet the counter above is still
                // incremented. For example, setting 3 keeps the previous group count.
                if (value == 1 || value == 2 || value == 4) {
                    m_NumberObsGroups = value;
                }
            }
        }

        [ConfigItemUI]
        public EPRDYOverloadModeOptions PRDYOverloadMode {
            get {
                return m_ePRDYOverloadMode;
            }
            set {
                m_o4LastInitUpdate++;
                m_ePRDYOverloadMode = value;
            }
        }
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        static CScanHwRdpi() {
            // Reassigns every mask with the same arguments as its field initializer. Static field
            // initializers run before the static constructor body, so these assignments are the
            // values that remain; a layout change made only in the initializer would have no
            // effect.
            brI2C_ADDR_CNT = new BitField32(6, 2);		//< Number of address bytes

            brI2C_DATA_LENGTH = new BitField32(4, 2);		//< See I2C.C_I2C_DATA_WIDTH enumeration in LineBeast.h
            brI2C_TRANS_CTRL = new BitField32(0, 2);		//< See I2C.C_CYCLE_TYPE enumeration in LineBeast.h
            brSCI_TMS = new BitField32(0, 4);
            brSCI_WR = new BitField32(4, 1);
            brSCI_RD = new BitField32(5, 1);
            brSCI_CMD = new BitField32(4, 2);		//< Compressed : See SCI_REGS.SCI_CMD_VAL enumeration in LineBeast.h
            brSCI_BYTE_CFG = new BitField32(6, 2);		//< Compressed : See SCI_REGS.SCI_BYTE_CONFIG_DESC enumeration in LineBeast.h
            brSDC = new BitField32(8, 24);		//< Variable length
            brEXT_FILL = new BitField32(4, 2);		//< See JtagLib.EExtMemFillRatio enumeration in LineBeast.h
            brEXT_END = new BitField32(6, 2);		//< See JtagLib.EEFillEndField enumeration in LineBeast.h
            brCNTRL_GO = new BitField16(0, 1);
            brCNTRL_TCK0 = new BitField16(1, 1);
            brCNTRL_TCK1 = new BitField16(2, 1);
            brCNTRL_TRST = new BitField16(3, 1);
            brCNTRL_LOOPBK = new BitField16(4, 1);
            brCNTRL_RSTCFG = new BitField16(5, 1);
            brCNTRL_INVPAD = new BitField16(6, 1);
            brTCKDEC_MANTISSA = new BitField16(0, 8);
            brTCKDEC_EXPONENT = new BitField16(8, 4);
            brTCKDEC_MODE = new BitField16(12, 3);
            brTCKDEC_SYNCBCLK = new BitField16(15, 1);
        }


        //---------------------------------------------------------------
        /// 
        /// CScanHwRdpi constructor
        /// 
        //---------------------------------------------------------------
        public CScanHwRdpi(DebugPortInterfaceType interfaceType) {
            // The interface type stays fixed for the life of the instance and selects which
            // settings GetNewSettings offers and which keys PendingHooksWrites emits. All other
            // members start at their field defaults.
            this.m_interfaceType = interfaceType;
        }

        //---------------------------------------------------------------
        public IConfigItem[] GetNewSettings() {
            // Builds one ConfigItem per exposed property, naming the property by string, so
            // renaming a property means changing its string here. The unit is "V", "Hz", "%" or
            // null. An interface type matched by none of the branches returns an empty array.
            List<IConfigItem> acis = new List<IConfigItem>();
            // Both JTAG chains get the same list. Each chain has its own instance, so the same
            // property names refer to separate fields.
            if (this.m_interfaceType == DebugPortInterfaceType.JtagChain0 || this.m_interfaceType == DebugPortInterfaceType.JtagChain1) {
                acis.Add(new ConfigItem(this, "JtagEnabled", null, "The master enable control for BOTH JTag chains.  False => Isolate the JTag pins on the Pod."));
                acis.Add(new ConfigItem(this, "DisconnectJtagAtPowerLoss", null, "Disconnect the JTag interface from the target during target Powerloss."));
                acis.Add(new ConfigItem(this, "DisconnectJtagAtSleepStall", null, "Disconnect the JTag interface from the target during target SleepStall (C10)."));
                acis.Add(new ConfigItem(this, "TapVoltageOvrd", "V", "The drive voltage for this chain.  Must also enable TapVoltageOvrdEnable."));
                acis.Add(new ConfigItem(this, "TapVoltageOvrdEnable", null, "Selects between TapVoltageOvrd (true) and TapVoltageTracking (false)."));
                acis.Add(new ConfigItem(this, "TclkRate", "Hz", "The default TCK rate for this chain"));
                acis.Add(new ConfigItem(this, "TclkDutyCycle", "%", "The TCLK duty cycle"));
                acis.Add(new ConfigItem(this, "SyncTclk", null, "Is the TCLK based off of the target's BCLK (rather than the internal HW clock)"));
                acis.Add(new ConfigItem(this, "TdoRefVoltage", "%", "The TDO recovery reference voltage"));
                acis.Add(new ConfigItem(this, "TclkEdgeRate", null, "The TClk Edge Rate.  0=Slow, 1=Medium, 2=Fast"));
                acis.Add(new ConfigItem(this, "TmsRate", null, "The TMS edge speed.  0=Slow, 1=Fast"));
                acis.Add(new ConfigItem(this, "FreeRunningTclk", null, "Keeps TCLK running constantly, even when JTAG is not actively being used."));
                acis.Add(new ConfigItem(this, "AssertTrstOnTlr", null, "Determines whether to assert TRST whenever transitioning to the TLR state"));
                acis.Add(new ConfigItem(this, "TdoDeskew", null, "TDO Recovery Skew Control. -1 to 14."));
                acis.Add(new ConfigItem(this, "TdiFill", null, "TDI Fill value for shifts that do not specify a value (like reads).  Must be 0 or 1."));
            } else if (this.m_interfaceType == DebugPortInterfaceType.I2C) {
                acis.Add(new ConfigItem(this, "I2cEnabled", null, "The master enable control for I2C.  False => Isolate the I2C pins on the Pod."));
                acis.Add(new ConfigItem(this, "DisconnectI2cAtPowerLoss", null, "Disconnect the JTag interface from the target during target Powerloss."));
            } else if (this.m_interfaceType == DebugPortInterfaceType.OBS) {
                acis.Add(new ConfigItem(this, "ObsAbEnabled", null, "The master enable control for ObsAB Bank.  False => Isolate the ObsAB pins on the Pod."));
                acis.Add(new ConfigItem(this, "ObsCdEnabled", null, "The master enable control for ObsCD Bank.  False => Isolate the ObsCD pins on the Pod."));
                acis.Add(new ConfigItem(this, "DisconnectObsAbAtPowerLoss", null, "Disconnect the ObsAB interface from the target during target Powerloss."));
                acis.Add(new ConfigItem(this, "DisconnectObsCdAtPowerLoss", null, "Disconnect the ObsCD interface from the target during target Powerloss."));

                acis.Add(new ConfigItem(this, "DisconnectObsAbDataAtReset", null, "Disconnect the ObsAB Data interface from the target while Reset is asserted, continuing 80us afterwards."));
                acis.Add(new ConfigItem(this, "DisconnectObsCdDataAtReset", null, "Disconnect the ObsCD Data interface from the target while Reset is asserted, continuing 80us afterwards."));
                acis.Add(new ConfigItem(this, "DisconnectObsAbFnAtReset", null, "Disconnect the ObsAB FN interface from the target while Reset is asserted, continuing 80us afterwards."));
                acis.Add(new ConfigItem(this, "DisconnectObsCdFnAtReset", null, "Disconnect the ObsCD FN interface from the target while Reset is asserted, continuing 80us afterwards."));

                acis.Add(new ConfigItem(this, "DisconnectObsAbDataAtSleepStall", null, "Disconnect the ObsAB Data interface from the target while SleepStall (C10) is asserted."));
                acis.Add(new ConfigItem(this, "DisconnectObsAbFnAtSleepStall", null, "Disconnect the ObsAB Fn interface from the target while SleepStall (C10) is asserted."));
                acis.Add(new ConfigItem(this, "DisconnectObsCdDataAtSleepStall", null, "Disconnect the ObsCd Data interface from the target while SleepStall (C10) is asserted."));
                acis.Add(new ConfigItem(this, "DisconnectObsCdFnAtSleepStall", null, "Disconnect the ObsCd Fn interface from the target while SleepStall (C10) is asserted."));

                acis.Add(new ConfigItem(this, "ObsAbRefVoltage", "%", "The OBS bank AB read recovery reference voltage"));
                acis.Add(new ConfigItem(this, "ObsCdRefVoltage", "%", "The OBS bank CD read recovery reference voltage"));
                acis.Add(new ConfigItem(this, "PtiHeaderEnable", null, "Enable PTI Header with timestamp report in write back data"));
                acis.Add(new ConfigItem(this, "PtiClockEnable", null, "Use the clock enable signal for PTI"));
                acis.Add(new ConfigItem(this, "EnableObsAbFnTermination", null, "Enable 50 ohm pull-up resistors on ObsAB FN pins."));
                acis.Add(new ConfigItem(this, "EnableObsCdFnTermination", null, "Enable 50 ohm pull-up resistors on ObsCD FN pins."));
                acis.Add(new ConfigItem(this, "EnableObsAbDataTermination", null, "Enable 50 ohm pull-up resistors on ObsAB Data pins."));
                acis.Add(new ConfigItem(this, "EnableObsCdDataTermination", null, "Enable 50 ohm pull-up resistors on ObsCD Data pins."));
                acis.Add(new ConfigItem(this, "EnableRunControlObsFnA", null, "Enable PREQ and PRDY functions on ObsFN Bank A"));
                acis.Add(new ConfigItem(this, "EnableRunControlObsFnB", null, "Enable PREQ and PRDY functions on ObsFN Bank B"));
                acis.Add(new ConfigItem(this, "EnableRunControlObsFnC", null, "Enable PREQ and PRDY functions on ObsFN Bank C"));
                acis.Add(new ConfigItem(this, "EnableRunControlObsFnD", null, "Enable PREQ and PRDY functions on ObsFN Bank D"));

                acis.Add(new ConfigItem(this, "EnablePrdyReportingObsFnA", null, "Enable PRDY Event reporting on ObsFN Bank A (will not fuction if RunControl is not enabled)"));
                acis.Add(new ConfigItem(this, "EnablePrdyReportingObsFnB", null, "Enable PRDY Event reporting on ObsFN Bank B (will not fuction if RunControl is not enabled)"));
                acis.Add(new ConfigItem(this, "EnablePrdyReportingObsFnC", null, "Enable PRDY Event reporting on ObsFN Bank C (will not fuction if RunControl is not enabled)"));
                acis.Add(new ConfigItem(this, "EnablePrdyReportingObsFnD", null, "Enable PRDY Event reporting on ObsFN Bank D (will not fuction if RunControl is not enabled)"));

                acis.Add(new ConfigItem(this, "NumberOfObsGroups", null, "The number of Obs Bank groups to create during Autoconfig.  Must be 1, 2, or 4."));
                acis.Add(new ConfigItem(this, "PRDYOverloadMode", null, "Enables special power managment features for the PRDY pin."));
                // The skew items offered follow the group count at the time of this call, so
                // changing NumberOfObsGroups changes the list only on the next call.
                if (this.m_NumberObsGroups == 4) {
                    acis.Add(new ConfigItem(this, "ObsSkewBankA", null, "Obs A Recovery Skew value"));
                    acis.Add(new ConfigItem(this, "ObsSkewBankB", null, "Obs B Recovery Skew value"));
                    acis.Add(new ConfigItem(this, "ObsSkewBankC", null, "Obs C Recovery Skew value"));
                    acis.Add(new ConfigItem(this, "ObsSkewBankD", null, "Obs D Recovery Skew value"));
                } else if (this.m_NumberObsGroups == 2) {
                    acis.Add(new ConfigItem(this, "ObsSkewBankAB", null, "Obs AB Recovery Skew value"));
                    acis.Add(new ConfigItem(this, "ObsSkewBankCD", null, "Obs CD Recovery Skew value"));
                } else if (this.m_NumberObsGroups == 1) {
                    acis.Add(new ConfigItem(this, "ObsSkewBankABCD", null, "Obs ABCD Recovery Skew value"));
                }
            } else if (this.m_interfaceType == DebugPortInterfaceType.Pins) {
                // The Pins interface is the only one that offers the hook voltages, the power-good
                // pulse timing, the not-wired pin flags and the JTAG-only delays.
                acis.Add(new ConfigItem(this, "Hook0RefVoltage", "V", "The hook0 reference voltage"));
                acis.Add(new ConfigItem(this, "Hook1RefVoltage", "V", "The hook1 reference voltage"));
                acis.Add(new ConfigItem(this, "Hook2RefVoltage", "V", "The hook2 reference voltage"));
                acis.Add(new ConfigItem(this, "Hook3RefVoltage", "V", "The hook3 reference voltage"));
                acis.Add(new ConfigItem(this, "Hook6RefVoltage", "V", "The hook6 reference voltage"));
                acis.Add(new ConfigItem(this, "Hook7RefVoltage", "V", "The hook7 reference voltage"));
                acis.Add(new ConfigItem(this, "PulsePwrGoodCount", null, "The amount of time to hold the power button for to do a power on.  Units(ns)"));
                acis.Add(new ConfigItem(this, "PulsePwrGoodHookPin", null, "The pin used to signal a power button push.  Units(none)"));
                acis.Add(new ConfigItem(this, "PulsePwrGoodSleep", null, "The amount of time to to wait before polling for power on messages.  Units(ms)"));
                acis.Add(new ConfigItem(this, "PulsePwrGoodTimeOut", null, "The amount of time to to wait for power on messages before reporting a problem.  Units(ms)"));
                acis.Add(new ConfigItem(this, "DbrPinNotWired", null, "Sets if the DBR pin is wired on this debug port."));
                acis.Add(new ConfigItem(this, "PreqPinNotWired", null, "Sets if the PREQ pin is wired on this debug port."));
                acis.Add(new ConfigItem(this, "PrdyPinNotWired", null, "Sets if the PRDY pin is wired on this debug port."));
                acis.Add(new ConfigItem(this, "ResetPinNotWired", null, "Sets if the RESET pin is wired on this debug port."));
                acis.Add(new ConfigItem(this, "PwrGoodPinNotWired", null, "Sets if the PWRGOOD pin is wired on this debug port."));
                acis.Add(new ConfigItem(this, "JtagMemoryScanDelay", null, "When running in JTAG only mode, what is the memory scan delay?"));
                acis.Add(new ConfigItem(this, "JtagForceMemoryScanDelay", null, "Force memory scan delays instead of triggered scans"));
                acis.Add(new ConfigItem(this, "JtagPollingInterval", null, "When running in JTAG only mode, what is the polling interval?"));
            }
            return acis.ToArray();
        }

        #region Hooks Settings

        public Dictionary<string, BitData> PendingHooksWrites() {
            // Returns a new dictionary on each call. In each BitData, the first argument is the
            // bit width and the second is the value. The method only reads fields and does not
            // touch m_o4LastInitUpdate.
            Dictionary<string, BitData> dict = new Dictionary<string, BitData>();

            if (this.m_interfaceType == DebugPortInterfaceType.JtagChain0 || this.m_interfaceType == DebugPortInterfaceType.JtagChain1) {

                // Booleans become 1-bit entries holding 1 for true, and raw voltage bytes are
                // widened into 16-bit entries without rescaling.
                dict["TapVoltageOvrdEnable"] = m_bTapVoltageOvrdEnable ? new BitData(1, 1) : new BitData(1, 0);
                dict["TapVoltageOvrd"] = new BitData(16, m_o1TapVoltageOvrd);
                dict["TdoRefVoltage"] = new BitData(16, m_o1TdoRefVoltage);
                dict["EnableJtag"] = m_bJtagEnabled ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectJtagAtPowerLoss"] = m_bTristateJtagAtPowerLoss ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectJtagAtSleepStall"] = m_bTristateJtagAtSleepStall ? new BitData(1, 1) : new BitData(1, 0);
                dict["TmsRateFast"] = new BitData(1, m_o1TmsRate);
                // The raw deskew byte is sent, so a TdoDeskew of −1 goes out as 15.
                dict["TdoSkew"] = new BitData(16, m_o1TdoDeskew);
            }
            // This if starts a new chain. JtagChain0 adds the chain 0 TCK keys and JtagChain1 adds the
            // chain 1 keys. Only other interface types reach the OBS, Pins and I2C branches.
            if (this.m_interfaceType == DebugPortInterfaceType.JtagChain0) {
                // The key prefix follows the chain, so the shared m_o1TclkEdgewRate and
                // m_bFreeRunningTclk fields become either Tck0 or Tck1 hooks. The 2-bit width
                // holds the edge rates 0..2.
                dict["Tck0EdgeRate"] = new BitData(2, m_o1TclkEdgewRate);
                dict["Tck0FreeRunning"] = m_bFreeRunningTclk ? new BitData(1, 1) : new BitData(1, 0);
            }
            else if (m_interfaceType == DebugPortInterfaceType.JtagChain1)
            {
                dict["Tck1EdgeRate"] = new BitData(2, m_o1TclkEdgewRate);
                dict["Tck1FreeRunning"] = m_bFreeRunningTclk ? new BitData(1, 1) : new BitData(1, 0);
            }
            else if (this.m_interfaceType == DebugPortInterfaceType.OBS) {
                dict["ObsAbRefVoltage"] = new BitData(16, m_o1ObsAbRefVoltage);
                dict["ObsCdRefVoltage"] = new BitData(16, m_o1ObsCdRefVoltage);
                // Here true is written as 0 and false as 1, the reverse of every other boolean in
                // this method. A PtiHeaderEnable of true therefore sends 0.
                dict["PtiHeaderEnable"] = m_bPtiHeaderEnable ? new BitData(1, 0) : new BitData(1, 1);
                dict["PtiClockEnable"] = m_bPtiClockEnable ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsCDDataAtReset"] = m_bTristateObsCdDataAtReset ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsABDataAtReset"] = m_bTristateObsAbDataAtReset ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsCDFnAtReset"] = m_bTristateObsCdFnAtReset ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsABFnAtReset"] = m_bTristateObsAbFnAtReset ? new BitData(1, 1) : new BitData(1, 0);

                dict["DisconnectObsABDataAtSleepStall"] = m_bTristateObsAbDataAtSleepStall ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsABFnAtSleepStall"] = m_bTristateObsAbFnAtSleepStall ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsCDDataAtSleepStall"] = m_bTristateObsCdDataAtSleepStall ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsCDFnAtSleepStall"] = m_bTristateObsCdFnAtSleepStall ? new BitData(1, 1) : new BitData(1, 0);

                dict["DisconnectObsCDAtPowerLoss"] = m_bTristateObsCdAtPowerLoss ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectObsABAtPowerLoss"] = m_bTristateObsAbAtPowerLoss ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableObsAB"] = m_bObsAbEnabled ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableObsCD"] = m_bObsCdEnabled ? new BitData(1, 1) : new BitData(1, 0);

                dict["EnableObsAbFnTermination"] = m_bEnableObsAbFnTermination ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableObsAbDataTermination"] = m_bEnableObsAbDataTermination ? new BitData(1, 1) : new BitData(1, 0);

                dict["EnableObsCdFnTermination"] = m_bEnableObsCdFnTermination ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableObsCdDataTermination"] = m_bEnableObsCdDataTermination ? new BitData(1, 1) : new BitData(1, 0);

                dict["EnableRunControlObsFnA"] = m_EnableRunControlObsFnA ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableRunControlObsFnB"] = m_EnableRunControlObsFnB ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableRunControlObsFnC"] = m_EnableRunControlObsFnC ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnableRunControlObsFnD"] = m_EnableRunControlObsFnD ? new BitData(1, 1) : new BitData(1, 0);

                dict["EnablePrdyBankA"] = m_EnablePrdyReportingObsFnA ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnablePrdyBankB"] = m_EnablePrdyReportingObsFnB ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnablePrdyBankC"] = m_EnablePrdyReportingObsFnC ? new BitData(1, 1) : new BitData(1, 0);
                dict["EnablePrdyBankD"] = m_EnablePrdyReportingObsFnD ? new BitData(1, 1) : new BitData(1, 0);

                // Only the skews for the current grouping are sent, and a null skew is sent as 0.
                // For example, with 2 groups the dictionary holds ObsSkewBankAB and ObsSkewBankCD
                // but no single-bank keys.
                if (this.m_NumberObsGroups == 4) {
                    dict["ObsSkewBankA"] = new BitData(16, m_ObsSkewBankA ?? 0);
                    dict["ObsSkewBankB"] = new BitData(16, m_ObsSkewBankB ?? 0);
                    dict["ObsSkewBankC"] = new BitData(16, m_ObsSkewBankC ?? 0);
                    dict["ObsSkewBankD"] = new BitData(16, m_ObsSkewBankD ?? 0);
                } else if (this.m_NumberObsGroups == 2) {
                    dict["ObsSkewBankAB"] = new BitData(16, m_ObsSkewBankAB ?? 0);
                    dict["ObsSkewBankCD"] = new BitData(16, m_ObsSkewBankCD ?? 0);
                } else if (this.m_NumberObsGroups == 1) {
                    dict["ObsSkewBankABCD"] = new BitData(16, m_ObsSkewBankABCD ?? 0);
                }

                switch (this.m_ePRDYOverloadMode) {
                    // TAPPowerGood adds no PRDY_AS_TAPREADY key at all, so the returned dictionary
                    // has no entry for that hook in this mode.
                    case EPRDYOverloadModeOptions.TAPPowerGood:
                        break;
                    case EPRDYOverloadModeOptions.None:
                        dict["PRDY_AS_TAPREADY"] = new BitData(1, 0);
                        break;
                    case EPRDYOverloadModeOptions.DeepPackageSleep:
                        dict["PRDY_AS_TAPREADY"] = new BitData(1, 1);
                        break;
                }
            } else if (this.m_interfaceType == DebugPortInterfaceType.Pins) {
                // The six hook bytes are sent as 16-bit values in their raw 0..255 scale, not in
                // volts.
                dict["Hook0RefVoltage"] = new BitData(16, m_o1Hook0RefVoltage);
                dict["Hook1RefVoltage"] = new BitData(16, m_o1Hook1RefVoltage);
                dict["Hook2RefVoltage"] = new BitData(16, m_o1Hook2RefVoltage);
                dict["Hook3RefVoltage"] = new BitData(16, m_o1Hook3RefVoltage);
                dict["Hook6RefVoltage"] = new BitData(16, m_o1Hook6RefVoltage);
                dict["Hook7RefVoltage"] = new BitData(16, m_o1Hook7RefVoltage);
            } else if (this.m_interfaceType == DebugPortInterfaceType.I2C) {
                dict["EnableI2C"] = m_bI2cEnabled ? new BitData(1, 1) : new BitData(1, 0);
                dict["DisconnectI2CAtPowerLoss"] = m_bTristateI2cAtPowerLoss ? new BitData(1, 1) : new BitData(1, 0);
            }

            return dict;
        }
        #endregion

        #region Frequency/Voltage Calculator Functions
        /// <summary>
        /// Decodes an 8-bit clock code into hertz from a 400 MHz base. Bits 5..7 pick a decade
        /// divider, bits 3..4 a power-of-two divider and bits 0..2 a post divider, and the base is
        /// divided by their product. For example, 0x2A (001 01 010) gives 1 × 2 × 3 = 6, so 4e8 / 6
        /// ≈ 66.7 MHz.
        /// </summary>
        float _CalculateXdpmFrequency(uint o4Value) {
            float f4Frequency = 4e8f;
            BitData bdValue = new BitData(8, o4Value);
            float f4Abm = 1f;
            float f4Phy = 1f;
            float f4Post = 1f;

            switch (bdValue.Extract(5, 3)) {
                case 0x7: f4Abm = 100000f; break;
                case 0x6: f4Abm = 10000f; break;
                case 0x5: f4Abm = 1000f; break;
                case 0x4: f4Abm = 100f; break;
                case 0x3: f4Abm = 10f; break;
                case 0x2: f4Abm = 10f; break;
                case 0x1: f4Abm = 1f; break;
                case 0x0: f4Abm = 1f; break;
            }
            switch (bdValue.Extract(3, 2)) {
                case 0x3: f4Phy = 8f; break;
                case 0x2: f4Phy = 4f; break;
                case 0x1: f4Phy = 2f; break;
                case 0x0: f4Phy = 1f; break;
            }
            switch (bdValue.Extract(0, 3)) {
                case 0x7: f4Post = 6f; break;
                case 0x6: f4Post = 5f; break;
                case 0x5: f4Post = 5f; break;
                case 0x4: f4Post = 4f; break;
                case 0x3: f4Post = 4f; break;
                case 0x2: f4Post = 3f; break;
                case 0x1: f4Post = 3f; break;
                case 0x0: f4Post = 2f; break;
            }
            // With every divider at its largest, code 0xFF gives 100000 × 8 × 6 = 4.8e6 and about
            // 83.3 Hz. Code 0x00 gives 4e8 / 2 = 200 MHz.
            f4Frequency = f4Frequency / (f4Phy * f4Abm * f4Post);
            return f4Frequency;
        }

        /// <summary>
        /// Uses only bits 0..2, the same bits that pick the post divider above, so each duty cycle
        /// pairs with a post divider. Post 3 comes with 33 or 66 %, post 4 with 25 or 75 %, post 5
        /// with 40 or 60 %, and posts 2 and 6 with 50 %.
        /// </summary>
        float _CalculateXdpmDuty(uint o4Value) {
            BitData bdValue = new BitData(8, o4Value);
            float f4Duty = 50f;

            switch (bdValue.Extract(0, 3)) {
                case 0x7: f4Duty = 50f; break;
                case 0x6: f4Duty = 60f; break;
                case 0x5: f4Duty = 40f; break;
                case 0x4: f4Duty = 75f; break;
                case 0x3: f4Duty = 25f; break;
                case 0x2: f4Duty = 66f; break;
                case 0x1: f4Duty = 33f; break;
                case 0x0: f4Duty = 50f; break;
            }
            return f4Duty;
        }
        #endregion

        /// <summary>
        /// Called by I2cRefVoltage and the six hook voltage setters right after they store a new
        /// byte, passing m_pNodeDebugPort. The constructor does not set that field.
        /// </summary>
        public void CheckAndUpdateHwInit(PNodeDebugPort pNodeDebugPort) {

        }

        private ushort[] _GetXdpaIrLengthTable(PNodeJtag pnodeJtag)
        {
            // Packs two IR lengths per 16-bit word, each stored as length − 1. For example, taps
            // at positions 0, 1 and 2 with IR lengths 8, 4 and 11 give 2 words: 0x0307 and 0x000A.
            // Tap positions must lie below the child count, or the index runs past the array and
            // throws IndexOutOfRangeException.
            ushort[] ao2IrLengths = new ushort[(pnodeJtag.Children.Length + 1)/2];
            foreach (PNodeTap ptapNode in pnodeJtag.Children)
            {
                uint o4TapPos = ptapNode.TapPosition;
                // An even position is assigned to the low byte with plain assignment, which also
                // clears the high byte. An odd position is ORed into the high byte of the same
                // word, position >> 1.
                if ((o4TapPos & 1) == 0)
                {
                    ao2IrLengths[o4TapPos >> 1] = (ushort)(ptapNode.IrLength - 1);
                }
                else
                {
                    ao2IrLengths[o4TapPos >> 1] |= (ushort)((ptapNode.IrLength - 1) << 8);
                }
            }
            return ao2IrLengths;
        }
        private ushort[] _GetXdpaHitListTable(PNodeJtag pnodeJtag, Node[] anodeDevices)
        {
            // Allocates (taps + 15) / 16 words with one bit per tap position, so 17 taps need 2
            // words and 16 taps need 1.
            ushort[] ao2HitList = new ushort[(pnodeJtag.Children.Length + 15) / 16];
            foreach (Node device in anodeDevices)
            {
                uint o4TapPos = device.FindAncestor<PNodeTap>().TapPosition;
                // Position 18 sets bit 2 of word 1, that is 0x0004. Several devices under one tap
                // set the same bit, so duplicates leave the table unchanged.
                ao2HitList[o4TapPos >> 4] |= (ushort)(1 << ((int)o4TapPos & 0xF));
            }
            return ao2HitList;
        }
    }
}
