/// <summary>
/// A state-field for PhotonNetwork, helping you determine what kind of connection your application currently has.
/// </summary>
public enum ConnectionState
{
    /// <summary>
    /// No connection is established.
    /// </summary>
    Disconnected,

    /// <summary>
    /// A connection is being set up.
    /// </summary>
    Connecting,

    /// <summary>
    /// The connection is established.
    /// </summary>
    Connected,

    /// <summary>
    /// The connection is being closed but is not yet closed.
    /// </summary>
    Disconnecting,

    /// <summary>
    /// The connection is established and the application is being initialized.
    /// </summary>
    InitializingApplication
}
