/*
 * Declares the Win32 window functions and the shell extension exports of the stack that the
 * program calls through P/Invoke.
 */
using System;
using System.Runtime.InteropServices;

namespace BluetoothWrappers
{
    /// <summary>
    /// Calls into user32 and into the Bluetooth stack's shell extension.
    /// </summary>
    static class NativeMethods
    {
        public const uint WM_CLOSE = 0x0010;

        /// <summary>
        /// CharSet.Unicode makes the marshaller pass strings as UTF-16 and bind the W export,
        /// FindWindowW here.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetProp(IntPtr hWnd, string lpString);

        /// <summary>
        /// A Win32 BOOL is four bytes, and UnmanagedType.Bool maps it so that any nonzero value
        /// gives true.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// SendMessage returns only after the target window has handled the message, such as
        /// WM_CLOSE, and it passes back that window's result.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The ref parameter is passed by pointer, so the function writes the formats into the
        /// caller's variable.
        /// </summary>
        [DllImport("btmshellex.dll", CharSet = CharSet.Unicode)]
        public static extern int MSBtGetBppSupportedFormats(string address, ref ushort supportedFormats);

        [DllImport("btmshellex.dll", CharSet = CharSet.Unicode)]
        public static extern int MSBtGetPbapSupportedStorages(string address, ref ushort supportedStorages);

        [DllImport("btmshellex.dll")]
        public static extern int ShowStructuredErrorMessage(IntPtr hwndParent, uint captionId, uint titleId, uint headerId, uint messageId);
    }
}
