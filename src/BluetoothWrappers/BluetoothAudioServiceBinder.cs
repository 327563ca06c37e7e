/*
 * Wraps one media service COM object behind a lazily created singleton and translates Bluetooth
 * service GUIDs into the profile and role pair that object expects. Public calls first run the
 * GUID through TranslateRemoteGuidToLocalProfileTypeAndRole, then query or drive the static
 * service object. They swallow exceptions and report false, Idle or Disabled instead. The
 * constructor subscribes to the service's events. The A2DP, headset, hands-free and VDP handlers
 * refresh shared state through BluetoothServiceFactory.updateServicesState and then raise this
 * class's per-profile Connected, Disconnected or ConnectionFailed events. Instance members are
 * reached only through getInstance, since the constructor is private.
 */
using System;
using BTMAudioSrv;
using BTMShell;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;


namespace BluetoothWrappers
{
	/// <summary>
	/// Singleton; the static fields below hold both the shared instance and the COM service object
	/// it listens to.
	/// </summary>
	class BluetoothAudioServiceBinder
	{
		/// <summary>
		/// All three delegate types take only the remote device address, so handlers differ just by
		/// which event they are attached to.
		/// </summary>
		public delegate void ConnectedEventHandler ( BluetoothAddress btAddress );
		public delegate void DisconnectedEventHandler ( BluetoothAddress btAddress );
		public delegate void ConnectionFailEventHandler ( BluetoothAddress btAddress );

		/// <summary>
		/// Static and assigned by the constructor; every instance method reads it, and several
		/// check it for null before calling into it.
		/// </summary>
		private static CBTMediaServiceClass _service = null;

		/// <summary>
		/// Set by the first successful getInstance call and returned on every later call.
		/// </summary>
		private static BluetoothAudioServiceBinder _instance = null;

		#region Events

		/// <summary>
		/// Raised from service_A2DPConnectionStateChanged and split by the role reported with the
		/// change: SRC events for the source role, SNK events for the sink role.
		/// </summary>
		public event ConnectedEventHandler A2DPSRCConnected;
		public event DisconnectedEventHandler A2DPSRCDisconnected;
		public event ConnectionFailEventHandler A2DPSRCConnectionFailed;
		public event ConnectedEventHandler A2DPSNKConnected;
		public event DisconnectedEventHandler A2DPSNKDisconnected;
		public event ConnectionFailEventHandler A2DPSNKConnectionFailed;

		/// <summary>
		/// Raised from service_HFAGConnectionStateChanged.
		/// </summary>
		public event ConnectedEventHandler HFConnected;
		public event DisconnectedEventHandler HFDisconnected;
		public event ConnectionFailEventHandler HFConnectionFailed;

		/// <summary>
		/// Raised from service_AGPConnectionStateChanged.
		/// </summary>
		public event ConnectedEventHandler HeadSetConnected;
		public event DisconnectedEventHandler HeadSetDisconnected;
		public event ConnectionFailEventHandler HeadSetConnectionFailed;

		/// <summary>
		/// Raised from service_VDPConnectionStateChanged and split by role in the same way as the
		/// A2DP events.
		/// </summary>
		public event ConnectedEventHandler VDPSRCConnected;
		public event DisconnectedEventHandler VDPSRCDisconnected;
		public event ConnectionFailEventHandler VDPSRCConnectionFailed;
		public event ConnectedEventHandler VDPSNKConnected;
		public event DisconnectedEventHandler VDPSNKDisconnected;
		public event ConnectionFailEventHandler VDPSNKConnectionFailed;

		/// <summary>
		/// Event occurs when the active AVDT profile changes.
		/// </summary>
		public event IBTMediaServiceEvents_AVDTProfileChangedEventHandler AVDTProfileChanged;

		#endregion

		#region Public

		private BluetoothAudioServiceBinder () {
			// Creating the COM object may throw COMException, which getInstance catches and turns
			// into a null result.
			_service = new CBTMediaServiceClass ();
			// Every service event is subscribed, including several whose handlers below take no
			// action.
			_service.A2DPConnectionStateChanged += new IBTMediaServiceEvents_A2DPConnectionStateChangedEventHandler ( service_A2DPConnectionStateChanged );
			_service.AGPConnectionStateChanged += new IBTMediaServiceEvents_AGPConnectionStateChangedEventHandler ( service_AGPConnectionStateChanged );
			_service.HFAGConnectionStateChanged += new IBTMediaServiceEvents_HFAGConnectionStateChangedEventHandler ( service_HFAGConnectionStateChanged );
			_service.VDPConnectionStateChanged += new IBTMediaServiceEvents_VDPConnectionStateChangedEventHandler ( service_VDPConnectionStateChanged );
			_service.AVDTProfileChanged += new IBTMediaServiceEvents_AVDTProfileChangedEventHandler ( service_AVDTProfileChanged );
			_service.MediaServiceStateChanged += new IBTMediaServiceEvents_MediaServiceStateChangedEventHandler ( service_MediaServiceStateChanged );
			_service.MediaDeviceStateChanged += new IBTMediaServiceEvents_MediaDeviceStateChangedEventHandler ( service_MediaDeviceStateChanged );
			_service.MediaControl += new IBTMediaServiceEvents_MediaControlEventHandler ( service_MediaControl );
			_service.HFAGPropertiesRequested += new IBTMediaServiceEvents_HFAGPropertiesRequestedEventHandler ( service_HFAGPropertiesRequested );
			_service.HFAGDTMFRequested += new IBTMediaServiceEvents_HFAGDTMFRequestedEventHandler ( service_HFAGDTMFRequested );
			_service.HFAGCallStatusChanged += new IBTMediaServiceEvents_HFAGCallStatusChangedEventHandler ( service_HFAGCallStatusChanged );
		}

		/// <summary>
		/// Returns the shared binder, creating it on first use.
		/// </summary>
		public static BluetoothAudioServiceBinder getInstance() {
			if ( _instance == null ) {
				// If construction throws COMException, _instance stays null, so this call returns
				// null and the next call tries again.
				try {
					_instance = new BluetoothAudioServiceBinder ();
				} catch ( COMException ) {}
			}
			return _instance;
		}

		/// <summary>
		/// Gets the hint text for the 'service is busy' reason.
		/// </summary>
		/// <returns>String containing the busy reason.</returns> 
		public String ServiceBusyHintText ( Guid serviceGuid ) {
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			// The GUID picks the profile and role whose active remote device is looked up; that
			// device's name is then inserted into a localized format string chosen by profile.
			TranslateRemoteGuidToLocalProfileTypeAndRole ( serviceGuid, out prof, out role );
			RemoteDevice remoteDevice = new RemoteDevice ( new BluetoothAddress ( ( Array ) _service.GetActiveProfileRemoteDeviceAddress ( prof, role ) ) );

			switch ( prof ) {
				case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_A2DP:
				return String.Format ( 
					(string)Application.Current.FindResource( "BT_STR_SERVICE_CONNECTED_TO_A2DP" ), 
					remoteDevice.Name );
				case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_HFP_AG:
				return String.Format ( 
					(string)Application.Current.FindResource( "BT_STR_SERVICE_CONNECTED_TO_HF" ),
					remoteDevice.Name );
				case BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_HSP_AG:
				return String.Format ( 
					(string)Application.Current.FindResource( "BT_STR_SERVICE_CONNECTED_TO_HS" ),
					remoteDevice.Name );
				// AVDTP and unspecified profiles fall through to the generic message.
				default:
				return String.Format (
					(string)Application.Current.FindResource( "BT_STR_SERVICE_CONNECTED_TO_OTHER" ),
					remoteDevice.Name );
			}
		}

		/// <summary>
		/// Connects to specific media profile on remote device
		/// </summary>
		/// <param name="serviceGuid">GUID of service to connect</param>
		/// <param name="deviceAddress">remote device bluetooth address</param>
		/// <returns>true if successfull, otherwise - false (may need a bit of time to actually connect)</returns> 
		public bool connectMediaProfile ( Guid serviceGuid, BluetoothAddress deviceAddress, byte scn ) {
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			// A GUID missing from the translation table reaches Connect as the unspecified profile
			// and role.
			TranslateRemoteGuidToLocalProfileTypeAndRole ( serviceGuid, out prof, out role ); 	
			if ( _service != null ) {
				try {
					// scn is passed to the service unchanged.
					_service.Connect ( prof, role, deviceAddress.AsObjectArray, scn );
					// True here only means the request was accepted without an exception; the real
					// outcome arrives later through the connection events, which refresh state
					// again.
					BluetoothServiceFactory.updateServicesState();
					return true;
				} catch ( Exception ) {
					return false;
				}
			}
			// Without a service object nothing is attempted.
			return false;
		}

		/// <summary>
		/// Mirrors connectMediaProfile: true means Disconnect returned without throwing, and the
		/// services state is refreshed right after.
		/// </summary>
		public bool disconnectMediaProfile ( Guid serviceGuid, BluetoothAddress deviceAddress ) {
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			TranslateRemoteGuidToLocalProfileTypeAndRole ( serviceGuid, out prof, out role ); 	
			if ( _service != null ) {
				try {
					_service.Disconnect ( prof, role, deviceAddress.AsObjectArray );
					BluetoothServiceFactory.updateServicesState();
					return true;
				} catch ( Exception ) {
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Errors from CancelConnection are ignored, so callers get no indication of whether a
		/// pending connect was stopped.
		/// </summary>
		public void cancelConnect ( Guid guid, BluetoothAddress btAddress ) {
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			TranslateRemoteGuidToLocalProfileTypeAndRole ( guid, out prof, out role );
			try {
				// With a null service the call throws, and that also ends in the empty catch.
				_service.CancelConnection ( prof, role, btAddress.AsObjectArray );
			} catch ( Exception ) {}
		}

		/// <summary>
		/// Checks whether audio is connected to specific device
		/// </summary>
		/// <param name="serviceGuid">audio service GUID</param>
		/// <param name="toAddr">device to check connectivity to</param>
		public bool isAudioConnectedTo ( Guid serviceGuid, BluetoothAddress toAddr ) {
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			TranslateRemoteGuidToLocalProfileTypeAndRole ( serviceGuid, out prof, out role );			
			if ( _service != null ) {
				try {
					// Only one active remote address is read per profile and role, so a non-zero
					// count compares just that address; a zero count falls through to false.
					if ( _service.GetActiveProfileCount ( prof, role ) != 0 ) {
						BluetoothAddress addr = new BluetoothAddress ( ( Array ) _service.GetActiveProfileRemoteDeviceAddress ( prof, role ) );
						return addr.Equals ( toAddr );
					} 
				} catch( Exception ) {
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns status of audio service: enabled, disabled, un-healthy, in use
		/// </summary>
		/// <param name="serviceGuid">audio service GUID</param>
		public ServiceState getAudioServiceState ( Guid serviceGuid ) {
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			TranslateRemoteGuidToLocalProfileTypeAndRole ( serviceGuid, out prof, out role );	
			if ( _service != null ) {
				try {
					// With no active connection on this profile and role, the service is reported
					// as Idle.
					if ( _service.GetActiveProfileCount ( prof, role ) != 0 ) {
						BluetoothAddress addr = new BluetoothAddress ( ( Array ) _service.GetActiveProfileRemoteDeviceAddress ( prof, role ) );

						// The RemoteDeviceAddress application property decides whether the active
						// connection belongs to the device in question; if the property is absent,
						// ToString throws and the outer catch leads to Disabled.
						bool devicesAreSame = addr.Equals( new BluetoothAddress( Application.Current.Properties[ "RemoteDeviceAddress" ].ToString() ));

						// Worked cases: CONNECTED to the same device gives InUse, CONNECTED to
						// another device gives Busy, CONNECTING to another device gives Disabled,
						// and DISCONNECTED gives Idle for any device.
						switch ( _service.GetActiveProfileState ( prof, role ) ) {
							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_TRYING:
							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED:
							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_TRYING_START_ALT:
							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_ONHOLD:
							if ( devicesAreSame ) {
								return ServiceState.InUse;
							} else {
								return ServiceState.Busy;
							}								

							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING:
							if ( devicesAreSame ) {
								return ServiceState.Starting;
							} else {
								return ServiceState.Disabled;
							}							

							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_TERMINATING:
							if ( devicesAreSame ) {
								return ServiceState.Stopping;
							} else {
								return ServiceState.Disabled;
							}

							case BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED:
							return ServiceState.Idle;

							default:
							return ServiceState.Disabled;
						} // switch ( BT_MEDIA_PROFILE_CONNECTION_STATE ..... )
					} else {
						return ServiceState.Idle;
					}
				} catch ( Exception ) {}
			}
			// Reached when there is no service object or any call above threw.
			return ServiceState.Disabled;
		}

		#endregion

		#region DEVMON Events

		/// <summary>
		/// Refreshes shared state first, then picks the event trio for the reported role; roles
		/// other than SRC and SINK leave all three null, so nothing is raised.
		/// </summary>
		private void service_A2DPConnectionStateChanged ( Array remoteAddress, BT_MEDIA_PROFILE_ROLE role, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState ) {

			// update UI and BT connection states
			BluetoothServiceFactory.updateServicesState();

			// Copying each event into a local lets one null check guard each raise.
			ConnectedEventHandler connHandler = null;
			DisconnectedEventHandler disconnHandler = null;
			ConnectionFailEventHandler failHandler = null;

			switch ( role ) {
				case BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SRC:
				connHandler = A2DPSRCConnected;
				disconnHandler = A2DPSRCDisconnected;
				failHandler = A2DPSRCConnectionFailed;
				break;

				case BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SINK:
				connHandler = A2DPSNKConnected;
				disconnHandler = A2DPSNKDisconnected;
				failHandler = A2DPSNKConnectionFailed;
				break;
			}

			if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED ) {
				if ( connHandler != null ) {
					connHandler ( new BluetoothAddress ( remoteAddress ) );
				}
			} else if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED  ) {
				// A drop to DISCONNECTED straight from CONNECTING counts as a failed connection;
				// if nobody listens for failures, the disconnected event is raised instead. Other
				// new states such as TRYING or ONHOLD raise nothing.
				if ( oldConnectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING && failHandler != null ) {
					failHandler ( new BluetoothAddress ( remoteAddress ) );
				} else if ( disconnHandler != null ) {
					disconnHandler ( new BluetoothAddress ( remoteAddress ) );
				}
			}
		}

		/// <summary>
		/// Headset counterpart of the A2DP handler, with the same connected, failed and
		/// disconnected rule but no split by role.
		/// </summary>
		private void service_AGPConnectionStateChanged ( Array remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState ) {

			// update UI and BT connection states
			BluetoothServiceFactory.updateServicesState();

			if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED ) {
				if ( HeadSetConnected != null ) {
					HeadSetConnected ( new BluetoothAddress ( remoteAddress ) );
				}
			} else if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED ) {
				if ( oldConnectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING && HeadSetConnectionFailed != null ) {
					HeadSetConnectionFailed ( new BluetoothAddress ( remoteAddress ) );
				} else if ( HeadSetDisconnected != null ) {
					HeadSetDisconnected ( new BluetoothAddress ( remoteAddress ) );
				}
			}
		} 

		/// <summary>
		/// This handler and the service state, device state, media control, HFAG property, DTMF and
		/// call status handlers below take no action when called.
		/// </summary>
		private void service_MediaServiceStateChanged ( BT_MEDIA_SERVICE_STATE mediaState ) {
	
		} 

		private void service_MediaDeviceStateChanged ( BT_MEDIA_DEVICE_TYPE devtype, BT_MEDIA_DEVICE_STATE devstate ) {
	
		} 

		private void service_MediaControl ( BT_MEDIA_CONTROL_CODE mCode ) {

		}

		private void service_HFAGPropertiesRequested ( BT_MEDIA_HFP_AG_PROPERTIES requestedProperty ) {
		}

		private void service_HFAGDTMFRequested ( string dtmf ) {

		}

		private void service_VDPConnectionStateChanged ( Array remoteAddress, BT_MEDIA_PROFILE_ROLE role, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState ) {
			// The address built here is used only for the connected event; the failure and
			// disconnect branches build their own.
			BluetoothAddress address = new BluetoothAddress ( remoteAddress );

			// update UI and BT connection states
			BluetoothServiceFactory.updateServicesState();

			ConnectedEventHandler connHandler = null;
			DisconnectedEventHandler disconnHandler = null;
			ConnectionFailEventHandler failHandler = null;

			switch ( role ) {
				case BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SRC:
				connHandler = VDPSRCConnected;
				disconnHandler = VDPSRCDisconnected;
				failHandler = VDPSRCConnectionFailed;
				break;

				case BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SINK:
				connHandler = VDPSNKConnected;
				disconnHandler = VDPSNKDisconnected;
				failHandler = VDPSNKConnectionFailed;
				break;
			}

			if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED ) {
				if ( connHandler != null ) {
					connHandler ( address );
				}
			} else if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED ) {
				if ( oldConnectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING && failHandler != null  ) {
					failHandler ( new BluetoothAddress ( remoteAddress ) );
				} else if ( disconnHandler != null ) {
					disconnHandler ( new BluetoothAddress ( remoteAddress ) );
				}
			}
		}
		private void service_HFAGConnectionStateChanged ( Array remoteAddress, BT_MEDIA_PROFILE_CONNECTION_STATE connectionState, BT_MEDIA_PROFILE_CONNECTION_STATE oldConnectionState ) {

			// update UI and BT connection states. don't update if just entered connected state from on-hold, UI and
			// BT connection state doesn't change, so update from here leads to flickering 
			if ( connectionState != BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED || oldConnectionState != BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_ONHOLD ) {
				BluetoothServiceFactory.updateServicesState();
			}

			// Unlike the other handlers, HFConnected fires only on the CONNECTING to CONNECTED
			// transition, so a return to CONNECTED from ONHOLD raises no event.
			if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTED && oldConnectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING ) {
				if ( HFConnected != null ) {
					HFConnected ( new BluetoothAddress ( remoteAddress ) );
				}
			} else if ( connectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_DISCONNECTED ) {
				// Same failure rule as A2DP: DISCONNECTED straight after CONNECTING is a failure
				// when a failure listener exists.
				if ( oldConnectionState == BT_MEDIA_PROFILE_CONNECTION_STATE.BT_MEDIA_PROFILE_CONNECTION_STATE_CONNECTING && HFConnectionFailed != null  ) {
					HFConnectionFailed ( new BluetoothAddress ( remoteAddress ) );
				} else if ( HFDisconnected != null ) {
					HFDisconnected ( new BluetoothAddress ( remoteAddress ) );
				}
			}
		} 

		/// <summary>
		/// Subscribers see the new profile before the services state is refreshed.
		/// </summary>
		private void service_AVDTProfileChanged ( BT_MEDIA_PROFILE new_profile ) {
			if ( AVDTProfileChanged != null ) {
				AVDTProfileChanged ( new_profile );
			}

			BluetoothServiceFactory.updateServicesState();
		}

		private void service_HFAGCallStatusChanged ( int callId, BT_MEDIA_HFP_CALL_STATUS callStatus ) {
			
		}

		#endregion

		#region Internal
		
		/// <summary>
		/// Translates remote service guid to local profile type/role
		/// </summary>
		/// <param name="guid">remote profile guid</param>
		public static void TranslateRemoteGuidToLocalProfileTypeAndRole ( Guid guid, out BT_MEDIA_PROFILE type, out BT_MEDIA_PROFILE_ROLE role ) {
			// Six GUIDs are recognized: the audio and video GUIDs each carry a sink or source
			// role, while hands-free and headset both map to the AG role.
			if ( guid == Defines.BT_GUID_AUDIOSINK ) {
				type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_A2DP;
				role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SINK;
				return;
			} else if ( guid == Defines.BT_GUID_AUDIOSOURCE ) {
				type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_A2DP;
				role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SRC;
				return;
			} else if ( guid == Defines.BT_GUID_VIDEOSINK ) {
				type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_AVDTP;
				role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SINK;
				return;
			} else if ( guid == Defines.BT_GUID_VIDEOSOURCE ) {
				type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_AVDTP;
				role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_SRC;
				return;
			} else if ( guid == Defines.BT_GUID_HANDSFREE ) {
				type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_HFP_AG;
				role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_AG;
				return;
			} else if ( guid == Defines.BT_GUID_HEADSET ) {
				type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_HSP_AG;
				role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_AG;
				return;
			}
			// Any other GUID yields the unspecified pair; IsProfileActive checks for it, while the
			// other callers pass it straight to the service.
			type = BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_UNSPECIFIED;
			role = BT_MEDIA_PROFILE_ROLE.BT_MEDIA_PROFILE_ROLE_UNSPECIFIED;
			return;
		} 

		/// <summary>
		/// True when the service has at least one active connection for the GUID's profile and
		/// role; unknown GUIDs and any exception both give false.
		/// </summary>
		public bool IsProfileActive ( Guid guid ) {
			bool res = false;
			BT_MEDIA_PROFILE prof;
			BT_MEDIA_PROFILE_ROLE role;
			TranslateRemoteGuidToLocalProfileTypeAndRole ( guid, out prof, out role );
			if ( prof != BT_MEDIA_PROFILE.BT_MEDIA_PROFILE_UNSPECIFIED ) {
				try {
					res = _service.GetActiveProfileCount ( prof, role ) != 0;
				} catch ( Exception ) {
					return res;
				}
			}
			return res;
		}

		/// <summary>
		/// On any failure, including a null service, returns an all-zero address rather than null.
		/// </summary>
		public BluetoothAddress GetActiveRemoteDeviceAddress ( Guid guid ) {
			BT_MEDIA_PROFILE_ROLE role;
			BT_MEDIA_PROFILE prof;
			TranslateRemoteGuidToLocalProfileTypeAndRole ( guid, out prof, out role );	
			try {
				return new BluetoothAddress ( ( Array ) _service.GetActiveProfileRemoteDeviceAddress ( prof, role ) );
			} catch ( Exception ) { // skip COM exceptions
			}
			return new BluetoothAddress ( "00:00:00:00:00:00" );
		} 

		#endregion

	}
}
