// Stand-in for Visual Studio's debugger event that the values of expressions may have changed (sent by the host).
namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger.Vs
{
  public interface IDebugExpressionsDirtyEvent
  {
    /// <summary>Whether the debugger's change of mode (a break, a step) made them dirty.</summary>
    bool CausedByModeTransition { get; }
  }
}
