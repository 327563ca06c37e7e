/*
 * Wraps one A2DP audio profile, acting as source or sink according to the GUID given to the
 * constructor, which also picks the matching name and description resources. The same GUID then
 * chooses the flag passed to internalConnect and the profile role that isConnectedTo requires on
 * top of the base check. Connection failures from the shared binder are routed to
 * onConnectionFailed.
 */
using System;
using System.Windows.Threading;

namespace BluetoothWrappers
{
    class BluetoothA2DPService : BluetoothAudioService
    {
        public BluetoothA2DPService(Guid guid)
            : base(guid)
        {
            // A GUID that is neither source nor sink leaves the name and description unassigned
            // here.
            if (_serviceGuid == Defines.BT_GUID_AUDIOSOURCE)
            {
                _linkText = (string)System.Windows.Application.Current.FindResource("STR_A2DPSRC_SERVICE_NAME");
                _description = (string)System.Windows.Application.Current.FindResource("STR_A2DPSRC_SERVICE_DESCRIPTION");
            }
            else if (_serviceGuid == Defines.BT_GUID_AUDIOSINK)
            {
                _linkText = (string)System.Windows.Application.Current.FindResource("STR_A2DPSNK_SERVICE_NAME");
                _description = (string)System.Windows.Application.Current.FindResource("STR_A2DPSNK_SERVICE_DESCRIPTION");
            }

            _audioServiceBinder.A2DPConnectionFailed += new BluetoothAudioServiceBinder.ConnectionFailEventHandler(this.onConnectionFailed);

            _group = (String)System.Windows.Application.Current.FindResource("STR_AUDIOVIDEO_GROUP_HEADER");
        }

        public override void connect(BluetoothAddress addr)
        {
            // Source passes false and sink passes true; any other GUID makes connect do nothing.
            if (_serviceGuid == Defines.BT_GUID_AUDIOSOURCE)
            {
                internalConnect(addr, false);
            }

            if (_serviceGuid == Defines.BT_GUID_AUDIOSINK)
            {
                internalConnect(addr, true);
            }
        }

        public override bool isConnectedTo(BluetoothAddress toAddr)
        {
            if(_serviceGuid == Defines.BT_GUID_AUDIOSOURCE)
            {
                // A base-level connection counts only when the binder's active role matches:
                // initiator for source, acceptor for sink.
                return base.isConnectedTo(toAddr) 
                         && BluetoothAudioServiceBinder.getActiveProfileRole() ==  BTMAudioSrv.BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_INITIATOR;
            }
            else if(_serviceGuid == Defines.BT_GUID_AUDIOSINK)
            {
                return base.isConnectedTo(toAddr) 
                        && BluetoothAudioServiceBinder.getActiveProfileRole() == BTMAudioSrv.BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_ACCEPTOR;
            }

            // Any other GUID is never reported as connected.
            return false;
        }

        public override bool IsCancelable { get { return true; } }
    }
}
