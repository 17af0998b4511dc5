// Stand-in for the stack trace explorer's session over the text control of a stack trace (an engine, not rebuilt: its
// frames are not parsed or linked here): its text control and the view that holds it; it is a list of results, with no
// next or previous one, as no frame is found.
using System.Windows;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.ResultList;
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
  public class StackTraceSession : IResultListHandler
  {
    public StackTraceSession(Lifetime lifetime, IShellLocks locks, ITextControl textControl, IDocumentMarkupManager markupManager,
      ISolution solution, StackTraceOptions options, UIElement parent, IWindowsHookManager hookManager, StackTracePathResolverCache pathResolverCache,
      IMainWindowPopupWindowContext popupWindowContext, IActionManager actionManager, CandidatesNavigator candidatesNavigator, LinkNavigator linkNavigator)
    {
      TextControl = textControl;
      Parent = parent;
    }

    public ITextControl TextControl { get; }

    public UIElement Parent { get; }

    public System.Action GoToNextLocation(Lifetime lifetimeExec, JetBrains.Application.DataContext.IDataContext context,
      JetBrains.Application.UI.Actions.ActionPresentation presentation) => null;

    public System.Action GoToPrevLocation(Lifetime lifetimeExec, JetBrains.Application.DataContext.IDataContext context,
      JetBrains.Application.UI.Actions.ActionPresentation presentation) => null;
  }
}
