/*
 * Checks RemoteDevice against the stored device answers: a listed address gives its stored name,
 * imaging support and ten services with their ports and PSM, while an unlisted address falls back
 * to its own text as the name, with no imaging support and no services.
 */
using System.Linq;
using BluetoothWrappers;
using Xunit;

namespace ServiceView.Tests
{
    // The device stand-in answers from devices.txt beside the program.
    public class RemoteDeviceTests
    {
        [Fact]
        public void KnownDeviceHasItsNameImagingAndServicesWithPorts()
        {
            RemoteDevice device = new RemoteDevice(new BluetoothAddress(0x001A7DDA7113L));

            Assert.Equal("Phone", device.Name);
            Assert.True(device.IsBIPSupported);

            // The assertions pick services by index, so they depend on Services listing them in
            // the same order on every run.
            BluetoothGenericService[] services = device.Services.ToArray();
            Assert.Equal(10, services.Length);
            Assert.Equal(10, services[0].Port);
            // The sync record brings the restore service with the same port.
            Assert.Equal(9, services[3].Port);
            Assert.Equal(9, services[4].Port);
            Assert.Equal(25, services[9].PSM);
        }

        [Fact]
        public void UnknownDeviceIsNamedByItsAddressAndHasNoServices()
        {
            RemoteDevice device = new RemoteDevice(new BluetoothAddress(0x0000000000ABL));

            // The fallback name uses the same upper-case, colon-separated form as
            // BluetoothAddress.ToString.
            Assert.Equal("00:00:00:00:00:AB", device.Name);
            Assert.False(device.IsBIPSupported);
            Assert.Empty(device.Services);
        }
    }
}
