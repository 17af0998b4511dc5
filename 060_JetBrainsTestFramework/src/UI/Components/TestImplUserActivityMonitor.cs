/*
 * Stubs out the user activity monitor for tests by giving it an initialisation step that does
 * nothing.
 */
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.UI.Components
{
  [ShellComponent]
  public class TestImplUserActivityMonitor : UserActivityMonitor
  {

    public TestImplUserActivityMonitor(Lifetime lifetime, IThreading invocator, IIsApplicationActiveState appactive, ILogger logger) : base(lifetime, invocator, appactive, logger)
    {
    }

    /// <summary>
    /// Left empty and does not call the base, so none of the base monitor's setup runs.
    /// </summary>
    protected override void Init(Lifetime lifetime, IThreading invocator, IIsApplicationActiveState appactive, ILogger logger)
    {
    }
  }
}
