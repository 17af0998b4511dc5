// Stand-in for the protocol framework's socket wire: messages as frames of length, entity id and payload over
// one TCP connection; what comes in is handed out in order on one scheduler thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Threading;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rd.Impl
{
  public class SocketWire : IWire
  {
    private readonly Stream myStream;
    private readonly LifetimeDefinition myConnection = new LifetimeDefinition();
    private readonly SingleThreadScheduler myScheduler;
    private readonly Dictionary<long, IRdWireable> myEntities = new Dictionary<long, IRdWireable>();
    /// <summary>Messages for ids that nothing is bound to yet, kept until an entity with that id is advised.</summary>
    private readonly Dictionary<long, List<byte[]>> myUnbound = new Dictionary<long, List<byte[]>>();

    /// <summary>Carries messages over the connected socket until it closes or the lifetime ends.</summary>
    public SocketWire(Lifetime lifetime, Socket socket)
    {
      socket.NoDelay = true;
      myStream = new NetworkStream(socket, true);
      lifetime.OnTermination(myConnection.Terminate);
      myConnection.Lifetime.OnTermination(myStream.Dispose);
      myScheduler = new SingleThreadScheduler(myConnection.Lifetime, "SocketWire");
      new Thread(ReadLoop) {IsBackground = true, Name = "SocketWire reader"}.Start();
    }

    /// <summary>Connects to the port on this machine's loopback address.</summary>
    public static SocketWire Connect(Lifetime lifetime, int port)
    {
      var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      socket.Connect(new IPEndPoint(IPAddress.Loopback, port));
      return new SocketWire(lifetime, socket);
    }

    /// <summary>The connecting side of a wire: connects to the endpoint at once.</summary>
    public class Client : SocketWire
    {
      public Client(Lifetime lifetime, JetBrains.Collections.Viewable.IScheduler scheduler, IPEndPoint endpoint) : base(lifetime, ConnectTo(endpoint))
      {
      }

      private static Socket ConnectTo(IPEndPoint endpoint)
      {
        var socket = new Socket(endpoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        socket.Connect(endpoint);
        return socket;
      }
    }

    /// <summary>Ends when the connection closes.</summary>
    public Lifetime Connection => myConnection.Lifetime;

    public void Send(long id, Action<UnsafeWriter> write)
    {
      var payload = new MemoryStream();
      using (var writer = new UnsafeWriter(payload))
      {
        writer.Write(id);
        write(writer);
      }
      var bytes = payload.ToArray();
      lock (myStream)
      {
        if (!myConnection.IsAlive)
          return;
        myStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
        myStream.Write(bytes, 0, bytes.Length);
        myStream.Flush();
      }
    }

    /// <summary>Messages that came before are delivered at once, on the caller's thread.</summary>
    public void Advise(Lifetime lifetime, IRdWireable entity)
    {
      List<byte[]> unbound;
      lock (myEntities)
      {
        myEntities[entity.RdId] = entity;
        if (myUnbound.TryGetValue(entity.RdId, out unbound))
          myUnbound.Remove(entity.RdId);
      }
      lifetime.OnTermination(() =>
      {
        lock (myEntities)
          myEntities.Remove(entity.RdId);
      });
      if (unbound != null)
        foreach (var message in unbound)
          Deliver(message);
    }

    private void ReadLoop()
    {
      try
      {
        var length = new byte[4];
        while (ReadFully(length))
        {
          var message = new byte[BitConverter.ToInt32(length, 0)];
          if (!ReadFully(message))
            break;
          myScheduler.Queue(() => Deliver(message));
        }
      }
      catch (Exception)
      {
        // a closed or broken connection ends the wire like the end of the stream does
      }
      myScheduler.Queue(myConnection.Terminate);
    }

    private bool ReadFully(byte[] buffer)
    {
      for (var offset = 0; offset < buffer.Length;)
      {
        var read = myStream.Read(buffer, offset, buffer.Length - offset);
        if (read <= 0)
          return false;
        offset += read;
      }
      return true;
    }

    private void Deliver(byte[] message)
    {
      var reader = new UnsafeReader(new MemoryStream(message));
      var id = reader.ReadInt64();
      IRdWireable entity;
      lock (myEntities)
      {
        if (!myEntities.TryGetValue(id, out entity))
        {
          List<byte[]> unbound;
          if (!myUnbound.TryGetValue(id, out unbound))
            myUnbound[id] = unbound = new List<byte[]>();
          unbound.Add(message);
          return;
        }
      }
      entity.OnWireReceived(reader);
    }
  }
}
