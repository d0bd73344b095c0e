// Stand-in for Windows Management Instrumentation (System.Management), which Mono does not
// implement. Every path is answered as a local disk (Win32_LogicalDisk) of this machine; its volume
// serial number is taken from this machine's identity (/etc/machine-id).
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private const string MachineIdFile = "/etc/machine-id";

        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public ManagementObject(string path)
        {
            string machineId = File.Exists(MachineIdFile) ? File.ReadAllText(MachineIdFile).Trim()
                                                          : Environment.MachineName.GetHashCode().ToString("x8");
            properties["VolumeSerialNumber"] = machineId.Substring(0, 8).ToUpper();
            properties["DriveType"] = (uint)3;
            properties["SystemName"] = Environment.MachineName;
            properties["VolumeName"] = string.Empty;
        }

        public void Get()
        {
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }
    }
}
