/*
 * Runs a single diagnostic pass over all Rd extensions of the solution and reports each one that
 * is not connected to its counterpart. The constructor starts an asynchronous task and does not
 * wait for it. The task first waits, bounded by the component lifetime, then fetches the
 * extensions. Diagnostics types and connected extensions are skipped. An unbound extension fails,
 * as does a bound proxy or a bound type without an RPC interface. Any other bound extension only
 * logs a warning.
 */
using System.Reflection;
using System.Threading.Tasks;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend;
using JetBrains.ProjectModel;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Protocol.OopCommon.ProjectModel
{
  /// <summary>
  /// This component walks over loaded project model extensions and check that all RdExt instances are connected to the proxy counterparts.
  /// It performs the check once, 30s after creation.
  /// </summary>
  [SolutionComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class RdExtConnectionChecker
  {
    private static readonly ILogger ourLog = Logger.GetLogger<RdExtConnectionChecker>();

    public RdExtConnectionChecker(Lifetime lifetime, IThreading locks, ISolution solution)
    {
      // The constructor returns at once, and the check continues in the background.
      TaskEx.NoAwait(Start(lifetime, locks, solution));
    }
        
    private static async Task Start(Lifetime lifetime, IThreading locks, ISolution solution)
    {
      // The lifetime is passed as the delay's cancellation, so a solution closed before the delay
      // elapses never reaches the check.
      await Task.Delay(30.Seconds(), lifetime);
      
      var exts = await solution.GetAllExtsAsync();
      foreach (var boundExt in exts)
      {
        if (boundExt is IRdDiagnostics) continue;
        if (boundExt.Connected.Value) continue;
        
        if (boundExt.IsBound)
        {
          // A proxy, or a type with no RPC interface, has no lazily created counterpart still to
          // appear, so being bound but disconnected counts as a failure.
          if (boundExt is IProxyTypeMarker || 
              boundExt.GetType().GetTypeInfo().GetRpcInterface() == null)
          {
            Logger.Fail("{0} is bound, but not connected to the counterpart.".FormatEx(boundExt.GetType().FullName));
          }
          else
          {
            // lazy created proxy not created yet / not used
            ourLog.Warn(
              "{0} implementation is not connected to lazy-created proxy interface counterpart yet. Either proxy interface isn't instantiated properly or isn't used.",
              boundExt.GetType().FullName);
          }
        }
        else
        {
          Logger.Fail("RdExt {0} is not bound. Did you forget to call InitBind?".FormatEx(boundExt.GetType().FullName));
        }
      }
    }
    
  }
}
