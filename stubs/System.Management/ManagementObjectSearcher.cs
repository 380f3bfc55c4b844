// Stand-in for WMI (System.Management), a Windows service that Mono lacks. It answers the classes that
// Crash Scene Investigator asks for from this machine's own files, where they can be read:
// Win32_BaseBoard from /sys/class/dmi/id, Win32_Processor from /proc/cpuinfo (and, on ARM, the processor's MIDR_EL1
// register under /sys/devices/system/cpu), Win32_PhysicalMemory from /proc/meminfo.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> _properties =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get
            {
                object value;
                // A property never set gives null in this stub, unlike WMI's ManagementBaseObject,
                // which throws a ManagementException for a name the class lacks.
                _properties.TryGetValue(propertyName, out value);
                return value;
            }
            internal set { _properties[propertyName] = value; }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string _className;

        public ManagementObjectSearcher(string queryString)
            : this(new ObjectQuery(queryString))
        {
        }

        // "Select ... from ClassName"
        public ManagementObjectSearcher(ObjectQuery query)
        {
            string text = query.QueryString;
            // Only the text after the last " from " becomes the class name, so a where clause
            // would end up inside it; WMI parses the whole WQL query.
            _className = text.Substring(text.LastIndexOf(" from ", StringComparison.OrdinalIgnoreCase) + 6).Trim();
        }

        public List<ManagementBaseObject> Get()
        {
            switch (_className.ToLowerInvariant())
            {
                case "win32_baseboard":
                    return GetBaseBoards();
                case "win32_processor":
                    return GetProcessors();
                case "win32_physicalmemory":
                    return GetPhysicalMemory();
                default:
                    // WMI reports an unknown class with a ManagementException, while this stub
                    // throws NotSupportedException for any class but these three.
                    throw new NotSupportedException("No stand-in for WMI class " + _className);
            }
        }

        private static List<ManagementBaseObject> GetBaseBoards()
        {
            var board = new ManagementBaseObject();
            board["Manufacturer"] = ReadFile("/sys/class/dmi/id/board_vendor");
            board["SerialNumber"] = ReadFile("/sys/class/dmi/id/board_serial");
            return new List<ManagementBaseObject> { board };
        }

        // One object a physical processor, from the first of its logical processors in /proc/cpuinfo
        private static List<ManagementBaseObject> GetProcessors()
        {
            var processors = new List<ManagementBaseObject>();
            string text = ReadFile("/proc/cpuinfo") ?? "";
            var sections = text.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries).Select(ReadFields);
            foreach (var fields in sections.GroupBy(f => Field(f, "physical id")).Select(g => g.First()))
            {
                var processor = new ManagementBaseObject();
                processor["Description"] = Field(fields, "model name") ?? GetArmDescription(fields);
                processor["ProcessorId"] = GetSignature(fields) ?? ReadFile(string.Format(
                    "/sys/devices/system/cpu/cpu{0}/regs/identification/midr_el1", Field(fields, "processor")));
                processors.Add(processor);
            }
            return processors;
        }

        private static List<ManagementBaseObject> GetPhysicalMemory()
        {
            var memory = new List<ManagementBaseObject>();
            string total = Field(ReadFields(ReadFile("/proc/meminfo") ?? ""), "MemTotal");
            if (total != null)
            {
                var device = new ManagementBaseObject();
                // A single object holds the whole MemTotal in bytes, where WMI gives one object
                // per memory module.
                device["Capacity"] = ulong.Parse(total.Split(' ')[0]) * 1024;
                memory.Add(device);
            }
            return memory;
        }

        // The processor signature (CPUID leaf 1, EAX) from its family, model and stepping
        private static string GetSignature(Dictionary<string, string> fields)
        {
            int family, model, stepping;
            if (!int.TryParse(Field(fields, "cpu family"), out family) ||
                !int.TryParse(Field(fields, "model"), out model) ||
                !int.TryParse(Field(fields, "stepping"), out stepping))
            {
                return null;
            }
            int baseFamily = Math.Min(family, 15);
            int signature = stepping | (model & 15) << 4 | baseFamily << 8 | (model >> 4) << 16 | (family - baseFamily) << 20;
            return signature.ToString("X8");
        }

        private static string GetArmDescription(Dictionary<string, string> fields)
        {
            string part = Field(fields, "CPU part");
            return part == null ? null : string.Format("ARMv{0} part {1} (implementer {2}, variant {3}, revision {4})",
                Field(fields, "CPU architecture"), part, Field(fields, "CPU implementer"),
                Field(fields, "CPU variant"), Field(fields, "CPU revision"));
        }

        private static Dictionary<string, string> ReadFields(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (string line in text.Split('\n').Where(l => l.Contains(":")))
            {
                int colon = line.IndexOf(':');
                fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static string ReadFile(string path)
        {
            try
            {
                return File.ReadAllText(path).Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
