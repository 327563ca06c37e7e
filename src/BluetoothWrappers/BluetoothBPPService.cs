/*
 * Prints a user-chosen file on a remote Bluetooth printer. connect asks the device which formats
 * it accepts and offers a file dialog whose filters come from the extensions table. It then
 * converts the chosen file into a temporary copy, as XHTML or plain text for text files and JPEG
 * for images, and hands that copy to the print helper. onFileOk runs while the dialog is open and
 * refuses files whose extension is not in the selected filter's list, relying on filter index n
 * matching extensions[n - 1]. COM, cast and out-of-memory exceptions are swallowed, so connect
 * returns without reporting them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BTMShell;
using System.Windows.Interop;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.ComponentModel;
using System.Web;
using System.Runtime.InteropServices;
using System.Globalization;

namespace BluetoothWrappers {
    class BluetoothBPPService : BluetoothGenericService {
        /// <summary>
        /// Wraps HTML-encoded text in an XHTML-Print document; the paragraph opened here is closed
        /// by xFooter.
        /// </summary>
        const string xHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<!DOCTYPE html PUBLIC \"-//PWG//DTD XHTML-Print 1.0//EN\" \"http://www.xhtml-print.org/xhtml-print/xhtml-print10.dtd\">\r\n" +
            "<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n" +
            "<head>\r\n" +
            "<title>Bluetooth printed text</title>\r\n" +
            "</head>\r\n" +
            "<body>\r\n" +
            "<p>\r\n";

        const string xFooter = "\r\n</p>\r\n</body>\r\n</html>";

        /// <summary>
        /// Index 0 holds text extensions and index 1 image extensions, in the same order as the
        /// dialog filters, so FilterIndex - 1 selects the matching list.
        /// </summary>
        private List<string>[] extensions;

        public BluetoothBPPService () : base ( Defines.BT_GUID_HCRPRINT ) {
            _linkText = ( string ) Application.Current.FindResource ( "STR_BPP_SERVICE_NAME" );
            _description = ( string ) Application.Current.FindResource ( "STR_BPP_SERVICE_DESCRIPTION" );
            _group = ( string ) Application.Current.FindResource ( "STR_IMAGING_GROUP_HEADER" );

            extensions = new List<string>[ 2 ];

            extensions[ 0 ] = new List<string> ();
            extensions[ 0 ].Add ( "txt" );

            extensions[ 1 ] = new List<string> ();
            extensions[ 1 ].Add ( "bmp" );
            extensions[ 1 ].Add ( "emf" );
            extensions[ 1 ].Add ( "gif" );
            extensions[ 1 ].Add ( "jpg" );
            extensions[ 1 ].Add ( "png" );
            extensions[ 1 ].Add ( "tif" );
            extensions[ 1 ].Add ( "wmf" );
        }

        /// <summary>
        /// Joins one list into a filter pattern: index 0 gives "*.txt" and index 1 gives
        /// "*.bmp;*.emf;*.gif;*.jpg;*.png;*.tif;*.wmf".
        /// </summary>
        private string getExtensionsList ( int index ) {
            string res = "";
            for ( int i = 0; i < extensions[ index ].Count; i++ ) {
                if ( i != 0 ) {
                    res += ";";
                }
                res = res + "*." + extensions[ index ][ i ];
            }
            return res;
        }

        public override void connect ( BluetoothAddress btAddress ) {
            try {
                IBTBPPHelper bppHelper = new CBTBPPHelper ();
                OpenFileDialog openFileDialog = new OpenFileDialog ();
                openFileDialog.FileOk += new CancelEventHandler ( onFileOk );

                ushort supportedFormats = 0;
                // supportedFormats is a bit mask filled in by the native call; it starts at 0, so
                // if the call leaves it untouched only text is offered and text gets the XHTML
                // conversion.
                NativeMethods.MSBtGetBppSupportedFormats ( btAddress.ToString (), ref supportedFormats );

                //text files are always supported
                openFileDialog.Filter
                    = ( string ) Application.Current.FindResource ( "STR_DIALOG_FILE_PATTERN_TEXTS" )
                    + " (" + getExtensionsList ( 0 ) + ")|" + getExtensionsList ( 0 );

                // Bit value 1 adds the image filter, which becomes FilterIndex 2.
                if ( ( supportedFormats & 1 ) != 0 ) {
                    openFileDialog.Filter
                        += "|" + ( string ) Application.Current.FindResource ( "STR_DIALOG_FILE_PATTERN_IMAGES" )
                        + " (" + getExtensionsList ( 1 ) + ")|" + getExtensionsList ( 1 );
                }

                //select file
                if ( openFileDialog.ShowDialog () == false ) {
                    return;
                }

                // The temporary copy keeps the picked file name and gains a suffix when converted:
                // notes.txt becomes notes.txt.xhtml, and photo.png becomes photo.png.jpg.
                string tempPath = Path.GetTempPath () + openFileDialog.SafeFileName;
                BT_BPP_FORMAT format;

                // FilterIndex 1 is always the text filter, since it is added first.
                if ( openFileDialog.FilterIndex == 1 ) {
                    //convert text to xhtml
                    string xContent = File.ReadAllText ( openFileDialog.FileName );

                    // When bit 1 is clear, the printer cannot take plain text, so the text is
                    // HTML-encoded. Spaces become &nbsp; and line breaks become <br/> so the
                    // layout survives rendering.
                    if ( ( supportedFormats & 2 ) == 0 ) {
                        xContent = xHeader + HttpUtility.HtmlEncode ( xContent ).Replace ( " ", "&nbsp;" ).Replace ( Environment.NewLine, "<br/>" ) + xFooter;
                        tempPath += ".xhtml";
                        format = BT_BPP_FORMAT.BT_BPP_FORMAT_0;
                    } else {
                        // Plain text keeps its content and is written out below as UTF-8.
                        format = BT_BPP_FORMAT.BT_BPP_FORMAT_2;
                    }

                    //save converted file in temporary directory
                    byte[] content = System.Text.Encoding.UTF8.GetBytes ( xContent );
                    File.WriteAllBytes ( tempPath, content );
                } else {
                    try {
                        //convert and save any image using windows. We don't trust known bugs in shell32
                        Image image = Image.FromFile ( openFileDialog.FileName );
                        // Every image, whatever its original type, is re-encoded as JPEG through
                        // System.Drawing.
                        tempPath += ".jpg";
                        image.Save ( tempPath, System.Drawing.Imaging.ImageFormat.Jpeg );
                        image.Dispose ();
                        format = BT_BPP_FORMAT.BT_BPP_FORMAT_1;
                    } catch ( OutOfMemoryException ) {
                        IntPtr handle = new WindowInteropHelper ( Application.Current.MainWindow ).Handle;
                        NativeMethods.ShowStructuredErrorMessage ( handle,
                            2304u,
                            2362u,
                            2400u,
                            2457u );
                        return;
                    }
                }

                // The converted temporary copy is sent, not the original file, with _port narrowed
                // to a byte.
                bppHelper.PrintFileExWithFormat ( tempPath, btAddress.AsObjectArray, ( byte ) _port, 1, format );
            } catch ( COMException ) { // connection failure

            } catch ( InvalidComObjectException ) {
                //avoid bug list
            } catch ( InvalidCastException ) {
                //avoid bug list
            } catch ( OutOfMemoryException ) {
                //avoid bug list
            }

        }

        void onFileOk ( object sender, CancelEventArgs e ) {
            OpenFileDialog dialog = sender as OpenFileDialog;
            // Takes the text after the last dot and lower-cases it: "Photo.JPEG" gives "jpeg",
            // which is not in the list and is rejected. For a name with no dot, LastIndexOf
            // returns -1, so the whole name is compared.
            string extension = dialog.SafeFileName.Substring ( dialog.SafeFileName.LastIndexOf ( ".", StringComparison.OrdinalIgnoreCase ) + 1 ).ToLower ( CultureInfo.InvariantCulture );
            if ( extensions[ dialog.FilterIndex - 1 ].IndexOf ( extension ) < 0 ) {
                // Setting Cancel keeps the dialog open so the user can pick another file.
                e.Cancel = true;
                IntPtr handle = new WindowInteropHelper ( Application.Current.MainWindow ).Handle;
                NativeMethods.ShowStructuredErrorMessage ( handle,
                    2304u,
                    2362u,
                    2400u,
                    2480u );
            }
        }
    } // class BluetoothBPPService
} // namespace BluetoothWrappers
