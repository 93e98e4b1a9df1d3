using UnityEngine;


/// <summary>
/// Interface to implement a pool to use it with PhotonNetwork.Instantiate and PhotonNetwork.Destroy
/// </summary>
/// <remarks>
/// Pooling PhotonViews and GameObjects can help avoid some performance issues when you use those a LOT.
/// 
/// Instantiate should provide an instance of the requested prefab, e.g. by reactivating a cached one.
/// Destroy should deactivate the instance so the pool can hand it out again.
/// </remarks>
public interface IPunPrefabPool
{
    /// <summary>
    /// Receives the prefab id and spawn pose. A reused instance should be moved to this position
    /// and rotation before it is returned.
    /// </summary>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    /// <summary>
    /// Called to destroy an instance. It is expected that this method deactivates the given object, too.
    /// </summary>
    /// <param name="gameObject"></param>
    void Destroy(GameObject gameObject);
}
