// Stand-in for the Bluetooth stack's media service (the BTMAudioSrv COM server), a device host
// that is not part of this program. It keeps, for each profile and role, the remote address and
// the connection state. As with the real service a request is accepted first and its result
// comes after: each later step is posted to the synchronization context that created the
// service (the UI thread), or runs at once where there is none, and raises the profile's state
// event with the new and the old state.
using System;
using System.Collections.Generic;
using System.Threading;

namespace BTMAudioSrv
{
    enum BT_MEDIA_PROFILE
    {
        BT_MEDIA_PROFILE_UNSPECIFIED,
        BT_MEDIA_PROFILE_A2DP,
        BT_MEDIA_PROFILE_AVDTP,
        BT_MEDIA_PROFILE_HFP_AG,
        BT_MEDIA_PROFILE_HSP_AG
    }

    enum BT_MEDIA_PROFILE_ROLE
    {
        BT_MEDIA_PROFILE_ROLE_UNSPECIFIED,
        BT_MEDIA_PROFILE_ROLE_SRC,
        BT_MEDIA_PROFILE_ROLE_SINK,
        BT_MEDIA_PROFILE_ROLE_AG
    }

    enum BT_MEDIA_PROFILE_CONNECTION_STATE
    {
        BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED,
        BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING,
        BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED,
        BT_MEDIA_PROFILE_CONNECTION_STATE_TRYING,
        BT_MEDIA_PROFILE_CONNECTION_STATE_TRYING_START_ALT,
        BT_MEDIA_PROFILE_CONNECTION_STATE_ONHOLD,
        BT_MEDIA_PROFILE_CONNECTION_STATE_TERMINATING
    }

    enum BT_MEDIA_SERVICE_STATE { }
    enum BT_MEDIA_DEVICE_TYPE { }
    enum BT_MEDIA_DEVICE_STATE { }
    enum BT_MEDIA_CONTROL_CODE { }
    enum BT_MEDIA_HFP_AG_PROPERTIES { }
    enum BT_MEDIA_HFP_CALL_STATUS { }

    delegate void IBTMediaServiceEvents_A2DPConnectionStateChangedEventHandler(Array remoteAddress, BT_MEDIA_PROFILE_ROLE role, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState);
    delegate void IBTMediaServiceEvents_AGPConnectionStateChangedEventHandler(Array remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState);
    delegate void IBTMediaServiceEvents_HFAGConnectionStateChangedEventHandler(Array remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState);
    delegate void IBTMediaServiceEvents_VDPConnectionStateChangedEventHandler(Array remoteAddress, BT_MEDIA_PROFILE_ROLE role, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState);
    delegate void IBTMediaServiceEvents_AVDTProfileChangedEventHandler(BT_MEDIA_PROFILE newProfile);
    delegate void IBTMediaServiceEvents_MediaServiceStateChangedEventHandler(BT_MEDIA_SERVICE_STATE mediaState);
    delegate void IBTMediaServiceEvents_MediaDeviceStateChangedEventHandler(BT_MEDIA_DEVICE_TYPE devtype, BT_MEDIA_DEVICE_STATE devstate);
    delegate void IBTMediaServiceEvents_MediaControlEventHandler(BT_MEDIA_CONTROL_CODE mCode);
    delegate void IBTMediaServiceEvents_HFAGPropertiesRequestedEventHandler(BT_MEDIA_HFP_AG_PROPERTIES requestedProperty);
    delegate void IBTMediaServiceEvents_HFAGDTMFRequestedEventHandler(string dtmf);
    delegate void IBTMediaServiceEvents_HFAGCallStatusChangedEventHandler(int callId, BT_MEDIA_HFP_CALL_STATUS callStatus);

    class CBTMediaServiceClass
    {
        private class Link
        {
            public object[] Address;
            public BT_MEDIA_PROFILE_CONNECTION_STATE State;
        }

        private readonly Dictionary<KeyValuePair<BT_MEDIA_PROFILE, BT_MEDIA_PROFILE_ROLE>, Link> _links = new Dictionary<KeyValuePair<BT_MEDIA_PROFILE, BT_MEDIA_PROFILE_ROLE>, Link>();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public event IBTMediaServiceEvents_A2DPConnectionStateChangedEventHandler A2DPConnectionStateChanged;
        public event IBTMediaServiceEvents_AGPConnectionStateChangedEventHandler AGPConnectionStateChanged;
        public event IBTMediaServiceEvents_HFAGConnectionStateChangedEventHandler HFAGConnectionStateChanged;
        public event IBTMediaServiceEvents_VDPConnectionStateChangedEventHandler VDPConnectionStateChanged;
        // The stand-in raises only the connection state events.
#pragma warning disable 67
        public event IBTMediaServiceEvents_AVDTProfileChangedEventHandler AVDTProfileChanged;
        public event IBTMediaServiceEvents_MediaServiceStateChangedEventHandler MediaServiceStateChanged;
        public event IBTMediaServiceEvents_MediaDeviceStateChangedEventHandler MediaDeviceStateChanged;
        public event IBTMediaServiceEvents_MediaControlEventHandler MediaControl;
        public event IBTMediaServiceEvents_HFAGPropertiesRequestedEventHandler HFAGPropertiesRequested;
        public event IBTMediaServiceEvents_HFAGDTMFRequestedEventHandler HFAGDTMFRequested;
        public event IBTMediaServiceEvents_HFAGCallStatusChangedEventHandler HFAGCallStatusChanged;
#pragma warning restore 67

        public void Connect(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role, object remoteAddress, byte scn)
        {
            setState(profile, role, (object[])remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING);
            later(profile, role, (object[])remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED);
        }

        public void Disconnect(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role, object remoteAddress)
        {
            later(profile, role, (object[])remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED);
        }

        public void CancelConnection(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role, object remoteAddress)
        {
            later(profile, role, (object[])remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED);
        }

        public int GetActiveProfileCount(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role)
        {
            Link link;
            return _links.TryGetValue(key(profile, role), out link) && link.State != BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED ? 1 : 0;
        }

        public BT_MEDIA_PROFILE_CONNECTION_STATE GetActiveProfileState(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role)
        {
            return _links[key(profile, role)].State;
        }

        public object GetActiveProfileRemoteDeviceAddress(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role)
        {
            return _links[key(profile, role)].Address;
        }

        private static KeyValuePair<BT_MEDIA_PROFILE, BT_MEDIA_PROFILE_ROLE> key(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role)
        {
            return new KeyValuePair<BT_MEDIA_PROFILE, BT_MEDIA_PROFILE_ROLE>(profile, role);
        }

        private void later(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role, object[] remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE state)
        {
            if (_context == null)
            {
                setState(profile, role, remoteAddress, state);
            }
            else
            {
                _context.Post(delegate { setState(profile, role, remoteAddress, state); }, null);
            }
        }

        private void setState(BT_MEDIA_PROFILE profile, BT_MEDIA_PROFILE_ROLE role, object[] remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE state)
        {
            Link link;
            if (!_links.TryGetValue(key(profile, role), out link))
            {
                link = new Link();
                _links[key(profile, role)] = link;
            }
            BT_MEDIA_PROFILE_CONNECTION_STATE oldState = link.State;
            if (oldState == state)
            {
                return;
            }
            link.Address = remoteAddress;
            link.State = state;

            switch (profile)
            {
                case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_A2DP:
                    if (A2DPConnectionStateChanged != null)
                        A2DPConnectionStateChanged(remoteAddress, role, state, oldState);
                    break;
                case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_AVDTP:
                    if (VDPConnectionStateChanged != null)
                        VDPConnectionStateChanged(remoteAddress, role, state, oldState);
                    break;
                case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_HFP_AG:
                    if (HFAGConnectionStateChanged != null)
                        HFAGConnectionStateChanged(remoteAddress, state, oldState);
                    break;
                case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_HSP_AG:
                    if (AGPConnectionStateChanged != null)
                        AGPConnectionStateChanged(remoteAddress, state, oldState);
                    break;
            }
        }
    }
}
