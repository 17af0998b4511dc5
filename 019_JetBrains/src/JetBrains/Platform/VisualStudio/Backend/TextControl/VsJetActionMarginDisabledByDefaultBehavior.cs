/*
 * Turns off the jet action editor margin here: this behavior registers as a shell component whose
 * IsApplicable always returns false.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.TextControl.JetActionMargin;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsJetActionMarginDisabledByDefaultBehavior : JetActionEditorMarginBehavior
  {
    public VsJetActionMarginDisabledByDefaultBehavior(IMainWindowPopupWindowContext mainWindowPopupWindowContext) : base(
      mainWindowPopupWindowContext)
    {
    }

    public override bool IsApplicable()
    {
      return false;
    }
  }
}
