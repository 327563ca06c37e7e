/*
 * Checks that UICustomization.IsRegistryValueExist reports true only when a value named after the
 * exact GUID exists under the given local-machine key.
 */
using System;
using Btmsrvview;
using Microsoft.Win32;
using Xunit;

namespace ServiceView.Tests
{
    public class UICustomizationTests
    {
        [Fact]
        public void RegistryValueNamedByGuidHidesOnlyWhilePresent()
        {
            const string keyPath = @"Software\ServiceView.Tests\btmsrvview";
            Guid valueName = Guid.NewGuid();
            try
            {
                // The key does not exist yet, so a missing key must give false rather than an
                // exception.
                Assert.False(UICustomization.IsRegistryValueExist(keyPath, valueName));

                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
                {
                    // The value is named by the GUID's braced "B" form, so the check must look for
                    // that spelling; only the value's presence is asserted, not its number.
                    key.SetValue(valueName.ToString("B"), 1);
                }
                Assert.True(UICustomization.IsRegistryValueExist(keyPath, valueName));
                Assert.False(UICustomization.IsRegistryValueExist(keyPath, Guid.NewGuid()));
            }
            finally
            {
                // This runs even when an assertion fails, and passing false keeps it from throwing
                // if the key was never created.
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\ServiceView.Tests", false);
            }
        }
    }
}
