using System;
using System.Windows;
using BluetoothViewModel;
using BluetoothWrappers;

namespace ServiceView
{
    /// <summary>
    /// The window of one remote device: its services grouped under headers, each with a link that
    /// runs the service's action.
    /// </summary>
    public partial class ServiceViewMainWindow : Window
    {
        public ServiceViewMainWindow()
        {
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataContext = new ServiceViewModel();
            }
            catch (ArgumentException ex)
            {
                // A bad device address: say so and close.
                MessageBox.Show(ex.Message);
                Close();
            }
        }

        private void onLinkClick(object sender, RoutedEventArgs e)
        {
            ((ServiceViewModel)DataContext).activate((BluetoothGenericService)((FrameworkContentElement)sender).DataContext);
        }
    }
}
