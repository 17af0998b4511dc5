/*
 * A headless ILauncherUI singleton: every call returns the same null progress indicator, whatever
 * lifetime is passed.
 */
using JetBrains.Application.Progress;
using JetBrains.Lifetimes;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class NoUiLauncher : ILauncherUI
  {
    public static readonly ILauncherUI Instance = new NoUiLauncher();
    private readonly IProgressIndicator myProgress = NullProgressIndicator.Create();

    /// <summary>
    /// Private, so Instance is the only object.
    /// </summary>
    private NoUiLauncher()
    {
    }

    public IProgressIndicator GetProgressor(Lifetime lifetime)
    {
      return myProgress;
    }
  }
}
