using System;
using Microsoft.Win32;

namespace Btmsrvview
{
    /// <summary>
    /// Reads the registry values by which an administrator hides parts of the window.
    /// </summary>
    static class UICustomization
    {
        /// <summary>
        /// True where the HKEY_LOCAL_MACHINE key exists and holds a value named by the GUID in its
        /// {...} form; false where the key or the value is missing or can't be read.
        /// </summary>
        public static bool IsRegistryValueExist(string keyPath, Guid valueName)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    return key != null && key.GetValue(valueName.ToString("B")) != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
