namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button
{
  /// <summary>
  /// State of run button.
  /// </summary>
  internal enum PredictiveDebuggerState
  {
    /// <summary>
    /// Steps the run button passes through, starting from disabled.
    /// </summary>
    Disabled,

    Called,

    Continued,

    Finished
  }
}
