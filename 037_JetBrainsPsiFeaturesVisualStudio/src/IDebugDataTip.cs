namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// Contract for an inline data tip that can be shut down on request.
  /// </summary>
  public interface IDebugDataTip
  {
    /// <summary>
    /// Terminates the data tip.
    /// </summary>
    void Terminate();
  }
}
