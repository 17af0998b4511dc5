using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Alter
{
  [RdExt]
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class AlterHacksPump : RdExtReflectionBindableBase, IAlterHacksPumpRpc, IAlterHacksPump
  {
    private static readonly ILogger ourLog = Logger.GetLogger<AlterHacksPump>();

    /// <summary>
    /// Caps the back-and-forth between backend and frontend so a queue that keeps refilling cannot
    /// loop forever.
    /// </summary>
    private const int MaxNumberOfIterations = 10;

    private readonly BackendAlter myBackendAlter;
    private readonly IFrontendAlter myFrontendAlter;

    public AlterHacksPump(
      Lifetime lifetime,
      RdShell rd, BackendAlter backendAlter, IFrontendAlter frontendAlter)
    {
      rd.InitBind(this, lifetime);
      myBackendAlter = backendAlter;
      myFrontendAlter = frontendAlter;
    }

    /// <summary>
    /// Each round runs the backend queue and then lets the frontend run what it was asked to do,
    /// which can put new batches in the backend queue.
    /// </summary>
    public void Pump()
    {
      var count = 0;
      // 1. Need more iterations, because backend may request frontend to execute new commands, that also need to be processed.
      // 2. Max iterations is required, because frontend also properly handles backend failures, that can only happen in the case of a programming error        
      while (myBackendAlter.QueueCount != 0 && count < MaxNumberOfIterations)
      {
        ourLog.Trace($"Pumping alter, backend batches count in queue: {myBackendAlter.QueueCount}..");
        
        myBackendAlter.ProcessQueue();
        myFrontendAlter.Pump();
        count++;
      }
      
      ourLog.Trace($"Pumping alter finished, backend rev = {myBackendAlter.BackendRevision}");

      // Reaching the cap means the loop stopped with work possibly still queued; an empty queue
      // found on the last round is logged the same way.
      if (count == MaxNumberOfIterations)
      {
        ourLog.Error($"Unable to pump backend queue in maximal {MaxNumberOfIterations} attempts");
      }
    }
  }
}
