// Stand-in for Visual Studio's debugger engine's connection to a debugger process: the components that receive custom
// messages, from the lowest (the worker process's) to the highest (the IDE's).
using System.Collections.Generic;
using Microsoft.VisualStudio.Debugger.ComponentInterfaces;

namespace Microsoft.VisualStudio.Debugger
{
  public class DkmTransportConnection
  {
    public IList<IDkmCustomMessageCallbackReceiver> Components { get; } = new List<IDkmCustomMessageCallbackReceiver>();
  }
}
