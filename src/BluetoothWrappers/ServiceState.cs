namespace BluetoothWrappers
{
    /// <summary>
    /// State of one service as the window shows it.
    /// </summary>
    enum ServiceState
    {
        Idle,
        Starting,
        InUse,
        Stopping,
        Busy,
        Disabled
    }
}
