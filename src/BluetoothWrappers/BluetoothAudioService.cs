using System;

namespace BluetoothWrappers
{
    /// <summary>
    /// Base of the services whose link the media service holds: audio source and sink,
    /// hands-free, headset and video. A request is accepted first; the binder's events tell
    /// when the link is up, down or failed.
    /// </summary>
    class BluetoothAudioService : BluetoothGenericService
    {
        protected BluetoothAudioServiceBinder _audioServiceBinder = BluetoothAudioServiceBinder.getInstance();

        public BluetoothAudioService(Guid serviceGuid)
            : base(serviceGuid)
        {
        }

        protected void InternalConnect(Guid serviceGuid, BluetoothAddress btAddress, byte scn)
        {
            if (_audioServiceBinder.connectMediaProfile(serviceGuid, btAddress, scn))
            {
                State = ServiceState.Starting;
            }
        }

        public override void disconnect(BluetoothAddress btAddress)
        {
            if (State == ServiceState.Starting)
            {
                _audioServiceBinder.cancelConnect(_serviceGuid, btAddress);
                State = ServiceState.Idle;
            }
            else if (_audioServiceBinder.disconnectMediaProfile(_serviceGuid, btAddress))
            {
                State = ServiceState.Stopping;
            }
            else
            {
                State = ServiceState.Idle;
            }
        }

        public override void updateServiceState()
        {
            State = _audioServiceBinder.getAudioServiceState(_serviceGuid);
        }

        public override bool isConnectedTo(BluetoothAddress toAddr)
        {
            return _audioServiceBinder.isAudioConnectedTo(_serviceGuid, toAddr);
        }

        public virtual void onConnected(BluetoothAddress btAddress)
        {
            // Stopping here means a cancel was asked while connecting: the link that has just
            // come up is taken down again.
            if (State == ServiceState.Stopping)
            {
                _audioServiceBinder.disconnectMediaProfile(_serviceGuid, btAddress);
            }
            else
            {
                updateServiceState();
            }
        }

        public virtual void onDisconnected(BluetoothAddress btAddress)
        {
            updateServiceState();
        }

        public virtual void onConnectionFailed(BluetoothAddress btAddress)
        {
            updateServiceState();
        }
    }
}
