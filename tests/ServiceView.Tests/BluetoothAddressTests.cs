/*
 * Checks that a BluetoothAddress built from a 48-bit number and one built from its six bytes,
 * lowest byte first, print the same colon-separated text, give equal byte and boxed-object arrays
 * and compare equal, while an address one higher compares unequal.
 */
using System.Linq;
using BluetoothWrappers;
using Xunit;

namespace ServiceView.Tests
{
    public class BluetoothAddressTests
    {
        [Fact]
        public void LongBytesAndTextFormsAgree()
        {
            BluetoothAddress fromLong = new BluetoothAddress(0x001A7DDA7113L);
            // The bytes run least significant first, so 0x13 here is the low byte of the number
            // above and comes last in the text.
            BluetoothAddress fromBytes = new BluetoothAddress(new byte[] { 0x13, 0x71, 0xDA, 0x7D, 0x1A, 0x00 });

            Assert.Equal("00:1A:7D:DA:71:13", fromLong.ToString());
            Assert.Equal("00:1A:7D:DA:71:13", fromBytes.ToString());
            Assert.Equal(fromLong.AsByteArray, fromBytes.AsByteArray);
            Assert.Equal(fromLong.AsByteArray.Cast<object>(), fromLong.AsObjectArray);
            Assert.Equal(fromLong, fromBytes);
            Assert.NotEqual(fromLong, new BluetoothAddress(0x001A7DDA7114L));
        }
    }
}
