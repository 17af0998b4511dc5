using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Environment.PsiCacheNotifier;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class PsiCacheNotifierUiTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public UIApplication(IShellLocks locks) => ShellLocks = locks;
      public IShellLocks ShellLocks { get; }
    }

    private sealed class StatusBar : IStatusBar
    {
      public string Text { get; private set; }
      public void ClearText() => Text = null;
      public void SetText(string text, bool important) => Text = text;
    }

    private sealed class CachesState : IPsiCachesState
    {
      public IProperty<bool> IsInitialUpdateFinished { get; } = new Property<bool>("IsInitialUpdateFinished", true);
    }

    private sealed class ApplicationActiveState : IIsApplicationActiveState
    {
      public IProperty<bool> IsEnabled { get; } = new Property<bool>("IsEnabled", true);
    }

    private sealed class PopupContext : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    private sealed class Hooks : IWindowsHookManager
    {
    }

    private static void Pump(TimeSpan time) => JetDispatcher.Run(time);

    private static bool PopupShown() => System.Windows.Forms.Application.OpenForms.OfType<CacheNotifierPopup>().Any(popup => popup.Visible);

    [Test]
    public void WhileCachesBuildTheProgressShowsInTheStatusBarOrInAPopup()
    {
      var lifetime = new LifetimeDefinition();
      var locks = new ShellLocks();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "caches.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(locks));
      var statusBar = new StatusBar();
      var cachesState = new CachesState();

      // The solution's container makes the component with these.
      var notifier = new PsiCacheNotifierUi(lifetime.Lifetime, new UIApplication(locks), statusBar, new ApplicationActiveState(),
        new PopupWindowManager(), solution, cachesState, new PsiFiles(), new PopupContext(), new Hooks(), new UITaskExecutor());
      Assert.That(notifier.IsActiveUi.Value, Is.False);

      // The caches start building: the notifier turns active on the main thread, in the status bar, which is shown.
      cachesState.IsInitialUpdateFinished.Value = false;
      notifier.Header.SetValue("Building caches", notifier.ExternalOwnershipCookie);
      notifier.Progress.SetValue(0.4, notifier.ExternalOwnershipCookie);
      Pump(TimeSpan.FromMilliseconds(600));
      Assert.That(notifier.IsActiveUi.Value, Is.True);
      Assert.That(statusBar.Text, Is.EqualTo("Building caches 40%"));
      Assert.That(PopupShown(), Is.False);

      // With the status bar hidden, the popup shows instead.
      statusBar.IsVisible.Value = false;
      Assert.That(statusBar.Text, Is.Null);
      Assert.That(PopupShown(), Is.True);

      // Built: both views hide, and the notifier's texts and progress start anew.
      cachesState.IsInitialUpdateFinished.Value = true;
      Pump(TimeSpan.FromMilliseconds(100));
      Assert.That(notifier.IsActiveUi.Value, Is.False);
      Assert.That(PopupShown(), Is.False);
      Assert.That(notifier.Header.Value, Is.Empty);
      Assert.That(notifier.Progress.Value, Is.EqualTo(0.0));
      Assert.That(notifier.CachesAreReady, Is.True);
      lifetime.Terminate();
    }
  }
}
