/*
 * Runs a PBAP backup from a remote device instead of opening a connection. connect first looks for
 * a top-level window tagged with this device's address and brings it forward. Only when no such
 * window is found and no backup is running does it hand the address to a BackgroundWorker. The
 * worker queries the device's supported storages, then configures and completes the backup through
 * a COM sync helper, and always resets State to Idle at the end.
 */
using System;
using BluetoothViewModel;
using System.Windows;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BluetoothWrappers
{
    class BluetoothPBAPService : BluetoothGenericService
    {
        private System.ComponentModel.BackgroundWorker _pbapBackupTask;

        public BluetoothPBAPService()
            : base(Defines.BT_GUID_PHONEBOOKACCESSPSE)
        {
            this._linkText = (string)Application.Current.FindResource("STR_SYNCHPBAP_SERVICE_NAME");
            this._description = (string)Application.Current.FindResource("STR_SYNCHPBAP_SERVICE_DESCRIPTION");
            this._group = (string)Application.Current.FindResource("STR_DATASYNCH_GROUP_HEADER");

            _pbapBackupTask = new BackgroundWorker();
            _pbapBackupTask.DoWork += new DoWorkEventHandler(pbapBackupTask_DoWork);
        }

        /// <summary>
        /// Connect is not an entirely appropriate name for this method since this method
        /// causes only the data to be backed up.
        /// </summary>
        public override void connect(BluetoothAddress btAddress)
        {
            try
            {
                IntPtr hwndPrevious = NativeMethods.FindWindow(null, null);
                bool PIMMgrFound = false;

                while (hwndPrevious != IntPtr.Zero)
                {
                    if (hwndPrevious != IntPtr.Zero)
                    {
                        // The property name is the address as twelve lowercase hex digits; for
                        // example, 0x001A7DDA7113 gives "001a7dda7113". A window carrying that
                        // property stops the search and blocks a new backup.
                        IntPtr hProp = NativeMethods.GetProp(hwndPrevious, btAddress.AsLong.ToString("x12"));
                        if (hProp != IntPtr.Zero)
                        {
                            NativeMethods.SetForegroundWindow(hwndPrevious);
                            PIMMgrFound = true;
                            break;
                        }
                    }

                    hwndPrevious = NativeMethods.GetWindow(hwndPrevious, Defines.GW_HWNDNEXT);
                }

                // A click while a previous backup is still running is dropped, since
                // RunWorkerAsync would throw InvalidOperationException.
                if (!PIMMgrFound && !_pbapBackupTask.IsBusy)
                {
                    _pbapBackupTask.RunWorkerAsync(btAddress);
                }
            }
            catch (COMException) { }
            catch (InvalidComObjectException) { }
            catch (InvalidCastException) { }
        }

        private void pbapBackupTask_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BluetoothAddress btAddress = (BluetoothAddress)e.Argument;

                UInt16 deviceStorage = 0;
                // The address text passed here depends on how btAddress was built, since ToString
                // returns the stored text rather than rebuilding it.
                NativeMethods.MSBtGetPbapSupportedStorages(btAddress.ToString(), ref deviceStorage);

                BTMShell.IBTSyncHelper syncHelper = new BTMShell.CBTSyncHelperClass();
                // The port and the storage value are both narrowed to byte, so only their low
                // eight bits reach the helper.
                syncHelper.ConfigurePBAPBackupOperation(btAddress.AsObjectArray, (byte)this._port, (byte)deviceStorage);
                State = ServiceState.Starting;
                // State is Starting only for the duration of this blocking call; a failure
                // returns it to Idle as well.
                syncHelper.CompletePBAPBackupOperation();
            }
            catch (COMException) { }
            catch (InvalidComObjectException) { }
            catch (InvalidCastException) { }
            finally
            {
                // State is set here from the worker thread, not from the thread that called
                // connect.
                State = ServiceState.Idle;
            }
        }
    }
}
