/*
 * Tracks a video profile link through Idle, Starting, InUse and Stopping, driven by the binder's
 * VDP connected, disconnected and failure events. connect starts a link only from Idle; the
 * connected event moves it to InUse. disconnect depends on role: a source closes the local
 * renderer window, while a sink asks the binder to disconnect. A stop requested while Starting is
 * finished when the connected event arrives.
 */
using System;
using System.Windows.Threading;

namespace BluetoothWrappers
{
    class BluetoothVDPService : BluetoothAudioService
    {
        public BluetoothVDPService(Guid guid)
            : base(guid)   
        {
            _linkText = (string)System.Windows.Application.Current.FindResource("STR_VDP_SERVICE_NAME");
            _description = (string)System.Windows.Application.Current.FindResource("STR_VDP_SERVICE_DESCRIPTION");

            _group = (String)System.Windows.Application.Current.FindResource("STR_AUDIOVIDEO_GROUP_HEADER");

            _audioServiceBinder.VDPConnected += new BluetoothAudioServiceBinder.ConnectedEventHandler(this.onConnected);
            _audioServiceBinder.VDPDisconnected += new BluetoothAudioServiceBinder.DisconnectedEventHandler(this.onDisconnected);
            _audioServiceBinder.VDPConnectionFailed += new BluetoothAudioServiceBinder.ConnectionFailEventHandler(this.onConnectionFailed);

            // Seeds the state from the binder so a link already up when this object is built is
            // reflected.
            _state = _audioServiceBinder.getVDPServiceState();
        }

        public override void connect(BluetoothAddress addr)
        {
            if (_audioServiceBinder != null && this.State == ServiceState.Idle)
            {
                BluetoothAudioServiceBinder.connectToVDP(addr);
                this.State = ServiceState.Starting;
            }
        }

        public override void disconnect(BluetoothAddress btAddress)
        {
            if (this.State == ServiceState.InUse)
            {
                if (_serviceGuid == Defines.BT_GUID_VIDEOSOURCE)
                {                   
                    // Finds a top-level window of class VideoRenderer; the state stays InUse here
                    // until onDisconnected sets Idle.
                    IntPtr hwnd = NativeMethods.FindWindowEx(IntPtr.Zero, IntPtr.Zero, "VideoRenderer", null);

                    if (hwnd != IntPtr.Zero)
                    {
                        NativeMethods.SendMessage(hwnd, NativeMethods.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                else if (_serviceGuid == Defines.BT_GUID_VIDEOSINK)
                {
                    // If the binder accepts the request, wait in Stopping for the disconnected
                    // event; otherwise settle on Idle at once.
                    if (_audioServiceBinder.disconnectVDP())
                    {
                        this.State = ServiceState.Stopping;
                    }
                    else
                    {
                        this.State = ServiceState.Idle;
                    }
                }
            }
            else if (this.State == ServiceState.Starting)
            {
                // No link exists yet to close; Stopping makes onConnected tear the link down when
                // it arrives.
                this.State = ServiceState.Stopping;
            }
        }

        public override void onConnected(BluetoothAddress btAddress)
        {
            // Idle is accepted too, so a link not started through connect here is still tracked as
            // InUse.
            if (this.State == ServiceState.Starting || this.State == ServiceState.Idle)
            {
                this.State = ServiceState.InUse;
            }
            else if (this.State == ServiceState.Stopping)
            {
                _audioServiceBinder.disconnectVDP();
                this.State = ServiceState.Idle;
            }
        }

        public override void onDisconnected(BluetoothAddress btAddress)
        {
            // Acted on after a local stop request, and in use, where the video source's stream
            // ends by its player window closing or the remote dropping the link.
            if (this.State == ServiceState.Stopping || this.State == ServiceState.InUse)
            {
                this.State = ServiceState.Idle;
            }
        }

        public override void updateServiceState()
        {
            // Overwrites the tracked state with the binder's current one.
            this.State = _audioServiceBinder.getVDPServiceState();
        }
    }
}
