/*
 * Central registry of service objects keyed by profile GUID, plus a map from profile GUID to the
 * registry identifier that can switch that service off. Initialize must run first: createService,
 * updateServicesState and getConnectedServices all read the dictionary it fills, and
 * updateServicesState indexes it directly. Every caller that asks for a registered GUID gets the
 * same shared instance. A lazily built RemoteDevice describes the device whose address the
 * application stores in its properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BluetoothWrappers;
using System.Web;

namespace BluetoothWrappers
{

   static class BluetoothServiceFactory
   {
		/// <summary>
		/// One long-lived instance per supported profile; its state and event subscriptions persist
		/// across callers.
		/// </summary>
		static Dictionary<Guid, BluetoothGenericService> _serviceDescriptions = new Dictionary<Guid, BluetoothGenericService>();
		/// <summary>
		/// Maps a profile GUID to the registry identifier checked by checkIsServiceEnable.
		/// </summary>
		static Dictionary<Guid, Guid> _serviceGuids = new Dictionary<Guid, Guid>();
		static RemoteDevice _instance;

		public static void Initialize()
		{
			// Clearing first lets Initialize run more than once; Add throws on a key that is
			// already present.
			_serviceDescriptions.Clear();

			_serviceDescriptions.Add(Defines.BT_GUID_OBEXFILETRANSFER, new BluetoothFTPService());
			_serviceDescriptions.Add(Defines.BT_GUID_OBEXOBJECTPUSH, new BluetoothOPPService());
			_serviceDescriptions.Add(Defines.BT_GUID_IMAGINGRESPONDER, new BluetoothBIPService());
			_serviceDescriptions.Add(Defines.BT_GUID_AUDIOSOURCE, new BluetoothA2DPSRCService());
			_serviceDescriptions.Add(Defines.BT_GUID_AUDIOSINK, new BluetoothA2DPSNKService());
			_serviceDescriptions.Add(Defines.BT_GUID_HANDSFREE, new BluetoothHFService());
			_serviceDescriptions.Add(Defines.BT_GUID_HEADSET, new BluetoothHeadSetService());
			// Backup and restore are two instances of the same sync class. The restore one is
			// stored under its own restore GUID, so both can coexist as separate entries.
			_serviceDescriptions.Add(Defines.BT_GUID_IRMCSYNC, new BluetoothSyncService(BluetoothSyncService.SyncServiceMode.SyncBackup));
			_serviceDescriptions.Add(Defines.BT_GUID_IRMCSYNC_RESTORE, new BluetoothSyncService(BluetoothSyncService.SyncServiceMode.SyncRestore));
			_serviceDescriptions.Add(Defines.BT_GUID_PHONEBOOKACCESSPSE, new BluetoothPBAPService());
			_serviceDescriptions.Add(Defines.BT_GUID_DIRECTPRINTING, new BluetoothBPPService());
			_serviceDescriptions.Add(Defines.BT_GUID_VIDEOSOURCE, new BluetoothVDPSRCService());
			_serviceDescriptions.Add(Defines.BT_GUID_VIDEOSINK, new BluetoothVDPSNKService());

			_serviceGuids.Clear();

			_serviceGuids.Add(Defines.BT_GUID_AUDIOSINK, Defines.REGISTRY_A2DP_SINK_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_AUDIOSOURCE, Defines.REGISTRY_A2DP_SOURCE_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_BASICPRINTING, Defines.REGISTRY_BPP_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_HANDSFREE, Defines.REGISTRY_HFP_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_HEADSET, Defines.REGISTRY_HSP_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_OBEXFILETRANSFER, Defines.REGISTRY_FTP_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_OBEXOBJECTPUSH, Defines.REGISTRY_OPP_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_PHONEBOOKACCESSPSE, Defines.REGISTRY_PBAP_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_IRMCSYNC, Defines.REGISTRY_SYNC_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_VIDEOSINK, Defines.REGISTRY_VDP_SINK_DISABLE);
			_serviceGuids.Add(Defines.BT_GUID_VIDEOSOURCE, Defines.REGISTRY_VDP_SOURCE_DISABLE);
		}

		public static BluetoothGenericService createService(Guid guid)
		{
			BluetoothGenericService service;
			// Registered GUIDs return the shared instance. Unknown ones get a fresh generic
			// service on each call that is not stored, so it never appears in
			// getConnectedServices.
			if (_serviceDescriptions.TryGetValue(guid, out service))
			{
				return service;
			}
			return new BluetoothGenericService(guid);
		}

		/// <summary>
		/// Refreshes the registered services through the dictionary indexer, which throws
		/// KeyNotFoundException if Initialize has not filled it.
		/// </summary>
		public static void updateServicesState()
		{
			_serviceDescriptions[Defines.BT_GUID_OBEXFILETRANSFER].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_OBEXOBJECTPUSH].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_AUDIOSOURCE].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_AUDIOSINK].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_HANDSFREE].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_HEADSET].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_IRMCSYNC].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_IRMCSYNC_RESTORE].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_PHONEBOOKACCESSPSE].updateServiceState();
			_serviceDescriptions[Defines.BT_GUID_DIRECTPRINTING].updateServiceState();
			// video services
		   _serviceDescriptions[Defines.BT_GUID_VIDEOSOURCE].updateServiceState();
		   _serviceDescriptions[Defines.BT_GUID_VIDEOSINK].updateServiceState();
		}

		public static RemoteDevice getRemoteDevice()
		{
			if (_instance == null)
			{
				// Built on first use from the RemoteDeviceAddress application property, which must
				// be set by then, and cached after that.
				_instance = new RemoteDevice(new BluetoothAddress(Application.Current.Properties[@"RemoteDeviceAddress"].ToString()));
			}
			return _instance;
		}

		public static void refreshRemoteDevice()
		{
			// Only replaces a device that already exists; if none exists yet, the next
			// getRemoteDevice call builds it from the current address.
			if (_instance != null)
			{
				_instance = new RemoteDevice(new BluetoothAddress(Application.Current.Properties[@"RemoteDeviceAddress"].ToString()));
			}
		}
		/// <summary>
		/// Returns the keys of every registered service whose isConnectedTo reports the given
		/// address, or an empty list if none does.
		/// </summary>
		public static List<Guid> getConnectedServices(BluetoothAddress toAddr)
		{
			List<Guid> connectedtoAddrList = new List<Guid>();

			foreach (KeyValuePair<Guid, BluetoothGenericService> serv in _serviceDescriptions)
			{
				if (serv.Value.isConnectedTo(toAddr))
				{
					connectedtoAddrList.Add(serv.Key);
				}
			}
			return connectedtoAddrList;
		}

		public static List<BluetoothGenericService> A2DPServices
		{
			// A new list on each read, holding the shared sink and source instances in that order.
			get { return new List<BluetoothGenericService> { createService(Defines.BT_GUID_AUDIOSINK), createService(Defines.BT_GUID_AUDIOSOURCE) }; }
		}

		public static List<Guid> MediaServices
		{
			get { return new List<Guid> { Defines.BT_GUID_AUDIOSINK, Defines.BT_GUID_AUDIOSOURCE, Defines.BT_GUID_HANDSFREE, Defines.BT_GUID_HEADSET,Defines.BT_GUID_VIDEOSOURCE,Defines.BT_GUID_VIDEOSINK }; }
		}
					
		/// <summary>
		/// Returns false when a value for the service's mapped registry identifier exists under the
		/// btmsrvview key, and true otherwise.
		/// </summary>
		public static bool checkIsServiceEnable(Guid serviceGuid)
        {
            Guid registryId;
            _serviceGuids.TryGetValue(serviceGuid, out registryId);

			
			bool res = Btmsrvview.UICustomization.IsRegistryValueExist(@"Software\Intel\Bluetooth\btmsrvview",registryId);
            if (res == true)
            {
                return false;
            }
            return true;
        }
	}
}
