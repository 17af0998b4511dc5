// Stand-in for the platform's shared-memory message reader: a background thread hands each message
// that the writer of the same name sends to the handler, in order, until the lifetime ends.
using System;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.Util.Threading.Mmf
{
  public class SharedMemoryMessageReader<T>
  {
    public SharedMemoryMessageReader(Lifetime lifetime, string name, int sizeLimit, Action<T> handler)
    {
      var channel = new SharedMemoryChannel(name, sizeLimit);
      var logger = Logger.GetLogger(GetType());
      var thread = new Thread(() =>
      {
        while (lifetime.IsAlive)
        {
          var bytes = channel.TryRead();
          if (bytes == null)
          {
            Thread.Sleep(1);
            continue;
          }
          // Once a message has come, both sides have the channel mapped and no longer need its name.
          channel.Unlink();
          try
          {
            handler(SharedMemoryMessageSerializer.Deserialize<T>(bytes));
          }
          catch (Exception e)
          {
            logger.Error(e);
          }
        }
        channel.Close();
      }) {IsBackground = true, Name = "SharedMemoryMessageReader " + name};
      thread.Start();
    }
  }
}
