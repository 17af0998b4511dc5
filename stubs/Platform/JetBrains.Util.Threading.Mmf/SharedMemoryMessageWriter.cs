// Stand-in for the platform's shared-memory message writer: sends each message, serialized, to the
// reader of the same name in this or another process, until the lifetime ends.
using JetBrains.Lifetimes;

namespace JetBrains.Util.Threading.Mmf
{
  public class SharedMemoryMessageWriter<T>
  {
    private readonly Lifetime myLifetime;
    private readonly SharedMemoryChannel myChannel;
    private readonly object myLock = new object();

    public SharedMemoryMessageWriter(Lifetime lifetime, string name, int sizeLimit)
    {
      myLifetime = lifetime;
      myChannel = new SharedMemoryChannel(name, sizeLimit);
      lifetime.OnTermination(() =>
      {
        lock (myLock)
          myChannel.Close();
      });
    }

    /// <summary>Waits while the reader is behind by the whole size limit.</summary>
    public void SendMessage(T message)
    {
      var bytes = SharedMemoryMessageSerializer.Serialize(message);
      lock (myLock)
      {
        if (myLifetime.IsAlive)
          myChannel.Write(bytes, myLifetime);
      }
    }
  }
}
