/*
 * Holds one six-byte Bluetooth device address in three forms side by side: a long, a byte array
 * with the least significant byte at index 0, and hex text with the most significant byte first.
 * Each constructor fills all three through initFromString, initFromByteArray or its own loop.
 * Later reads never recompute them. Equality and hashing use only the long, so addresses built
 * from text that differs in case or separator still compare equal.
 */
using System;
using System.Windows;

using System.Globalization;

namespace BluetoothWrappers
{
    class BluetoothAddress
    {
        private const char BT_ADDR_SEPARATOR = ':';

        /// <summary>
        /// Public constructor: takes an string address.
        /// </summary>
        /// <param name="strAddress">A string in the format xx:xx:xx:xx:xx:xx</param>
        public BluetoothAddress(string strAddress)
        {
            initFromString(strAddress, BT_ADDR_SEPARATOR);
        }

        /// <summary>
        /// Public constructor: takes an string address.
        /// </summary>
        /// <param name="strAddress">A string in the format xx:xx:xx:xx:xx:xx</param>
        public BluetoothAddress(string strAddress, char separator)
        {
            initFromString(strAddress, separator);
        }


        /// <summary>
        /// Public constructor: takes an long address.
        /// </summary>
        public BluetoothAddress(long longAddr)
        {
            // The long is kept unmasked, so any bits above the low 48 stay in AsLong and in Equals
            // but appear in neither the bytes nor the text.
            this._longAddr = longAddr;

            _byteAddr = new byte[6];
            //Obtain byte representation of address
            _byteAddr[0] = (byte) this._longAddr;
            // Text is built from the least significant byte outward by prepending, so
            // 0x0A1B2C3D4E5F yields "0A:1B:2C:3D:4E:5F".
            this._strAddr = this._byteAddr[0].ToString("X2", CultureInfo.InvariantCulture);

            for (int i = 1; i < 6; i++)
            {
                _byteAddr[i] = (byte) (this._longAddr >> (i * 8));                
                _strAddr = _byteAddr[i].ToString("X2", CultureInfo.InvariantCulture) +
                           BT_ADDR_SEPARATOR + _strAddr;
            }
        }

        /// <summary>
        /// Public constructor: takes an array address.
        /// </summary>
        public BluetoothAddress(byte[] remoteDeviceAddress)
        {
            initFromByteArray(remoteDeviceAddress);
        }


        public BluetoothAddress(Array remoteDeviceAddress)
        {
            _byteAddr = new byte[6];
            // Only the first six elements are read, so a longer array is accepted and the rest is
            // ignored.
            if (remoteDeviceAddress.Length < 6)
                throw new ArgumentException((string)Application.Current.FindResource("BT_STR_INVALID_BT_ADDRESS_EXCEPTION"));

            for (int i = 0; i < 6; i++)
            {
                _byteAddr[i] = (byte)((object[])(remoteDeviceAddress))[i];
            }
            initFromByteArray(_byteAddr);
        }

        /// <summary>
        /// String reprentation of this BTAddress.
        /// </summary>
        /// <returns>A string representing the device address.</returns>
        public override String ToString()
        {
            return this._strAddr;
        }

        public override int GetHashCode()
        {
            // Keeps only the low 32 bits, so addresses that differ only in their top two bytes
            // share a hash code; Equals still tells them apart.
            return (int)this._longAddr;
        }

        public override bool Equals(object compareTo)
        {
            BluetoothAddress btAddr = compareTo as BluetoothAddress;
            if (null == btAddr)
                return false;
            return (btAddr.AsLong == this._longAddr);            
        }

        /// <summary>
        /// Get device address as INT.
        /// </summary>
        public long AsLong
        {
            get { return _longAddr; }
        }

        /// <summary>
        /// Get device address as array of bytes.
        /// </summary>
        public byte[] AsByteArray
        {
            get { return _byteAddr; }
        }

        public object[] AsObjectArray
        {
            get 
            {
                // Each byte is boxed once on first use, and the same cached array is returned
                // afterwards, so a caller's changes to it are seen by later callers.
                if (_objArray == null)
                {
                    _objArray = new object[6];
                    for (int i = 0; i < 6; i++)
                    {
                        _objArray[i] = _byteAddr[i];
                    }
                }
                return _objArray;
            }
        }

        private void initFromByteArray(byte[] remoteDeviceAddress)
        {
            // The caller's array is stored, not copied, so editing it later changes AsByteArray
            // but not the long or the text already derived from it.
            this._byteAddr = remoteDeviceAddress;
            this._strAddr = this._byteAddr[0].ToString("X2", CultureInfo.InvariantCulture);
            this._longAddr = (this._byteAddr[0]);
            for (int i = 1; i < 6; i++)
            {
                // Byte i is shifted into bits 8*i, so the bytes {0x13,0x71,0xDA,0x7D,0x1A,0x00}
                // give 0x001A7DDA7113 and the text "00:1A:7D:DA:71:13".
                this._longAddr = this._longAddr + ((long) (this._byteAddr[i]) << (8 * i));
                this._strAddr = this._byteAddr[i].ToString("X2", CultureInfo.InvariantCulture) +
                                BT_ADDR_SEPARATOR + this._strAddr;
            }
        }

        private void initFromString(string strAddress, char separator)
        {
            // Length 17 is six two-digit groups plus five separators. The split then requires
            // exactly six groups, and byte.Parse throws on a non-hex or empty group.
            if (strAddress.Length != 17)
            {
                throw new ArgumentException((string)Application.Current.FindResource("BT_STR_INVALID_BT_ADDRESS_EXCEPTION"));
            }

            String[] strBtAddrSplit = strAddress.Split(separator);
            if (strBtAddrSplit.Length != 6)
            {
                throw new ArgumentException((string)Application.Current.FindResource("BT_STR_INVALID_BT_ADDRESS_EXCEPTION"));
            }

            _byteAddr = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                // Text runs most significant first, so group i lands at byte index 5 - i;
                // "00:1A:7D:DA:71:13" puts 0x13 at index 0 and builds the long 0x001A7DDA7113.
                this._byteAddr[(6 - i) - 1] = byte.Parse(strBtAddrSplit[i],
                                                                     NumberStyles.HexNumber,
                                                                     CultureInfo.InvariantCulture);
                this._longAddr = this._longAddr +
                                 (((long) this._byteAddr[(6 - i) - 1]) << (8*(6 - i - 1)));
            }
            // The input is kept verbatim, so ToString returns its own case and separator, unlike
            // the uppercase colon form the other constructors build.
            this._strAddr = strAddress;
        }

        private long _longAddr;
        private byte[] _byteAddr;
        private string _strAddr;

        private object[] _objArray;
    }
}
