/*
 * Produces preloaded coverage task runner configurations, lets callers adjust a single
 * configuration, and exposes a signal asking for configurations to be rebuilt.
 */
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model
{
  public interface IPreloadedRunnerConfigurator
  {
    ISimpleSignal ReconfigurationRequired { get; }

    IEnumerable<PreloadedCoverageTaskRunnerConfiguration> CreateConfigurations();

    void AdjustConfiguration(PreloadedCoverageTaskRunnerConfiguration configuration);
  }
}
