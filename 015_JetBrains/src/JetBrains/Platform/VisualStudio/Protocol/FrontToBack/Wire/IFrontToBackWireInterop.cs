/*
 * Declares the RdRpc interface for the front-to-back connection, with a viewable connected flag,
 * an alive signal, and an asynchronous backend shutdown.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Collections.Viewable;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;
using JetBrains.Rd.Tasks;
using JetBrains.Serialization;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.Wire
{
  [RdRpc]
  public interface IFrontToBackWireInterop
  {
    IViewableProperty<bool> IsBackendConnected { get; }
    ISignal<bool> IsAlive { get; }

    Task ShutdownBackendAsync();
  }
}
