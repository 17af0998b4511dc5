namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button
{
  /// <summary>
  /// What the predictive debugger's button runs when it is clicked: prediction turned on or off for
  /// the current method.
  /// </summary>
  public interface IPredictiveDebuggerRunner
  {
    void Toggle();
  }
}
