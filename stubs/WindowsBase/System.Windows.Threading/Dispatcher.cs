// Stand-in for WPF's dispatcher of the host's UI thread: a thread of its own that runs the calls
// handed to Invoke one at a time, in order, while the caller waits.
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        private readonly BlockingCollection<Action> calls = new BlockingCollection<Action>();
        private readonly Thread thread;

        public Dispatcher()
        {
            thread = new Thread(() =>
            {
                foreach (var call in calls.GetConsumingEnumerable())
                    call();
            }) { IsBackground = true, Name = "Host UI" };
            thread.Start();
        }

        public void Invoke(Action callback)
        {
            if (Thread.CurrentThread == thread)
            {
                callback();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                calls.Add(() =>
                {
                    try { callback(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }
    }
}
