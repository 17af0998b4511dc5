/*
 * A tree model browser view for the build panel. Only the lifetime and descriptor come from the
 * caller. Every other dependency of the base view is resolved from the shell's component container
 * during construction: the UI application, action bar manager, result list manager, Windows hook
 * manager and frame focus helper. The shell instance must therefore already be available whenever
 * a panel is created.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.IDE;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  internal class BuildPanel : TreeModelBrowserView
  {
    public BuildPanel([NotNull]Lifetime lifetime, [NotNull]TreeModelBrowserDescriptorBase descriptor)
      : base(
          lifetime,
          descriptor,
          Shell.Instance.GetComponent<IUIApplication>(),
          Shell.Instance.GetComponent<IActionBarManager>(),
          Shell.Instance.GetComponent<ResultListManager>(),
          Shell.Instance.GetComponent<Application.Interop.NativeHook.IWindowsHookManager>(),
          Shell.Instance.GetComponent<IFrameFocusHelper>()
      )
    {
    }
  }
}
