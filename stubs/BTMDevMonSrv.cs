// Stand-in for the Bluetooth stack's device monitor (the BTMDevMonSrv COM server), a device host
// that is not part of this program. It answers from devices.txt beside the program, one device a
// line: address;name;service GUID,RFCOMM channel,PSM;... Mounting a device's files only marks the
// address as mounted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BTMDevMonSrv
{
    struct BT_SERVICE_RECORD
    {
        public Guid ServiceGuid;
        public int Channel;
        public int Psm;
    }

    class CBTLocalRadioClass
    {
        private static readonly HashSet<string> _mounted = new HashSet<string>();

        public int get_IsFTPMounted(object remoteAddress)
        {
            lock (_mounted)
            {
                return _mounted.Contains(addressText(remoteAddress)) ? 1 : 0;
            }
        }

        public void MountFTP(object remoteAddress)
        {
            lock (_mounted)
            {
                _mounted.Add(addressText(remoteAddress));
            }
        }

        public string GetRemoteDeviceName(object remoteAddress)
        {
            string[] device = findDevice(remoteAddress);
            return device == null ? null : device[1];
        }

        public BT_SERVICE_RECORD[] GetRemoteDeviceServices(object remoteAddress)
        {
            string[] device = findDevice(remoteAddress);
            if (device == null)
            {
                return new BT_SERVICE_RECORD[0];
            }
            return device.Skip(2).Select(field => field.Split(',')).Select(record => new BT_SERVICE_RECORD
            {
                ServiceGuid = new Guid(record[0]),
                Channel = int.Parse(record[1]),
                Psm = int.Parse(record[2])
            }).ToArray();
        }

        private static string[] findDevice(object remoteAddress)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.txt");
            string address = addressText(remoteAddress);
            return File.ReadAllLines(file).Select(line => line.Split(';'))
                .FirstOrDefault(fields => fields.Length > 1 && String.Equals(fields[0].Trim(), address, StringComparison.OrdinalIgnoreCase));
        }

        // The address arrives as six boxed bytes, least significant first.
        private static string addressText(object remoteAddress)
        {
            return String.Join(":", ((object[])remoteAddress).Reverse().Select(b => ((byte)b).ToString("X2")));
        }
    }
}
