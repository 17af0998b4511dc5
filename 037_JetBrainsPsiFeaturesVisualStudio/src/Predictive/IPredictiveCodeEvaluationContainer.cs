namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  /// <summary>
  /// A container of the predictions of a whole body of code: the current method, or one iteration of
  /// a loop.
  /// </summary>
  internal interface IPredictiveCodeEvaluationContainer
  {
  }
}
