// Stand-in for the Photon server: one room on the loopback address that relays events between the
// game's clients. Actors are numbered in order of joining; the first in the room is master, and the
// lowest remaining actor when the master leaves. Buffered events are kept in order and replayed to
// a joiner; a destroyed view's buffered events are dropped, and a leaving actor's objects are
// removed on the others. Usage: PhotonServer PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class Program
{
	private const byte Join = 1, Event = 2, Joined = 3, JoinFailed = 4, PlayerJoined = 5, PlayerLeft = 6;

	private class Actor
	{
		public int id;
		public string name;
		public BinaryWriter writer;
	}

	private class Buffered
	{
		public int owner;
		public int viewId;
		public byte[] frame;
	}

	private static readonly object gate = new object();
	private static readonly List<Actor> actors = new List<Actor>();
	private static readonly List<Buffered> buffer = new List<Buffered>();
	private static int nextActor = 1;
	private static int master;

	public static void Main(string[] args)
	{
		int port = int.Parse(args[0]);
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			client.NoDelay = true;
			Thread thread = new Thread(() => Serve(client));
			thread.IsBackground = true;
			thread.Start();
		}
	}

	private static void Serve(TcpClient client)
	{
		Actor actor = new Actor { writer = new BinaryWriter(client.GetStream()) };
		BinaryReader reader = new BinaryReader(client.GetStream());
		try
		{
			while (true)
			{
				byte[] frame = reader.ReadBytes(reader.ReadInt32());
				lock (gate)
				{
					Handle(actor, new BinaryReader(new MemoryStream(frame)));
				}
			}
		}
		catch (IOException)
		{
		}
		lock (gate)
		{
			Leave(actor);
		}
		client.Close();
	}

	private static void Handle(Actor actor, BinaryReader r)
	{
		byte op = r.ReadByte();
		if (op == Join && actor.id == 0)
		{
			bool create = r.ReadBoolean();
			string name = r.ReadString();
			if (!create && actors.Count == 0)
			{
				Send(actor, Frame(w => w.Write(JoinFailed)));
				return;
			}
			actor.id = nextActor++;
			actor.name = name;
			if (actors.Count == 0)
			{
				master = actor.id;
			}
			Send(actor, Frame(w =>
			{
				w.Write(Joined);
				w.Write(actor.id);
				w.Write(master);
				w.Write(actors.Count);
				foreach (Actor other in actors)
				{
					w.Write(other.id);
					w.Write(other.name);
				}
			}));
			byte[] joined = Frame(w =>
			{
				w.Write(PlayerJoined);
				w.Write(actor.id);
				w.Write(name);
			});
			Relay(joined, actor);
			actors.Add(actor);
			foreach (Buffered b in buffer)
			{
				Send(actor, b.frame);
			}
			Console.WriteLine("actor " + actor.id + " joined" + (master == actor.id ? " as master" : string.Empty));
		}
		else if (op == Event && actor.id != 0)
		{
			byte kind = r.ReadByte();
			bool toAll = r.ReadBoolean();
			bool buffered = r.ReadBoolean();
			int viewId = r.ReadInt32();
			int owner = r.ReadInt32();
			r.ReadChar();
			HashSet<int> removeViews = new HashSet<int>();
			for (int n = r.ReadInt32(); n > 0; n--)
			{
				removeViews.Add(r.ReadInt32());
			}
			byte[] values = r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position));
			byte[] frame = Frame(w =>
			{
				w.Write(Event);
				w.Write(actor.id);
				w.Write(kind);
				w.Write(values);
			});
			buffer.RemoveAll(b => removeViews.Contains(b.viewId));
			if (buffered)
			{
				buffer.Add(new Buffered { owner = owner, viewId = viewId, frame = frame });
			}
			Relay(frame, toAll ? null : actor);
		}
	}

	private static void Leave(Actor actor)
	{
		if (!actors.Remove(actor))
		{
			return;
		}
		buffer.RemoveAll(b => b.owner == actor.id);
		if (actors.Count == 0)
		{
			buffer.Clear();
		}
		if (master == actor.id)
		{
			master = actors.Count > 0 ? actors.Min(a => a.id) : 0;
		}
		byte[] left = Frame(w =>
		{
			w.Write(PlayerLeft);
			w.Write(actor.id);
			w.Write(master);
		});
		Relay(left, actor);
		Console.WriteLine("actor " + actor.id + " left");
	}

	private static byte[] Frame(Action<BinaryWriter> body)
	{
		MemoryStream buffer = new MemoryStream();
		body(new BinaryWriter(buffer));
		return buffer.ToArray();
	}

	/// <summary>
	/// Sends the frame to every actor in the room but the one left out (none when null).
	/// </summary>
	private static void Relay(byte[] frame, Actor except)
	{
		foreach (Actor other in actors)
		{
			if (other != except)
			{
				Send(other, frame);
			}
		}
	}

	private static void Send(Actor actor, byte[] frame)
	{
		try
		{
			actor.writer.Write(frame.Length);
			actor.writer.Write(frame);
			actor.writer.Flush();
		}
		catch (IOException)
		{
		}
	}
}
