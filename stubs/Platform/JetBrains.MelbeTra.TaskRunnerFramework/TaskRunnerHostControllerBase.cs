// Stand-in for the unit test framework's base of a host controller: the controller of one launch's task runners, which
// prepares their processes and follows the launch until it ends. The framework calls it; here it only keeps the launch
// and its logger, and aborting the launch is the launch's own.
using System.Diagnostics;
using System.Threading.Tasks;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Util;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public abstract class TaskRunnerHostControllerBase : ITaskRunnerHostController
  {
    protected TaskRunnerHostControllerBase(ILogger logger, IUnitTestLaunch launch)
    {
      Logger = logger;
      Launch = launch;
    }

    protected ILogger Logger { get; }

    public IUnitTestLaunch Launch { get; }

    public abstract string HostId { get; }

    public abstract TaskRunnerClientControllerInfo ClientControllerInfo { get; }

    /// <summary>The process of the run's task runner, not started yet.</summary>
    public abstract IPreparedProcess StartProcess(ProcessStartInfo startInfo, IUnitTestRun run, ILogger logger);

    protected virtual Task BeforeMetroTestsStarted(IUnitTestRun run, IMsTestMetroStrategy metroStrategy) => Task.FromResult(0);

    public virtual void Cancel(IUnitTestRun run)
    {
    }

    public virtual void Abort(IUnitTestRun run)
    {
    }

    /// <summary>Done when what the host does after the launch's runs is done.</summary>
    public virtual Task BeforeLaunchFinished() => Task.FromResult(0);

    public virtual void CustomizeConfiguration(IUnitTestRun run, TaskExecutorConfiguration configuration)
    {
    }

    public virtual string SubstituteRemoteTaskPath(IUnitTestRun run, string path, bool isDirectory) => path;

    /// <summary>Aborts the whole launch.</summary>
    protected void ForceAbortLaunch() => Launch.Abort();
  }
}
