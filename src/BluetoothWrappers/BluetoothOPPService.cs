/*
 * Sends one user-chosen file to the remote device by starting rundll32 on the SendTo entry of
 * btmshellex.dll beside this assembly, with arguments of the form file?address?port?psm. When the
 * remote device supports the imaging profile and the file has an image extension, the imaging
 * responder's port and PSM are used with a /b flag instead of this service's own. The call returns
 * once the process has started and does not wait for the transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;

namespace BluetoothWrappers
{

    class BluetoothOPPService : BluetoothGenericService
   {
      public BluetoothOPPService()
         : base(Defines.BT_GUID_OBEXOBJECTPUSH)
      {
         _linkText = (string)Application.Current.FindResource(Defines.STR_OPP_SERVICE_NAME);
         _description = (string)Application.Current.FindResource(Defines.STR_OPP_SERVICE_DESCRIPTION);
         _group = (string)Application.Current.FindResource(Defines.STR_FILEEXCHANGE_GROUP_HEADER);
      }
        public override void connect(BluetoothAddress btAddress)
      {
            bool transferImage = false;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = (string)Application.Current.FindResource(Defines.STR_DIALOG_FILE_PATTERN_ALL_FILES) + "(*.*)|*.*";

            // A cancelled dialog ends the call with nothing sent.
            if (dlg.ShowDialog() == false)
            {
                return;
            }

            // The image check only runs when the remote device reports imaging support; otherwise
            // every file goes as a plain object push.
            if (BluetoothServiceFactory.getRemoteDevice().IsBIPSupported)
            {
                transferImage = isImage(dlg.FileName);
            }
            
            try
            {
                using (Process transferOverOPPProcess = new Process())
                {
                    transferOverOPPProcess.StartInfo.FileName = @"rundll32.exe";
                    transferOverOPPProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", string.Empty).Replace("/", @"\"));

                    string asmpath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    if (transferImage)
                    {
                        // This is the shared instance the factory registered for the imaging GUID,
                        // so its Port and PSM describe that profile, not this one.
                        BluetoothGenericService btSerivce = BluetoothServiceFactory.createService(Defines.BT_GUID_IMAGINGRESPONDER);
                        transferOverOPPProcess.StartInfo.Arguments = "\"" + asmpath + "\\btmshellex.dll\"," + "SendTo" + " /b " + dlg.FileName + "?" + btAddress.ToString() + "?" + btSerivce.Port + "?" + btSerivce.PSM;
                    }
                    else
                    {
                        transferOverOPPProcess.StartInfo.Arguments = "\"" + asmpath + "\\btmshellex.dll\"," + "SendTo" + " " + dlg.FileName + "?" + btAddress.ToString() + "?" + this.Port + "?" + this.PSM;
                    }

                    // The using block disposes only the Process handle after start; the child
                    // process keeps running. If the launch fails, the Win32Exception below is
                    // swallowed.
                    transferOverOPPProcess.Start();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //no action
            }

        }

      /// <summary>
      /// The text after the last dot is compared, case-insensitively, to a fixed list. For example,
      /// photo.jpg yields JPG and matches. A name with no dot gets index -1 + 1 = 0, so the whole
      /// name is compared; README gives false.
      /// </summary>
      private static Boolean isImage(string fileName)
      {
         //get file extension
         string extension = fileName.Substring(fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);
         extension = extension.ToUpper(CultureInfo.InvariantCulture);
			List<string> picExtentions = new List<string> { "BMP", "EMF", "WMF", "JPEG", "JPG", "PNG", "GIF", "TIFF", "TIF", "EXIF" };

         if (picExtentions.IndexOf(extension) != -1)
         {
            return true;
         }

         return false;
      } 

    }
}
