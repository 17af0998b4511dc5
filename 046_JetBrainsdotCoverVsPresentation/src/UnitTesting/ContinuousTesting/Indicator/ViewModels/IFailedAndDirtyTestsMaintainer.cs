/*
 * Tracks counters of failed and dirty tests and finds the next failed or dirty test
 * asynchronously. Each result is returned as a pair of its unit test session and the test element.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  internal interface IFailedAndDirtyTestsMaintainer
  {
    [NotNull]
    IProperty<FailedAndDirtyTestCounters> TestCounters { get; }

    /// <summary>
    /// The returned task is non-null; its result pairs the session with the test element.
    /// </summary>
    [NotNull]
    Task<Pair<IUnitTestSession, IUnitTestElement>> GetNextFailedTestAsync();

    [NotNull]
    Task<Pair<IUnitTestSession, IUnitTestElement>> GetNextDirtyTestAsync();
  }
}
