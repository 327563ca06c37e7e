using BluetoothWrappers;

namespace BluetoothViewModel
{
    /// <summary>
    /// What the window shows of one remote device: its name and its services, and the action a
    /// click on a service's link runs.
    /// </summary>
    class ServiceViewModel
    {
        private RemoteDevice _device;
        private ServiceDataSet _services = new ServiceDataSet();

        public ServiceViewModel()
        {
            BluetoothServiceFactory.Initialize();
            _device = BluetoothServiceFactory.getRemoteDevice();
            foreach (BluetoothGenericService service in _device.Services)
            {
                if (service.LinkText != null)
                {
                    _services.Add(service);
                }
            }
            BluetoothServiceFactory.updateServicesState();
        }

        public string DeviceName
        {
            get { return _device.Name; }
        }

        public ServiceDataSet Services
        {
            get { return _services; }
        }

        /// <summary>
        /// Idle starts the service; a link in use, busy or cancelable while starting is taken down.
        /// </summary>
        public void activate(BluetoothGenericService service)
        {
            switch (service.State)
            {
                case ServiceState.Idle:
                    service.connect(_device.Address);
                    break;
                case ServiceState.InUse:
                case ServiceState.Busy:
                    service.disconnect(_device.Address);
                    break;
                case ServiceState.Starting:
                    if (service.IsCancelable)
                    {
                        service.disconnect(_device.Address);
                    }
                    break;
            }
        }
    }
}
