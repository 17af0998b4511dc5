// Stand-in for the platform's diagnostics of the reentrancy guard: whether stack traces of guarded actions are taken.
using JetBrains.Lifetimes;

namespace JetBrains.Threading
{
  public sealed class ReentracyGuardDiagnosticSettings
  {
    public static readonly ReentracyGuardDiagnosticSettings Instance = new ReentracyGuardDiagnosticSettings();

    public bool CaptureStackTraces { get; private set; }

    /// <summary>Takes (or not) the stack traces while the lifetime lasts; the setting before comes back when it ends.</summary>
    public void SetCaptureStackTraces(Lifetime lifetime, bool value)
    {
      var before = CaptureStackTraces;
      CaptureStackTraces = value;
      lifetime.OnTermination(() => CaptureStackTraces = before);
    }
  }
}
