/*
 * Binds the generic service base to the imaging-responder GUID and adds no behaviour of its own.
 */
using BluetoothViewModel;
using System.Windows;


namespace BluetoothWrappers
{
    class BluetoothBIPService : BluetoothGenericService
    {
        public BluetoothBIPService()
            : base(Defines.BT_GUID_IMAGINGRESPONDER)
        { }
    }
}
