/*
 * Video sink profile service that connects through the base audio binder path on port 0. Its
 * disconnect depends on the current State.
 */
using System.Windows;

namespace BluetoothWrappers
{
	class BluetoothVDPSNKService : BluetoothAudioService
	{
		public BluetoothVDPSNKService()
			: base(Defines.BT_GUID_VIDEOSINK)
		{
			_linkText = (string)Application.Current.FindResource(Defines.STR_VDP_SERVICE_NAME);
			_description = (string)Application.Current.FindResource(Defines.STR_VDP_SERVICE_DESCRIPTION);
			_group = (string)Application.Current.FindResource(Defines.STR_AUDIOVIDEO_GROUP_HEADER);

			_audioServiceBinder.VDPSNKConnected += onConnected;
			_audioServiceBinder.VDPSNKDisconnected += onDisconnected;
			_audioServiceBinder.VDPSNKConnectionFailed += onConnectionFailed;
		}


		public override void connect(BluetoothAddress addr)
		{
			InternalConnect(_serviceGuid, addr, 0);
		}

		public override void disconnect(BluetoothAddress btAddress)
		{
			// A live link is closed through the base class and marked Stopping until the binder's
			// disconnect event arrives. A link still starting is only marked Stopping without a
			// disconnect call. Other states do nothing.
			if (State == ServiceState.InUse)
			{
				base.disconnect(btAddress);
				State = ServiceState.Stopping;
			}
			else if (State == ServiceState.Starting)
			{
				//connection is in progress
				State = ServiceState.Stopping;
				return;
			}
		}
	}
}
