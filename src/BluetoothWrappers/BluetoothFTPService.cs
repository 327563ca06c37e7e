using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using BluetoothWrappers;
using BTMDevMonSrv;
using BTMShell;
using Microsoft.Win32;
using System.Web;

namespace BluetoothWrappers
{
   /// <summary>
   /// Opens the remote device's file folder in Explorer; the folder is found through a per-device
   /// GUID stored in the registry.
   /// </summary>
   class BluetoothFTPService : BluetoothGenericService, IDisposable
   {

      /// <summary>
      /// Together with the interval this waits up to about 10 seconds (10 tries x 1000 ms) for the
      /// folder to appear.
      /// </summary>
      const int FolderOpenAttempsCount = 10;
      const int FolderOpenAttemptInterval = 1000;

      BackgroundWorker _ftpFolderOpeningTask;
 
      public BluetoothFTPService()
         : base(Defines.BT_GUID_OBEXFILETRANSFER)
      {
         _linkText = (string)Application.Current.FindResource(Defines.STR_FTP_SERVICE_NAME);
         _description = (string)Application.Current.FindResource(Defines.STR_FTP_SERVICE_DESCRIPTION);
         _group = (string) Application.Current.FindResource(Defines.STR_FILEEXCHANGE_GROUP_HEADER);
			
         _ftpFolderOpeningTask = new BackgroundWorker();
         _ftpFolderOpeningTask.DoWork += ftpFolderOpen;
      }

      public override void connect(BluetoothAddress btAddress)
      {
			// A click while a previous open is still retrying is dropped rather than queued, so
			// only one retry loop runs at a time.
			if( !_ftpFolderOpeningTask.IsBusy )
			{
				_ftpFolderOpeningTask.RunWorkerAsync( btAddress );
			}
      }

       void ftpFolderOpen(object sender, DoWorkEventArgs eventArgs )
       {
            RegistryKey mapRegKey = null;
            Byte[] mapArray = null;

            BluetoothAddress btAddress = (BluetoothAddress)eventArgs.Argument;

            // Try to mount btftp from the remote agent side
            try
            {
               CBTLocalRadioClass radioclass = new CBTLocalRadioClass();
               // Mounting is only requested when the device is not already mounted; COM failures
               // below are swallowed so the folder lookup still runs.
               if (radioclass.get_IsFTPMounted(btAddress.AsObjectArray) == 0)
               {
                   radioclass.MountFTP(btAddress.AsObjectArray);
               }
            }
            catch (Exception ex)
            {
                // Only COM-related failures are tolerated; any other exception propagates out of
                // the worker.
                if (!(ex is COMException || ex is InvalidComObjectException || ex is InvalidCastException))
                { throw; }
            }

            // get guid to open associated folder
            try
            {
               mapRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Intel\Bluetooth\FGMAP");
               if (mapRegKey != null)
               {
                  // The value is named by the device address and must hold 16 bytes, since it is
                  // turned into a Guid below.
                  mapArray = (byte[])mapRegKey.GetValue(btAddress.ToString());
                  mapRegKey.Close();
               }
            }
            catch (ObjectDisposedException)
            {
               // currently do not care about these sort of exceptions
            }
            catch (System.Security.SecurityException)
            {
               // currently do not care about these sort of exceptions
            }
            catch (System.UnauthorizedAccessException)
            {
               // currently do not care about these sort of exceptions
            }
            catch (IOException)
            {
               // currently do not care about these sort of exceptions
            }

            // if successful try to open folder
            if (mapArray != null) 
            { 
                // A value of the wrong length makes the Guid constructor throw here, inside the
                // worker.
                Guid mapGuid = new Guid(mapArray);
                for (int i = 0; i < FolderOpenAttempsCount; i++)
                {
                    try
                    {
                        // The namespace key may be created only after the remote listing arrives,
                        // hence the retry loop around this lookup.
                        mapRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\MyComputer\NameSpace\{" + mapGuid.ToString() + "}");
                    }
                    catch (ObjectDisposedException)
                    {
                        // currently do not care about these sort of exceptions
                        break;
                    }
                    catch (System.Security.SecurityException)
                    {
                        // currently do not care about these sort of exceptions
                        break;
                    }

                    if (mapRegKey != null)
                    {
                        // Opens the folder as a child of My Computer, using the namespace GUID
                        // read above.
                        Process.Start(@"shell:::{20d04fe0-3aea-1069-a2d8-08002b30309d}\::{" + mapGuid.ToString() + "}");
                        mapRegKey.Close();
                        break;
                    }

                    // FTP folder might appear asynchronously upon arrival of remote folder listing
                    Thread.Sleep(FolderOpenAttemptInterval);
                }
            }
        }
      public void Dispose()
		{
			_ftpFolderOpeningTask.Dispose();
		}
   }
}
