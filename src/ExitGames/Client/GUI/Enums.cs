using ExitGames.Client.Photon;


/// <summary>
/// Options how to synchronize a Transform through PhotonViews.
/// </summary>
public enum OnSerializeTransform
{
    /// <summary>Only send position.</summary>
    OnlyPosition,
    /// <summary>Only send rotation.</summary>
    OnlyRotation,
    /// <summary>Only send scale.</summary>
    OnlyScale,
    /// <summary>Send positon and rotation.</summary>
    PositionAndRotation,
    /// <summary>Send position, rotation and scale.</summary>
    All
}


/// <summary>
/// Options how to synchronize the Rigidbody component.
/// </summary>
public enum OnSerializeRigidBody
{
    /// <summary>Only synchronize Rigidbody.velocity.</summary>
    OnlyVelocity,
    /// <summary>Only synchronize Rigidbody.angularVelocity.</summary>
    OnlyAngularVelocity,
    /// <summary>Synchronize velocity and angularVelocity.</summary>
    All

}


/// <summary>
/// Options to define how Synchronization should work on this PhotonView.
/// </summary>
public enum ViewSynchronization
{
    /// <summary>No Synchronization of values.</summary>
    Off,
    /// <summary>Send changes reliable.</summary>
    ReliableDeltaCompressed,
    /// <summary>Send changes unreliable.</summary>
    Unreliable,
    /// <summary>Send changes unreliable, only when values changed.</summary>
    UnreliableOnChange
}


/// <summary>
/// The logging level that you can set for the Photon library while running.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>Only errors are logged.</summary>
    ErrorsOnly,
    /// <summary>It will log Operations and their results -- use this to find issues.</summary>
    Informational,
    /// <summary>Everything is logged.</summary>
    Full
}


namespace ExitGames.Client.GUI
{
	/// <summary>
    /// Available gizmo types to choose how a gizmo is drawn.
    /// </summary>
    public enum GizmoType
    {
        /// <summary>
        /// wireframed sphere
        /// </summary>
        WireSphere,

        /// <summary>
        /// filled sphere
        /// </summary>
        Sphere,

        /// <summary>
        /// wireframed cube
        /// </summary>
        WireCube,

        /// <summary>
        /// filled cube
        /// </summary>
        Cube
    }
}
