// Stand-in for the stack trace explorer's session over a text shown as it was given.
using System.Windows;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting;
using JetBrains.MelbeTra.Feature.Services.UI.ActiveText;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace
{
  public class StackTraceSessionWithoutNormalization : StackTraceSession
  {
    public StackTraceSessionWithoutNormalization(Lifetime lifetime, IShellLocks locks, ITextControl textControl, IDocumentMarkupManager markupManager,
      ISolution solution, StackTraceOptions options, UIElement parent, IWindowsHookManager hookManager, StackTracePathResolverCache pathResolverCache,
      IMainWindowPopupWindowContext popupWindowContext, IActionManager actionManager, CandidatesNavigator candidatesNavigator, LinkNavigator linkNavigator)
      : base(lifetime, locks, textControl, markupManager, solution, options, parent, hookManager, pathResolverCache, popupWindowContext, actionManager,
        candidatesNavigator, linkNavigator)
    {
    }
  }
}
