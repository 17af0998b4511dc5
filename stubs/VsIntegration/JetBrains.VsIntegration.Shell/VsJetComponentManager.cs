// Stand-in for the integration's component manager of Visual Studio's messages loop: the actions of its tracking
// components.
using JetBrains.UI.MsoComponentManager.JetComponentManager;

namespace JetBrains.VsIntegration.Shell
{
  public static class VsJetComponentManager
  {
    public static class VsComponentAction
    {
      /// <summary>A thread's message goes to the component, or becomes Visual Studio's command.</summary>
      public static readonly JetComponentManager.ComponentAction RaiseThreadMessageOrTranslateVsCommand =
        new JetComponentManager.ComponentAction(nameof(RaiseThreadMessageOrTranslateVsCommand));
    }
  }
}
