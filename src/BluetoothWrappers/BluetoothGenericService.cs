/*
 * Holds what every service object shares and reports state changes to WPF bindings through
 * INotifyPropertyChanged. A subclass such as the audio sink fills the text fields in its
 * constructor, RemoteDevice copies the record's channel and PSM into Port and PSM, and the
 * overridden connect, disconnect and update methods move State, whose setter raises the change
 * events.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace BluetoothWrappers
{
    /// <summary>
    /// Base of every service: the texts the window shows, the port from the device's service
    /// record and the state. A service without a link of its own does nothing when activated.
    /// </summary>
    class BluetoothGenericService : INotifyPropertyChanged
    {
        protected Guid _serviceGuid;
        protected string _linkText;
        protected string _description;
        protected string _group;
        protected int _port;

        /// <summary>
        /// A new service starts Idle, so ServiceViewModel.activate treats it as one to connect
        /// until its state is updated.
        /// </summary>
        private ServiceState _state = ServiceState.Idle;

        public event PropertyChangedEventHandler PropertyChanged;

        public BluetoothGenericService(Guid serviceGuid)
        {
            _serviceGuid = serviceGuid;
        }

        public string LinkText
        {
            get { return _linkText; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Group
        {
            get { return _group; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public int PSM { get; set; }

        public ServiceState State
        {
            get { return _state; }
            set
            {
                // Setting the same state again raises nothing; StateHintText is raised as well
                // because its default text is looked up from State.
                if (_state != value)
                {
                    _state = value;
                    onPropertyChanged("State");
                    onPropertyChanged("StateHintText");
                }
            }
        }

        public virtual string StateHintText
        {
            // Idle, for example, looks up the key STR_SERVICE_STATE_IDLE; WPF's FindResource
            // throws where no resource has that key.
            get { return (string)Application.Current.FindResource("STR_SERVICE_STATE_" + State.ToString().ToUpperInvariant()); }
        }

        public virtual bool IsCancelable
        {
            get { return false; }
        }

        public virtual void connect(BluetoothAddress btAddress)
        {
        }

        public virtual void disconnect(BluetoothAddress btAddress)
        {
        }

        public virtual void updateServiceState()
        {
        }

        public virtual bool isConnectedTo(BluetoothAddress toAddr)
        {
            return false;
        }

        private void onPropertyChanged(string propertyName)
        {
            // The handler is copied first so that one unsubscribed between the null check and the
            // call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
