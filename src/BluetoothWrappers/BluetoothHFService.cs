/*
 * Handsfree profile service whose state, hint text and disconnect all depend on the headset
 * profile, which it reads from the shared audio binder. Only when the headset is idle does it fall
 * back to the base audio service behaviour. Connection results arrive later through the binder's
 * handsfree events, which the constructor hooks to the base handlers before it computes the first
 * state.
 */
using System.Windows;

namespace BluetoothWrappers
{
  class BluetoothHFService : BluetoothAudioService
   {
      public BluetoothHFService()
         : base(Defines.BT_GUID_HANDSFREE)
      {
         _linkText = (string)Application.Current.FindResource(Defines.STR_HFP_SERVICE_NAME);
         _description = (string)Application.Current.FindResource(Defines.STR_HFP_SERVICE_DESCRIPTION);
         _group = (string)Application.Current.FindResource(Defines.STR_TELEPHONY_GROUP_HEADER);

         _audioServiceBinder.HFConnected += onConnected;
         _audioServiceBinder.HFDisconnected += onDisconnected;
         _audioServiceBinder.HFConnectionFailed += onConnectionFailed;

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
         // A headset that is in use or busy makes handsfree Busy. A headset that is starting or
         // stopping makes it Disabled. Any other headset state leaves the decision to the base
         // class.
         ServiceState hspState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_HEADSET);

         if (ServiceState.InUse == hspState || ServiceState.Busy == hspState)
         {
            State = ServiceState.Busy;
         }
         else if (ServiceState.Starting == hspState || ServiceState.Stopping == hspState)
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
            // The headset state is read again on each access, so the hint follows the binder's
            // current state rather than the cached State.
            ServiceState hspState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_HEADSET);

            //if HSP state indicates a busy state the info about device
            //the HP is connected to 
            if (ServiceState.InUse == hspState || ServiceState.Busy == hspState)
            {
               // While the headset holds the link, the hint describes the headset's connection,
               // taken from the binder singleton.
               return BluetoothAudioServiceBinder.getInstance().ServiceBusyHintText(Defines.BT_GUID_HEADSET);
            }

            return base.StateHintText;
         }
      }

      public override void disconnect(BluetoothAddress btAddress)
      {
         ServiceState hspState = _audioServiceBinder.getAudioServiceState(Defines.BT_GUID_HEADSET);
			// Read before the branch so the headset connection on its own remote address can be
			// closed, which may differ from btAddress.
			BluetoothAddress activebtAddress = _audioServiceBinder.GetActiveRemoteDeviceAddress(Defines.BT_GUID_HEADSET);

         // When the headset owns the audio link, the headset connection is closed instead of this
         // one. State becomes Stopping if the binder accepted the request and Idle if it refused;
         // btAddress is not used on this path.
         if (hspState == ServiceState.InUse || hspState == ServiceState.Busy)
         {
            if (_audioServiceBinder.disconnectMediaProfile(Defines.BT_GUID_HEADSET, activebtAddress))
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
