/*
 * Registers an empty Debugger page under Tools that serves only as a parent:
 * GeneralDebuggerOptionsPage and InternalDebuggerOptionsPage name its PID as their ParentId, so
 * this value links them.
 */
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options
{
  [OptionsPage(PID, "Debugger",
    typeof(CommonThemedIcons.Debug), ParentId = "Tools",
    Sequence = 30, NameResourceType = typeof(Strings), NameResourceName = "DebuggerOptionPageTitle")]
  public class DebuggerOptionsPage : AEmptyOptionsPage
  {
    public const string PID = "Debugger";
  }
}
