/*
 * Drives the audio-source side of the link, whose availability follows the audio-sink service as
 * read through the shared _audioServiceBinder. The constructor hooks the binder's source events
 * and computes a first state. updateServiceState, StateHintText and disconnect each re-read the
 * sink state, so an active sink makes this service report Busy, show the sink's hint and route
 * disconnects to the sink.
 */
using System.Windows;

using BluetoothViewModel;

namespace BluetoothWrappers
{
    internal class BluetoothA2DPSRCService : BluetoothAudioService
    {
        public BluetoothA2DPSRCService() : base(Defines.BT_GUID_AUDIOSOURCE)
        {
            this._linkText = (string)Application.Current.FindResource("STR_A2DPSRC_SERVICE_NAME");
            this._description = (string)Application.Current.FindResource("STR_A2DPSRC_SERVICE_DESCRIPTION");
            _audioServiceBinder.A2DPSRCConnected += new BluetoothAudioServiceBinder.ConnectedEventHandler(onConnected);
            _audioServiceBinder.A2DPSRCDisconnected += new BluetoothAudioServiceBinder.DisconnectedEventHandler(onDisconnected);
            _audioServiceBinder.A2DPSRCConnectionFailed += new BluetoothAudioServiceBinder.ConnectionFailEventHandler(onConnectionFailed);
            _group = (string)Application.Current.FindResource("STR_AUDIOVIDEO_GROUP_HEADER");

            // Runs after the events are hooked, so the first State already reflects the sink; for
            // example, a sink that is InUse makes this service start out Busy.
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
                ServiceState audioSinkState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_AUDIOSINK);
                if (ServiceState.InUse == audioSinkState || ServiceState.Busy == audioSinkState)
                    return BluetoothAudioServiceBinder.getInstance().ServiceBusyHintText(Defines.BT_GUID_AUDIOSINK);
                else
                    return base.StateHintText;
            }
        }
        public override void updateServiceState()
        {
            ServiceState audioSinkState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_AUDIOSINK);
            // A sink that is InUse or Busy maps to Busy, and a sink that is Starting or Stopping
            // maps to Disabled; only other sink states let the base class decide.
            if (ServiceState.InUse == audioSinkState || ServiceState.Busy == audioSinkState)
                this.State = ServiceState.Busy;
            else if (ServiceState.Starting == audioSinkState || ServiceState.Stopping == audioSinkState) // Means initializing.
                this.State = ServiceState.Disabled;
            else
            {
                base.updateServiceState();
            }
        }

        public override void disconnect(BluetoothAddress btAddress)
        {        
            ServiceState audioSinkState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_AUDIOSINK);
            BluetoothAddress sinkDeviceAddress = _audioServiceBinder.GetActiveRemoteDeviceAddress(Defines.BT_GUID_AUDIOSINK);
            // While the sink is active, btAddress is ignored and the sink's own remote device is
            // disconnected. A true return moves this service to Stopping, and a false return moves
            // it straight back to Idle.
            if (audioSinkState == ServiceState.InUse || audioSinkState == ServiceState.Busy)
            {
                if (_audioServiceBinder.disconnectMediaProfile(Defines.BT_GUID_AUDIOSINK, sinkDeviceAddress))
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
