// Stand-in for the profiler's action that the configurator runs with the configuration the user accepts.
using System;
using JetBrains.Profiler.Configuration;

namespace JetBrains.Profiler.Editor.Windows.WPF.Core
{
  public class AcceptConfigurationAction
  {
    private readonly Action<ProfileConfiguration> myAccept;
    private readonly Func<ProfileConfiguration, bool> myCanAccept;

    public AcceptConfigurationAction(Action<ProfileConfiguration> accept, Func<ProfileConfiguration, bool> canAccept = null)
    {
      myAccept = accept ?? throw new ArgumentNullException(nameof(accept));
      myCanAccept = canAccept;
    }

    /// <summary>Runs the action with the configuration, unless it may not be accepted; true when it ran.</summary>
    public bool Execute(ProfileConfiguration configuration)
    {
      if (myCanAccept != null && !myCanAccept(configuration))
        return false;
      myAccept(configuration);
      return true;
    }
  }
}
