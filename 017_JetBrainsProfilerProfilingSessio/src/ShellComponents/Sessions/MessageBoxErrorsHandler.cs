using System;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Profiler.ProfilingSessions.Sessions;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.Sessions
{
  /// <summary>
  /// Reports the failures of a profiling session in message boxes captioned with the product's name. A product makes
  /// its component of it.
  /// </summary>
  public class MessageBoxErrorsHandler : ISessionErrorsHandler
  {
    private readonly IWindowBranding myWindowBranding;

    public MessageBoxErrorsHandler([NotNull] IWindowBranding windowBranding)
    {
      myWindowBranding = windowBranding ?? throw new ArgumentNullException(nameof(windowBranding));
    }

    public virtual void FailedProfile(string message)
    {
      MessageBox.ShowError(message, myWindowBranding.ProductDisplayName);
    }

    public virtual void MoveToStorageFailed(string snapshotPath)
    {
      MessageBox.ShowError($"The snapshot {snapshotPath} could not be moved to the snapshot store; it stays where it is.", myWindowBranding.ProductDisplayName);
    }
  }
}
