// Stand-in for Photon PUN (classic): the network view, RPC targets and attribute, the serialize
// stream, the player and Photon.MonoBehaviour, with the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}

public enum PhotonTargets
{
	All,
	AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonPlayer
{
	public readonly int ID;
	public string NickName;

	public PhotonPlayer(int id, string nickName)
	{
		ID = id;
		NickName = nickName;
	}
}

public struct PhotonMessageInfo
{
	public PhotonPlayer sender;
}

/// <summary>
/// The owner writes values in order; remote copies read them back in the same order.
/// </summary>
public class PhotonStream
{
	private readonly List<object> values;
	private int next;

	public PhotonStream(bool write, List<object> values)
	{
		isWriting = write;
		this.values = values;
	}

	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }
	public List<object> Values { get { return values; } }

	public void SendNext(object value)
	{
		values.Add(value);
	}

	public object ReceiveNext()
	{
		return values[next++];
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	/// <summary>
	/// The actor who instantiated it; 0 for a scene object, which the master client controls.
	/// </summary>
	public int ownerId;
	public Component observed;

	public PhotonPlayer owner
	{
		get { return PhotonNetwork.Player(ownerId); }
	}

	public bool isMine
	{
		get { return PhotonNetwork.offlineMode || ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	/// <summary>
	/// Runs the [PunRPC] method of that name on every script of this object.
	/// </summary>
	internal void Execute(string methodName, object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.IsDefined(typeof(PunRPC), true))
			{
				try
				{
					method.Invoke(script, parameters);
				}
				catch (TargetInvocationException e)
				{
					UnityEngine.Debug.LogException(e.InnerException);
				}
			}
		}
	}
}
