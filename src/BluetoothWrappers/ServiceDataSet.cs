/*
 * Observable list of services that raises change notifications when items are added or removed.
 */
using System.Collections.ObjectModel;
namespace BluetoothWrappers
{    
    class ServiceDataSet : ObservableCollection<BluetoothGenericService>
   {
   }
}
