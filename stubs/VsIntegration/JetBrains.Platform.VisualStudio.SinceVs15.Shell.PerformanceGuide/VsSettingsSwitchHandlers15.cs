// Stand-in for the IDE integration's switches of Visual Studio's settings in the performance guide (Visual Studio
// 2017): the switch of the environment's startup, made as the solution loads.
using System.Collections.Generic;
using JetBrains.Application.PerformanceGuide;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.PerformanceGuide;
using JetBrains.Util;
using JetBrains.Util.DevEnv;

namespace JetBrains.Platform.VisualStudio.SinceVs15.Shell.PerformanceGuide
{
  public class VsSettingsSwitchHandlers15
  {
    /// <summary>The monitor of Visual Studio's options (the protocol's, which this stand-in doesn't follow) is taken as
    /// any object.</summary>
    public VsSettingsSwitchHandlers15(Lifetime lifetime, object vsToolsOptionsMonitor, ILogger logger,
      IVsEnvironmentInformation vsEnvironmentInformation, VsSwitchHandlerFactory handlerFactory)
    {
      Handlers = new[] {CreateShowEmptyEnvironment("StartPage-OnEnvironmentStatup", handlerFactory)};
    }

    /// <summary>The switches that the performance guide shows.</summary>
    public IReadOnlyList<IPerformanceSwitchHandler> Handlers { get; }

    protected virtual IPerformanceSwitchHandler CreateShowEmptyEnvironment(string startPageOnEnvironmentStatupId, VsSwitchHandlerFactory factory) => null;
  }
}
