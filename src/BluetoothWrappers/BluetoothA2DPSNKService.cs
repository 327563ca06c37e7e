using System.Windows;

namespace BluetoothWrappers
{
    /// <summary>
    /// Audio sink service whose availability depends on the audio source service: while the source
    /// is active this service is reported busy, and its hint text and disconnect act on the source
    /// instead.
    /// </summary>
    internal class BluetoothA2DPSNKService : BluetoothAudioService
    {
        public BluetoothA2DPSNKService() : base(Defines.BT_GUID_AUDIOSINK)
        {
            this._linkText = (string)Application.Current.FindResource("STR_A2DPSNK_SERVICE_NAME");
            this._description = (string)Application.Current.FindResource("STR_A2DPSNK_SERVICE_DESCRIPTION");
            // Handlers are attached before updateServiceState runs so the initial state reflects
            // the binder at construction time.
            _audioServiceBinder.A2DPSNKConnected += new BluetoothAudioServiceBinder.ConnectedEventHandler(onConnected);
            _audioServiceBinder.A2DPSNKDisconnected += new BluetoothAudioServiceBinder.DisconnectedEventHandler(onDisconnected);
            _audioServiceBinder.A2DPSNKConnectionFailed += new BluetoothAudioServiceBinder.ConnectionFailEventHandler(onConnectionFailed);
            _group = (string)Application.Current.FindResource("STR_AUDIOVIDEO_GROUP_HEADER");

            updateServiceState();
        }

        public override void connect(BluetoothAddress btAddress)
        {
            InternalConnect(_serviceGuid, btAddress, 0);
        }
        public override bool IsCancelable
        {
            get { return true; }
        }

        public override string StateHintText
        {
            get
            {
                // The source state is read on every call, so the hint follows the source without
                // waiting for a state update.
                ServiceState audioSourceState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_AUDIOSOURCE);
                if (ServiceState.InUse == audioSourceState || ServiceState.Busy == audioSourceState)
                    return BluetoothAudioServiceBinder.getInstance().ServiceBusyHintText(Defines.BT_GUID_AUDIOSOURCE);
                else
                    return base.StateHintText;
            }
        }
        public override void updateServiceState()
        {
            ServiceState audioSourceState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_AUDIOSOURCE);
            // InUse or Busy on the source maps to Busy here; Starting or Stopping maps to Disabled;
            // only otherwise does the base class decide.
            if (ServiceState.InUse == audioSourceState || ServiceState.Busy == audioSourceState)
                this.State = ServiceState.Busy;
            else if (ServiceState.Starting == audioSourceState || ServiceState.Stopping == audioSourceState) // Means initializing.
                this.State = ServiceState.Disabled;
            else
            {
                base.updateServiceState();
            }
        }

        public override void disconnect(BluetoothAddress btAddress)
        {        
            // The source state and its remote address are both read before deciding, so the
            // disconnect goes to the device the source is actually using rather than to btAddress.
            ServiceState audioSourceState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_AUDIOSOURCE);
            BluetoothAddress sourceDeviceAddress = _audioServiceBinder.GetActiveRemoteDeviceAddress(Defines.BT_GUID_AUDIOSOURCE);
            if (audioSourceState == ServiceState.InUse || audioSourceState == ServiceState.Busy)
            {
                // A true return means the disconnect is under way and completion is expected
                // later, so the state becomes Stopping; false drops straight to Idle.
                if (_audioServiceBinder.disconnectMediaProfile(Defines.BT_GUID_AUDIOSOURCE, sourceDeviceAddress))
                    this.State = ServiceState.Stopping;
                else
                    this.State = ServiceState.Idle;
            }
            else
            {
                base.disconnect(btAddress);
            }
        }
    }
}
