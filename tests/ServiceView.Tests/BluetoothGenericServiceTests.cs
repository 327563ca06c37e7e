/*
 * Checks that changing a BluetoothGenericService's State raises PropertyChanged for State and then
 * StateHintText, and that setting the same state again raises nothing.
 */
using System.Collections.Generic;
using BluetoothWrappers;
using Xunit;

namespace ServiceView.Tests
{
    public class BluetoothGenericServiceTests
    {
        [Fact]
        public void StateChangeNotifiesStateAndHintOnce()
        {
            BluetoothGenericService service = new BluetoothGenericService(Defines.BT_GUID_IMAGINGRESPONDER);
            List<string> changed = new List<string>();
            service.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            service.State = ServiceState.Starting;
            // Setting the same value again must add no names, and the exact list comparison below
            // fails on any extra or reordered name.
            service.State = ServiceState.Starting;

            Assert.Equal(new[] { "State", "StateHintText" }, changed);
        }
    }
}
