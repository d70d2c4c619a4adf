// The library from a caller's side: the service from the factory, and a JTAG chain's interface
// settings set from Name=Value arguments, then printed with the hardware writes they queue.
using System;
using System.Collections.Generic;
using Intel.DAL.Common.BinaryUtilities;
using Intel.DAL.MasterFrame;
using Intel.DAL.Services.TargetTopology;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            IServiceTargetTopology service = ServiceTargetTopologyFactory.LocalInstance;
            MasterFrame.GetMasterFrame().Services.RegisterService(typeof(IServiceTargetTopology), service);
            Console.WriteLine("Instance is the registered LocalInstance: {0}",
                ReferenceEquals(ServiceTargetTopologyFactory.Instance, service));

            var rdpi = new CScanHwRdpi(DebugPortInterfaceType.JtagChain0);
            IConfigItem[] settings = rdpi.GetNewSettings();
            foreach (string arg in args)
            {
                // A count of 2 keeps any further '=' in the value, so "Tags=a=b" gives "Tags" and
                // "a=b". An argument with no '=' gives one element.
                string[] pair = arg.Split(new[] { '=' }, 2);
                // Identifiers are compared with string ==, which is ordinal and case-sensitive.
                // Array.Find gives null when nothing matches.
                IConfigItem item = Array.Find(settings, setting => setting.Identifier == pair[0]);
                // An unknown name and a name with no value are both reported and skipped, so one
                // bad argument doesn't stop the rest.
                if (item == null || pair.Length < 2)
                {
                    Console.WriteLine("No setting {0}: skipped", arg);
                    continue;
                }
                // The items write into the rdpi itself, as the tests show, so the writes printed
                // below reflect these arguments. Text that doesn't parse leaves the value
                // unchanged.
                item.FromString(pair[1]);
            }

            Console.WriteLine();
            foreach (IConfigItem item in settings)
            {
                Console.WriteLine("{0} = {1}", item.Identifier, item.ToString());
            }
            Console.WriteLine();
            foreach (KeyValuePair<string, BitData> write in rdpi.PendingHooksWrites())
            {
                // ToHex pads to one digit for every four bits of width, e.g. width 8 with value
                // 0x50 gives "0x50".
                Console.WriteLine("{0} = {1}", write.Key, write.Value.ToHex());
            }
            return 0;
        }
    }
}
