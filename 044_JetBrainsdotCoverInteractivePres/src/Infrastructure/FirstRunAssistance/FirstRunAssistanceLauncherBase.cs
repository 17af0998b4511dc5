/*
 * Shows a one-time first-run assistance dialog. The constructor subscribes to the first user
 * context switch reported by UserActivityMonitor. If any content provider then requires user
 * action, a modal window is shown with content from all providers, ordered by Priority. After that
 * first notification the subscription is dropped, so the check never repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.FirstRunAssistance.Views;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.FirstRunAssistance
{
  public abstract class FirstRunAssistanceLauncherBase
  {
    private readonly IEnumerable<IFirstRunAssistanceContentProvider> myContentProviders;
    private readonly Lifetime myLifetime;
    private readonly IUIApplication myUiApplication;

    protected FirstRunAssistanceLauncherBase(IEnumerable<IFirstRunAssistanceContentProvider> contentProviders,
      [NotNull] UserActivityMonitor userActivityMonitor, [NotNull] Lifetime lifetime,
      [NotNull] IUIApplication uiApplication)
    {
      if (userActivityMonitor == null)
        throw new ArgumentNullException("userActivityMonitor");
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (uiApplication == null)
        throw new ArgumentNullException("uiApplication");

      // OrderBy is deferred, so every later use re-enumerates the injected providers in ascending
      // Priority order (for example, 0 before 10).
      myContentProviders = contentProviders.OrderBy(provider => provider.Priority);
      myLifetime = lifetime;
      myUiApplication = uiApplication;

      // A child of the outer lifetime, so the subscription ends either on its first notification
      // or when the outer lifetime ends, whichever comes first.
      var oneTimeLifetime = Lifetime.Define(lifetime);
      userActivityMonitor.UserContextSwitch.Advise(oneTimeLifetime.Lifetime, b =>
      {
        // Any stops at the first provider that needs action; when none does, nothing is shown.
        if (myContentProviders.Any(provider => provider.RequiresUserAction))
          AskUser();

        // Terminated whether or not the dialog was shown, which removes this handler after exactly
        // one call.
        oneTimeLifetime.Terminate();
      });
    }

    private void AskUser()
    {
      // The content is created under lt, which is disposed only after ShowDialog returns, so it
      // stays alive while the window is displayed.
      using (var lt = new TransientLifetime(myLifetime))
      {
        // Providers that return null are skipped, and ToList materializes the content once so it
        // is not re-created.
        var contentProviders = myContentProviders.SelectNotNull(provider => provider.CreateContent(lt)).ToList();

        // Even if a provider required action, there is no window when every provider returned
        // null.
        if (!contentProviders.Any())
          return;

        var window = new FirstRunAssistanceWindow
        {
          DataContext = contentProviders
        };

        myUiApplication.Theming.PrepareFrameworkElement(window);
        // Parented to the currently active main window if there is one.
        ShellWindowUtil.ShowDialog(window, myUiApplication.MainWindow.TryGetActiveWindow());
      }
    }
  }
}
