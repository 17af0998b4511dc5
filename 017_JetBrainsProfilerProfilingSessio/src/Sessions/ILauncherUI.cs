using JetBrains.Application.Progress;
using JetBrains.Lifetimes;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// The launcher's way of showing the progress of starting a session.
  /// </summary>
  public interface ILauncherUI
  {
    IProgressIndicator GetProgressor(Lifetime lifetime);
  }
}
