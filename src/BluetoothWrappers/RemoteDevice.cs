using System;
using System.Collections.Generic;
using BTMDevMonSrv;

namespace BluetoothWrappers
{
    /// <summary>
    /// The remote device whose services the window lists. Its name and service records are asked
    /// of the stack each time they are read.
    /// </summary>
    class RemoteDevice
    {
        private BluetoothAddress _address;

        public RemoteDevice(BluetoothAddress address)
        {
            _address = address;
        }

        public BluetoothAddress Address
        {
            get { return _address; }
        }

        /// <summary>
        /// The stack's name for the device, or its address where the stack has none.
        /// </summary>
        public string Name
        {
            get
            {
                string name = new CBTLocalRadioClass().GetRemoteDeviceName(_address.AsObjectArray);
                return String.IsNullOrEmpty(name) ? _address.ToString() : name;
            }
        }

        public bool IsBIPSupported
        {
            get
            {
                foreach (BT_SERVICE_RECORD record in new CBTLocalRadioClass().GetRemoteDeviceServices(_address.AsObjectArray))
                {
                    if (record.ServiceGuid == Defines.BT_GUID_IMAGINGRESPONDER)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// One service for each enabled record of the device, with the record's port and PSM; the
        /// sync record brings the restore service as well.
        /// </summary>
        public List<BluetoothGenericService> Services
        {
            get
            {
                List<BluetoothGenericService> services = new List<BluetoothGenericService>();
                foreach (BT_SERVICE_RECORD record in new CBTLocalRadioClass().GetRemoteDeviceServices(_address.AsObjectArray))
                {
                    if (!BluetoothServiceFactory.checkIsServiceEnable(record.ServiceGuid))
                    {
                        continue;
                    }
                    services.Add(createService(record.ServiceGuid, record));
                    if (record.ServiceGuid == Defines.BT_GUID_IRMCSYNC)
                    {
                        services.Add(createService(Defines.BT_GUID_IRMCSYNC_RESTORE, record));
                    }
                }
                return services;
            }
        }

        private static BluetoothGenericService createService(Guid guid, BT_SERVICE_RECORD record)
        {
            BluetoothGenericService service = BluetoothServiceFactory.createService(guid);
            service.Port = record.Channel;
            service.PSM = record.Psm;
            return service;
        }
    }
}
