// Stand-in for Photon PUN's PhotonNetwork. Offline, as in PUN, joining makes a local room, this client
// is master and RPCs run at once. Online it talks to the stand-in server (stubs/PhotonServer) over
// TCP: instantiations, RPCs, serialize streams and destroys are relayed, buffered ones replayed to
// later joiners. Messages are handled on the main thread by PhotonHandler in the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
	/// <summary>
	/// HOST:PORT of the server used by ConnectUsingSettings.
	/// </summary>
	public static string serverAddress = "localhost:5055";
	public static string playerName = string.Empty;
	public static PhotonPlayer player = new PhotonPlayer(1, string.Empty);

	private static bool offline;
	private static bool inRoom;
	private static int masterId;
	private static int lastViewNumber;
	private static readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
	private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	private static TcpClient client;
	private static BinaryWriter writer;
	private static readonly ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();

	private enum Op : byte { Join = 1, Event = 2, Joined = 3, JoinFailed = 4, PlayerJoined = 5, PlayerLeft = 6 }
	private enum Kind : byte { Instantiate = 1, Rpc = 2, Serialize = 3, Destroy = 4 }

	/// <summary>
	/// Setting it true connects offline at once and answers with OnConnectedToMaster.
	/// </summary>
	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline)
			{
				return;
			}
			offline = value;
			inRoom = false;
			if (offline)
			{
				player = new PhotonPlayer(1, playerName);
				Host.Broadcast("OnConnectedToMaster");
			}
		}
	}

	public static bool connected
	{
		get { return offline || client != null; }
	}

	public static bool isMasterClient
	{
		get { return offline || (inRoom && masterId == player.ID); }
	}

	internal static PhotonPlayer Player(int id)
	{
		PhotonPlayer found;
		return id == player.ID || offline ? player : (players.TryGetValue(id, out found) ? found : null);
	}

	public static void LoadLevel(string levelName)
	{
		SceneManager.LoadScene(levelName);
	}

	/// <summary>
	/// Connects to serverAddress; OnConnectedToMaster follows, or OnFailedToConnectToPhoton.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		// The gameVersion argument is ignored here, while PUN uses it to keep clients of different
		// versions apart. Also, this stub connects within the call and broadcasts
		// OnConnectedToMaster before returning, whereas PUN connects asynchronously.
		string[] parts = serverAddress.Split(':');
		try
		{
			client = new TcpClient(parts[0], int.Parse(parts[1]));
			client.NoDelay = true;
		}
		catch (SocketException e)
		{
			client = null;
			UnityEngine.Debug.Log("failed to connect to " + serverAddress + ": " + e.SocketErrorCode);
			Host.Broadcast("OnFailedToConnectToPhoton", e.SocketErrorCode);
			return false;
		}
		writer = new BinaryWriter(client.GetStream());
		BinaryReader reader = new BinaryReader(client.GetStream());
		Thread thread = new Thread(() => Receive(reader));
		thread.IsBackground = true;
		thread.Start();
		GameObject handler = new GameObject("PhotonMono");
		handler.AddComponent<PhotonHandler>();
		UnityEngine.Object.DontDestroyOnLoad(handler);
		Host.Broadcast("OnConnectedToMaster");
		return true;
	}

	private static void Receive(BinaryReader reader)
	{
		try
		{
			while (true)
			{
				received.Enqueue(reader.ReadBytes(reader.ReadInt32()));
			}
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	public static void Disconnect()
	{
		// This stub broadcasts no OnDisconnectedFromPhoton, unlike PUN.
		if (client != null)
		{
			client.Close();
			client = null;
		}
		offline = false;
		inRoom = false;
		lastViewNumber = 0;
		views.Clear();
		players.Clear();
		byte[] ignored;
		while (received.TryDequeue(out ignored))
		{
		}
	}

	public static bool JoinRandomRoom()
	{
		return Join(false);
	}

	public static bool CreateRoom(string roomName)
	{
		// roomName is ignored here, unlike PUN, which uses it as the new room's name.
		return Join(true);
	}

	private static bool Join(bool create)
	{
		if (offline)
		{
			inRoom = true;
			Host.Broadcast("OnJoinedRoom");
			return true;
		}
		if (client == null)
		{
			return false;
		}
		Send(Op.Join, w =>
		{
			w.Write(create);
			w.Write(playerName);
		});
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		// The group argument is ignored here, while PUN uses it as the interest group.
		return Spawn(prefabName, position, rotation, player.ID);
	}

	/// <summary>
	/// Only the master client creates scene objects; elsewhere this returns null.
	/// </summary>
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		// data is ignored here, while PUN hands it to the spawned object as its instantiation
		// data.
		return isMasterClient ? Spawn(prefabName, position, rotation, 0) : null;
	}

	private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
		PhotonView[] found = go.GetComponentsInChildren<PhotonView>();
		int[] ids = new int[found.Length];
		for (int i = 0; i < found.Length; i++)
		{
			ids[i] = player.ID * 100000 + (++lastViewNumber);
		}
		Attach(found, ownerId, ids);
		if (!offline)
		{
			SendEvent(Kind.Instantiate, false, true, ids.Length > 0 ? ids[0] : 0, ownerId, new int[0], prefabName, position, rotation, ownerId, ids);
		}
		return go;
	}

	private static void Attach(PhotonView[] found, int ownerId, int[] ids)
	{
		for (int i = 0; i < found.Length && i < ids.Length; i++)
		{
			found[i].viewID = ids[i];
			found[i].ownerId = ownerId;
			views[ids[i]] = found[i];
		}
	}

	/// <summary>
	/// Removes the object here and, online, on every client.
	/// </summary>
	public static void Destroy(GameObject go)
	{
		// There is no ownership check here, so any client removes any object. PUN refuses to
		// network-destroy an object unless the caller owns it or is master client.
		int ownerId = go.GetComponent<PhotonView>() != null ? go.GetComponent<PhotonView>().ownerId : 0;
		int[] ids = Forget(go);
		if (!offline && ids.Length > 0)
		{
			SendEvent(Kind.Destroy, false, false, ids[0], ownerId, ids, ids);
		}
	}

	/// <summary>
	/// Removes the object here only, with its views.
	/// </summary>
	private static int[] Forget(GameObject go)
	{
		PhotonView[] found = go.GetComponentsInChildren<PhotonView>();
		int[] ids = new int[found.Length];
		for (int i = 0; i < found.Length; i++)
		{
			ids[i] = found[i].viewID;
			views.Remove(ids[i]);
		}
		UnityEngine.Object.Destroy(go);
		return ids;
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (offline || target == PhotonTargets.All)
		{
			view.Execute(methodName, parameters);
		}
		if (!offline)
		{
			// Every target other than All and AllBufferedViaServer, MasterClient included, goes to
			// the other clients here. PUN sends MasterClient RPCs to the master client only.
			bool buffered = target == PhotonTargets.AllBufferedViaServer;
			SendEvent(Kind.Rpc, buffered, buffered, view.viewID, view.ownerId, new int[0], view.viewID, methodName, parameters);
		}
	}

	/// <summary>
	/// Runs on the main thread each frame: handles what the server sent and, every fifth frame,
	/// sends the observed state of this client's views.
	/// </summary>
	internal static void Service()
	{
		byte[] message;
		while (received.TryDequeue(out message))
		{
			Handle(new BinaryReader(new MemoryStream(message)));
		}
		if (!inRoom || Time.frameCount % 5 != 0)
		{
			return;
		}
		foreach (PhotonView view in new List<PhotonView>(views.Values))
		{
			IPunObservable observed = view.observed as IPunObservable;
			if (view != null && view.isMine && observed != null)
			{
				PhotonStream stream = new PhotonStream(true, new List<object>());
				observed.OnPhotonSerializeView(stream, new PhotonMessageInfo { sender = player });
				SendEvent(Kind.Serialize, false, false, view.viewID, view.ownerId, new int[0], view.viewID, stream.Values.ToArray());
			}
		}
	}

	private static void Handle(BinaryReader r)
	{
		switch ((Op)r.ReadByte())
		{
			case Op.Joined:
				player = new PhotonPlayer(r.ReadInt32(), playerName);
				masterId = r.ReadInt32();
				for (int n = r.ReadInt32(); n > 0; n--)
				{
					PhotonPlayer other = new PhotonPlayer(r.ReadInt32(), r.ReadString());
					players[other.ID] = other;
				}
				inRoom = true;
				Host.Broadcast("OnJoinedRoom");
				break;
			case Op.JoinFailed:
				Host.Broadcast("OnPhotonRandomJoinFailed");
				break;
			case Op.PlayerJoined:
				PhotonPlayer joined = new PhotonPlayer(r.ReadInt32(), r.ReadString());
				players[joined.ID] = joined;
				break;
			case Op.PlayerLeft:
				int left = r.ReadInt32();
				masterId = r.ReadInt32();
				foreach (PhotonView view in new List<PhotonView>(views.Values))
				{
					if (view.ownerId == left && view.transform.parent == null)
					{
						Forget(view.gameObject);
					}
				}
				players.Remove(left);
				break;
			case Op.Event:
				HandleEvent(r.ReadInt32(), (Kind)r.ReadByte(), (object[])Codec.Read(r));
				break;
		}
	}

	private static void HandleEvent(int sender, Kind kind, object[] values)
	{
		PhotonView view;
		switch (kind)
		{
			case Kind.Instantiate:
				GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load((string)values[0]), (Vector3)values[1], (Quaternion)values[2]);
				Attach(go.GetComponentsInChildren<PhotonView>(), (int)values[3], (int[])values[4]);
				break;
			case Kind.Rpc:
				if (views.TryGetValue((int)values[0], out view) && view != null)
				{
					view.Execute((string)values[1], (object[])values[2]);
				}
				break;
			case Kind.Serialize:
				IPunObservable observed;
				if (views.TryGetValue((int)values[0], out view) && view != null && (observed = view.observed as IPunObservable) != null)
				{
					observed.OnPhotonSerializeView(new PhotonStream(false, new List<object>((object[])values[1])), new PhotonMessageInfo { sender = Player(sender) });
				}
				break;
			case Kind.Destroy:
				int[] ids = (int[])values[0];
				if (views.TryGetValue(ids[0], out view) && view != null)
				{
					Forget(view.gameObject);
				}
				break;
		}
	}

	/// <summary>
	/// The server reads the envelope: to all or to the others, buffered, the view and its owner for
	/// clean-up, the views whose buffered events are dropped; the values go on unread.
	/// </summary>
	private static void SendEvent(Kind kind, bool toAll, bool buffered, int viewId, int ownerId, int[] removeViews, params object[] values)
	{
		Send(Op.Event, w =>
		{
			w.Write((byte)kind);
			w.Write(toAll);
			w.Write(buffered);
			w.Write(viewId);
			w.Write(ownerId);
			Codec.Write(w, removeViews);
			Codec.Write(w, values);
		});
	}

	private static void Send(Op op, Action<BinaryWriter> body)
	{
		if (client == null)
		{
			return;
		}
		MemoryStream buffer = new MemoryStream();
		BinaryWriter w = new BinaryWriter(buffer);
		w.Write((byte)op);
		body(w);
		writer.Write((int)buffer.Length);
		writer.Write(buffer.ToArray());
		writer.Flush();
	}
}

/// <summary>
/// Pumps PhotonNetwork's messages in the frame loop, as PUN's own handler object does.
/// </summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	private void Update()
	{
		PhotonNetwork.Service();
	}
}

/// <summary>
/// Typed values on the wire: the types the game's RPCs and streams carry.
/// </summary>
internal static class Codec
{
	public static void Write(BinaryWriter w, object value)
	{
		if (value == null)
		{
			w.Write('n');
		}
		else if (value is int)
		{
			w.Write('i');
			w.Write((int)value);
		}
		else if (value is float)
		{
			w.Write('f');
			w.Write((float)value);
		}
		else if (value is bool)
		{
			w.Write('b');
			w.Write((bool)value);
		}
		else if (value is string)
		{
			w.Write('s');
			w.Write((string)value);
		}
		else if (value is Vector3)
		{
			Vector3 v = (Vector3)value;
			w.Write('v');
			w.Write(v.x);
			w.Write(v.y);
			w.Write(v.z);
		}
		else if (value is Quaternion)
		{
			Quaternion q = (Quaternion)value;
			w.Write('q');
			w.Write(q.x);
			w.Write(q.y);
			w.Write(q.z);
			w.Write(q.w);
		}
		else if (value is int[])
		{
			int[] ints = (int[])value;
			w.Write('I');
			w.Write(ints.Length);
			foreach (int i in ints)
			{
				w.Write(i);
			}
		}
		else
		{
			object[] items = (object[])value;
			w.Write('a');
			w.Write(items.Length);
			foreach (object item in items)
			{
				Write(w, item);
			}
		}
	}

	public static object Read(BinaryReader r)
	{
		switch (r.ReadChar())
		{
			case 'i': return r.ReadInt32();
			case 'f': return r.ReadSingle();
			case 'b': return r.ReadBoolean();
			case 's': return r.ReadString();
			case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 'q': return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 'I':
				int[] ints = new int[r.ReadInt32()];
				for (int i = 0; i < ints.Length; i++)
				{
					ints[i] = r.ReadInt32();
				}
				return ints;
			case 'a':
				object[] items = new object[r.ReadInt32()];
				for (int i = 0; i < items.Length; i++)
				{
					items[i] = Read(r);
				}
				return items;
			default: return null;
		}
	}
}
