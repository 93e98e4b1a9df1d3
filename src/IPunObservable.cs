using UnityEngine;

/// <summary>
/// Interface for observed component to serialize and send its custom state via a PhotonView.
/// When you make a component available as PhotonView.observed, you must implement this interface.
/// </summary>
public interface IPunObservable
{
    /// <summary>
    /// One method serves both sending and receiving. Check the stream's writing state to tell which
    /// applies.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
