/*
 * Personal information backup and restore over the sync profile, run through a COM sync helper.
 * The mode chosen at construction picks the texts and whether connect asks for a file to write or
 * one to read. That file, the address and the port are passed to the helper.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using BTMShell;
using Microsoft.Win32;

namespace BluetoothWrappers
{
    class BluetoothSyncService : BluetoothGenericService
   {
		public enum SyncServiceMode
		{
			None,
			SyncBackup,
			SyncRestore
		}

		/// <summary>
		/// Fixed at construction. With None, connect creates the helper but starts nothing, and the
		/// constructor leaves link text and description unset.
		/// </summary>
		SyncServiceMode _serviceMode;

	  public BluetoothSyncService(SyncServiceMode mode)
		  : base(Defines.BT_GUID_IRMCSYNC)
      {
		  // Both modes share the same sync GUID in the base class; the factory tells them apart
		  // only by the key it stores each under.
		  _serviceMode = mode;
		  if (_serviceMode == SyncServiceMode.SyncBackup)
		  {
			  _linkText = (string)Application.Current.FindResource(Defines.STR_SYNCH_BACKUP_SERVICE_NAME);
			  _description = (string)Application.Current.FindResource(Defines.STR_SYNCH_BACKUP_SERVICE_DESCRIPTION);
		  }
		  else if (_serviceMode == SyncServiceMode.SyncRestore)
		  {
			  _linkText = (string)Application.Current.FindResource(Defines.STR_SYNCH_RESTORE_SERVICE_NAME);
			  _description = (string)Application.Current.FindResource(Defines.STR_SYNCH_RESTORE_SERVICE_DESCRIPTION);
		  }
         _group = (string)Application.Current.FindResource(Defines.STR_DATASYNCH_GROUP_HEADER);
      }

      public override void connect(BluetoothAddress btAddress)
      {
            try
            {
                IBTSyncHelper syncHelper = new CBTSyncHelperClass();

                if (_serviceMode == SyncServiceMode.SyncBackup)
                {
                    Microsoft.Win32.SaveFileDialog backupDialog = new Microsoft.Win32.SaveFileDialog();
                    backupDialog.Filter = (string)Application.Current.FindResource(Defines.STR_PIM_BACKUP_FILE_PATTERN) + " (*.pim)|*.pim";
                    // The default file name is the remote device name plus .pim, so the factory's
                    // remote device must be resolvable here.
                    backupDialog.FileName = BluetoothServiceFactory.getRemoteDevice().Name + @".pim";

                    if (backupDialog.ShowDialog() == false)
                    { return; }

                    // _port is cast to a byte for the helper, as the other services do with their
                    // port.
                    syncHelper.StartBackup(backupDialog.FileName, btAddress.AsObjectArray, (byte)_port);
                }
                else if (_serviceMode == SyncServiceMode.SyncRestore)
                {
                    Microsoft.Win32.OpenFileDialog restoreDialog = new Microsoft.Win32.OpenFileDialog();
                    restoreDialog.Filter = (string)Application.Current.FindResource(Defines.STR_PIM_BACKUP_FILE_PATTERN) + " (*.pim)|*.pim";
                    restoreDialog.FileName = BluetoothServiceFactory.getRemoteDevice().Name + @".pim";

                    if (restoreDialog.ShowDialog() == false)
                    { return; }

                    syncHelper.StartRestore(restoreDialog.FileName, btAddress.AsObjectArray, (byte)_port);
                }
            }
            catch (COMException) 
				{ }
            catch (InvalidComObjectException)
				{ }
            catch (InvalidCastException)
				{ }
         }

        public SyncServiceMode Mode
        {
            get { return _serviceMode; }
        }

    }
}
