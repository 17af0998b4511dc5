/*
 * Passes the automatic-finish timeout to the coverage core as a core option under the parameter's
 * own name.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover
{
  /// <summary>
  /// Settings of the coverage core for one run.
  /// </summary>
  public class CoreParameter
  {
    private readonly IParameter<string> myFinishProfilingAutomaticallyTimeout;

    public CoreParameter(IParametersBag bag, IParameter<string> finishProfilingAutomaticallyTimeout)
    {
      myFinishProfilingAutomaticallyTimeout = finishProfilingAutomaticallyTimeout;
    }

    public void Apply(ICoverageConfiguration configuration)
    {
      // Without a value the option is left out of the configuration rather than set empty; a given
      // value is passed on as text, unparsed.
      if (myFinishProfilingAutomaticallyTimeout.HasValue)
        configuration.SetCoreOption(myFinishProfilingAutomaticallyTimeout.Name, myFinishProfilingAutomaticallyTimeout.Value);
    }
  }
}
