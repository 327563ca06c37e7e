/*
 * Video source profile service that connects through the base audio binder path on port 0.
 * Disconnecting a live link means asking the top-level VideoRenderer window to close.
 */
using System;
using System.Windows;


namespace BluetoothWrappers
{
	class BluetoothVDPSRCService : BluetoothAudioService
	{
		public BluetoothVDPSRCService()
			: base(Defines.BT_GUID_VIDEOSOURCE)
		{
			_linkText = (string)Application.Current.FindResource(Defines.STR_VDP_SERVICE_NAME);
			_description = (string)Application.Current.FindResource(Defines.STR_VDP_SERVICE_DESCRIPTION);
			_group = (string)Application.Current.FindResource(Defines.STR_AUDIOVIDEO_GROUP_HEADER);

			_audioServiceBinder.VDPSRCConnected += onConnected;
			_audioServiceBinder.VDPSRCDisconnected += onDisconnected;
			_audioServiceBinder.VDPSRCConnectionFailed += onConnectionFailed;
		}

		public override void connect(BluetoothAddress addr)
		{
			InternalConnect(_serviceGuid, addr, 0);
		}

		public override void disconnect(BluetoothAddress btAddress)
		{
			if (State == ServiceState.InUse)
			{
				// Finds a top-level window with class name VideoRenderer; IntPtr.Zero means none
				// was found and nothing is sent.
				IntPtr hwnd = NativeMethods.FindWindowEx(IntPtr.Zero, IntPtr.Zero, "VideoRenderer", null);

				if (hwnd != IntPtr.Zero)
				{
					// SendMessage waits for the window to handle WM_CLOSE. State is left unchanged
					// on this path whatever the result, so it changes only when the binder reports
					// the disconnect.
					IntPtr result = NativeMethods.SendMessage(hwnd, NativeMethods.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);

					if (result != IntPtr.Zero)
					{
						return;
					}
				}
			}
			else if (State == ServiceState.Starting)
			{
				//connection is in progress
				State = ServiceState.Stopping;
			}

		}

	}
}
