using System;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// The gutter mark of the predictive debugger's button (the highlighter that the button draws on
  /// the current statement carries its runner): a click turns prediction on or off.
  /// </summary>
  public class PredictiveButtonGutterMark : IconGutterMarkType
  {
    public PredictiveButtonGutterMark() : base(new IconId("PredictiveDebuggerRun"))
    {
    }

    public override void OnClick(UserDataWrapper userData) => (userData?.Data as IPredictiveDebuggerRunner)?.Toggle();
  }

  /// <summary>
  /// The gutter mark of a call that prediction stopped at, as it may change state (the highlighter
  /// carries what resumes the prediction from it): a click resumes it.
  /// </summary>
  public class PredictiveImpureGutterMark : IconGutterMarkType
  {
    public PredictiveImpureGutterMark() : base(new IconId("PredictiveDebuggerImpure"))
    {
    }

    public override void OnClick(UserDataWrapper userData) => (userData?.Data as Action)?.Invoke();
  }
}
