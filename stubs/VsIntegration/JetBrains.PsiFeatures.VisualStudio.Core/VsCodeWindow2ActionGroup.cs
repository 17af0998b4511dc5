// Stand-in for Visual Studio's context menu of its code window (the host's menu, named here).
namespace JetBrains.PsiFeatures.VisualStudio.Core
{
  public class VsCodeWindow2ActionGroup : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
