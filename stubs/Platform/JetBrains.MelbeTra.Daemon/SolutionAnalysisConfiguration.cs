// Stand-in for the product's configuration of the solution-wide analysis (an engine, not rebuilt): whether it is on,
// loaded and paused, and how much of the machine it uses. Each state is a property that its owner or a user sets.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon
{
  [SolutionComponent]
  public class SolutionAnalysisConfiguration
  {
    public SolutionAnalysisConfiguration(Lifetime lifetime)
    {
      Enabled = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.Enabled");
      Loaded = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.Loaded");
      PausedByUser = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.PausedByUser");
      PausedBySystem = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.PausedBySystem");
      Paused = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.Paused");
      EnabledAndReady = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.EnabledAndReady");
      ResourcesUtilization = new Property<SolutionAnalysisResourcesUtilization>(lifetime, "SolutionAnalysisConfiguration.ResourcesUtilization", SolutionAnalysisResourcesUtilization.MoreThanOneCore);
      ResourcesUtilizationHighEnabledUntilFinished = new Property<bool>(lifetime, "SolutionAnalysisConfiguration.ResourcesUtilizationHighEnabledUntilFinished");
      // Paused by the user or by the system; ready when on and loaded.
      PausedByUser.Change.Advise(lifetime, _ => Paused.Value = PausedByUser.Value || PausedBySystem.Value);
      PausedBySystem.Change.Advise(lifetime, _ => Paused.Value = PausedByUser.Value || PausedBySystem.Value);
      Enabled.Change.Advise(lifetime, _ => EnabledAndReady.Value = Enabled.Value && Loaded.Value);
      Loaded.Change.Advise(lifetime, _ => EnabledAndReady.Value = Enabled.Value && Loaded.Value);
    }

    public IProperty<bool> Enabled { get; }
    public IProperty<bool> Loaded { get; }
    public IProperty<bool> EnabledAndReady { get; }
    public IProperty<bool> Paused { get; }
    public IProperty<bool> PausedByUser { get; }

    /// <summary>Set while the system (a build, a debugging session) holds the analysis.</summary>
    public IProperty<bool> PausedBySystem { get; }

    public IProperty<SolutionAnalysisResourcesUtilization> ResourcesUtilization { get; }
    public IProperty<bool> ResourcesUtilizationHighEnabledUntilFinished { get; }

    /// <summary>Only the user's pause can be switched, and not while the system holds the analysis.</summary>
    public bool CanSwitchPauseState() => Enabled.Value && !PausedBySystem.Value;
  }
}
