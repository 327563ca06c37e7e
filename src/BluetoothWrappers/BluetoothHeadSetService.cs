/*
 * Headset profile service that mirrors the handsfree service with the two profiles swapped. Its
 * state, hint text and disconnect first check the handsfree state on the shared audio binder and
 * defer to the base audio service only when handsfree is idle. The binder's headset connect,
 * disconnect and failure events are wired to the base handlers in the constructor, and the first
 * state is computed there.
 */
using System.Windows;

namespace BluetoothWrappers
{
   class BluetoothHeadSetService : BluetoothAudioService
   {
      public BluetoothHeadSetService()
                 : base(Defines.BT_GUID_HEADSET)
      {
         _linkText = (string)Application.Current.FindResource(Defines.STR_HSP_SERVICE_NAME);
         _description = (string)Application.Current.FindResource(Defines.STR_HSP_SERVICE_DESCRIPTION);
         _group = (string)Application.Current.FindResource(Defines.STR_TELEPHONY_GROUP_HEADER);
         
         _audioServiceBinder.HeadSetConnected += onConnected;
         _audioServiceBinder.HeadSetDisconnected += onDisconnected;
         _audioServiceBinder.HeadSetConnectionFailed += onConnectionFailed;

         updateServiceState();
      }

      public override void connect(BluetoothAddress btAddress)
      {
         InternalConnect(_serviceGuid, btAddress, (byte)this.Port);
      }

      public override bool IsCancelable
      {
         get { return true; }
      }

      public override void updateServiceState()
      {
         // If handsfree is in use or busy, the headset is shown Busy. If handsfree is starting or
         // stopping, it is shown Disabled. Otherwise the base class decides.
         ServiceState hfpState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_HANDSFREE);

         if (ServiceState.InUse == hfpState || ServiceState.Busy == hfpState)
         {
            State = ServiceState.Busy;
         }
         else if (ServiceState.Starting == hfpState || ServiceState.Stopping == hfpState)
         {
            State = ServiceState.Disabled;
         }
         else
         {
            base.updateServiceState();
         }
      }

      public override string StateHintText
      {
         get
         {
            // Checked on every read, so the hint tracks the live handsfree state.
            ServiceState hfpState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_HANDSFREE);

            //if HF state indicates a busy state the info about device
            //the HP is connected to 
            if (ServiceState.InUse == hfpState || ServiceState.Busy == hfpState)
            {
               // While handsfree holds the link, the hint describes the handsfree connection
               // instead of this service.
               return BluetoothAudioServiceBinder.getInstance().ServiceBusyHintText(Defines.BT_GUID_HANDSFREE);
            }

            return base.StateHintText;
         }
      }

      public override void disconnect(BluetoothAddress btAddress)
      {
         ServiceState hfpState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_HANDSFREE);
		   // Taken up front because the handsfree link may be on another device than btAddress,
		   // and that address is the one to close.
		   BluetoothAddress activebtAddress = _audioServiceBinder.GetActiveRemoteDeviceAddress(Defines.BT_GUID_HANDSFREE);

         // An active handsfree link is closed in place of the headset. The result of the binder
         // call sets State to Stopping (accepted) or Idle (refused), and the base disconnect is
         // skipped.
         if (hfpState == ServiceState.InUse || hfpState == ServiceState.Busy)
         {
            if (_audioServiceBinder.disconnectMediaProfile(Defines.BT_GUID_HANDSFREE, activebtAddress))
            {
               State = ServiceState.Stopping;
            }
            else
            {
               State = ServiceState.Idle;
            }
         }
         else
         {
            base.disconnect(btAddress);
         }
      }
   }
}
