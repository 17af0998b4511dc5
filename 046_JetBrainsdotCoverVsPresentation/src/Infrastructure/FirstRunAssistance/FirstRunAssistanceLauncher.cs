/*
 * Registers the shell-level first-run assistance launcher. All behavior lives in
 * FirstRunAssistanceLauncherBase, which receives the registered content providers, the activity
 * monitor, the lifetime and the UI application unchanged.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.FirstRunAssistance;

namespace JetBrains.dotCover.Vs.Presentation.Infrastructure.FirstRunAssistance
{
  [ShellComponent]
  internal class FirstRunAssistanceLauncher : FirstRunAssistanceLauncherBase
  {
    public FirstRunAssistanceLauncher(
      IEnumerable<IFirstRunAssistanceContentProvider> contentProviders,
      UserActivityMonitor userActivityMonitor,
      Lifetime lifetime,
      IUIApplication uiApplication)
      : base(contentProviders, userActivityMonitor, lifetime, uiApplication)
    {
    }
  }
}
