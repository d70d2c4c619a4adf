/*
 * A serializable value type that groups a pod ID, a BitData value and a set of event names, and
 * formats them as one line of text.
 */
using Intel.DAL.Common.BinaryUtilities;
using System;
using System.Collections.Generic;
using System.Text;

namespace Intel.DAL.Services.TargetTopology
{
    [Serializable]
    public struct TargetPModeEventInformation
    {
        public BitData PModeValue;
        public HashSet<string> PModeEvents;
        public UInt32 PodId;

        public override string ToString()
        {
            var builder = new StringBuilder();

            // For example, PodId 5 and value 3 give
            // "TargetPModeEvent<PodId=0x00000005,PModeValue=0x03".
            builder.Append(string.Format("TargetPModeEvent<PodId=0x{0:X8},PModeValue=0x{1:X2}", PodId, PModeValue.ToUInt32()));

            // When the set is null, the PModeEvents part is left out; an empty set gives
            // "PModeEvents={}".
            if (PModeEvents != null)
            {
                builder.Append(",PModeEvents={");

                int count = 0;
                foreach (string dEvent in PModeEvents)
                {
                    builder.Append(string.Format("\"{0}\"", dEvent));
                    count++;
                    // Names appear in the set's enumeration order, with a comma only between them.
                    if (count < PModeEvents.Count)
                    {
                        builder.Append(",");
                    }
                }

                builder.Append("}");
            }

            builder.Append(">");

            return builder.ToString();
        }
    }
}
