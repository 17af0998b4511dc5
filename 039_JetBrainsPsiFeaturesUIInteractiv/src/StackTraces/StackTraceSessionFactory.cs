/*
 * Builds read-only in-place text controls that show stack trace text, and wraps each one in a
 * session that is published to a result list and to the data context. CreateStackTraceSession
 * normalizes the text and always publishes to a result list.
 * CreateStackTraceSessionWithoutNormalization keeps the text as given, takes its wrap setting from
 * the caller, and publishes to a result list only when a manager is supplied. Both register the
 * text control as the active stack trace text control and publish again whenever that control
 * gains focus. Two lifetime definition fields hold the latest publications, so each push ends the
 * previous one.
 */
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.ResultList;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.StackTrace;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting;
using JetBrains.MelbeTra.Feature.Services.StackTraces;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace;
using JetBrains.MelbeTra.Feature.Services.UI.ActiveText;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.StackTraceParser;

namespace JetBrains.PsiFeatures.UIInteractive.Core.StackTraces
{
  [SolutionComponent]
  public class StackTraceSessionFactory
  {
    private readonly IDocumentMarkupManager myDocumentMarkupManager;
    private readonly ISolution mySolution;

    private readonly IShellLocks myLocks;
    private readonly ITextControlManager myTextControlManager;
    private readonly StackTraceOptions myOptions;
    private readonly IIdeInMemoryDocumentFactory myIdeDocumentFactory;
    private readonly IWindowsHookManager myHookManager;
    private readonly StackTracePathResolverCache myPathResolverCache;
    private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;
    private readonly IActionManager myActionManager;
    private readonly CandidatesNavigator myCandidatesNavigator;
    private readonly LinkNavigator myLinkNavigator;

    /// <summary>
    /// Lifetime of the current result list publication and its occurrence-provider data rule. It is
    /// replaced on each PushResultList call.
    /// </summary>
    private LifetimeDefinition myListLifetimeDefinition;
    /// <summary>
    /// Lifetime of the current active-text-control data rule. It is replaced on each
    /// PushActiveStackTraceTextControl call.
    /// </summary>
    private LifetimeDefinition myTextControlActivationLifetimeDefinition;

    public StackTraceSessionFactory([NotNull] IDocumentMarkupManager documentMarkupManager,
      [NotNull] IShellLocks locks,
      [NotNull] ITextControlManager textControlManager,
      [NotNull] ISolution solution,
      [NotNull] StackTraceOptions options,
      [NotNull] IIdeInMemoryDocumentFactory ideDocumentFactory,
      [NotNull] IWindowsHookManager hookManager,
      [NotNull] StackTracePathResolverCache pathResolverCache,
      IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      IActionManager actionManager, 
      CandidatesNavigator candidatesNavigator,
      LinkNavigator linkNavigator)
    {
      myDocumentMarkupManager = documentMarkupManager;
      myLocks = locks;
      myTextControlManager = textControlManager;
      mySolution = solution;
      myOptions = options;
      myIdeDocumentFactory = ideDocumentFactory;
      myHookManager = hookManager;
      myPathResolverCache = pathResolverCache;
      myMainWindowPopupWindowContext = mainWindowPopupWindowContext;
      myActionManager = actionManager;
      myCandidatesNavigator = candidatesNavigator;
      myLinkNavigator = linkNavigator;
    }

    /// <summary>
    /// Publishes the session once on creation and again on every focus gain. When several sessions
    /// are open, the result list and data rules therefore point to the one focused last.
    /// </summary>
    public StackTraceSession CreateStackTraceSession(UIElement parent, Lifetime lifetime, string text, ResultListManager resultListManager)
    {

      var document = CreateDocument(lifetime, text);
      var frame = WindowFrameInteractiveEx.CreateAvalonFrame(myLocks, parent);
      var createParams = new CreateInPlaceTextControlParams(lifetime, document, frame)
      {
        ReadOnly = true,
        ShowLineNumbers = false,
        ShowWhiteSpaces = false,
        ZoomControl = false,
        ShowCaretPositionOnVerticalScrollBar = false
      }; 
      // For as long as lifetime lives, a true WrapLines value wraps long lines and hides the
      // horizontal scrollbar, and a false value does the reverse.
      myOptions.WrapLines.FlowInto(lifetime, createParams.Preferences.WrapLongLines, b => b);
      myOptions.WrapLines.FlowInto(lifetime, createParams.Preferences.ShowHorizontalScrollbar, b => !b);
      var textControl = myTextControlManager.CreateTextControl(createParams);

      // The session is bound to the text control's lifetime, not to the lifetime argument.
      var session = new StackTraceSession(textControl.Lifetime, myLocks, textControl, myDocumentMarkupManager, mySolution, myOptions, parent, myHookManager, myPathResolverCache, myMainWindowPopupWindowContext, myActionManager, myCandidatesNavigator, myLinkNavigator);

      PushResultList(session, resultListManager, lifetime);
      PushActiveStackTraceTextControl(textControl, lifetime);

      // Publishes again only when focus is gained. Losing focus leaves the registrations in place
      // until another push replaces them or lifetime ends.
      textControl.Window.IsFocused.Change.Advise_HasNew(
        lifetime,
        () =>
        {
          if (textControl.Window.IsFocused.Value)
          {
            PushResultList(session, resultListManager, lifetime);
            PushActiveStackTraceTextControl(textControl, lifetime);
          }
        });

      return session;
    }

    /// <summary>
    /// Differs from CreateStackTraceSession in four ways: the text is used unnormalized,
    /// current-line highlighting is off, wrapping follows the given wordWrap property rather than
    /// the options, and resultListManager may be null.
    /// </summary>
    public StackTraceSession CreateStackTraceSessionWithoutNormalization(UIElement parent, Lifetime lifetime, string text, IProperty<bool> wordWrap, ResultListManager resultListManager = null)
    {

      var document = CreateDocumentWithoutNormalization(lifetime, text);
      var frame = WindowFrameInteractiveEx.CreateAvalonFrame(myLocks, parent);
      var createParams = new CreateInPlaceTextControlParams(lifetime, document, frame)
      {
        ReadOnly = true,
        HighlightCurrentLine = false,
        ShowLineNumbers = false,
        ShowWhiteSpaces = false,
        ZoomControl = false,
        ShowCaretPositionOnVerticalScrollBar = false
      };
      wordWrap.FlowInto(lifetime, createParams.Preferences.WrapLongLines, b => b);
      wordWrap.FlowInto(lifetime, createParams.Preferences.ShowHorizontalScrollbar, b => !b);
      var textControl = myTextControlManager.CreateTextControl(createParams);

      var session = new StackTraceSessionWithoutNormalization(textControl.Lifetime, myLocks, textControl, myDocumentMarkupManager, mySolution, myOptions, parent, myHookManager, myPathResolverCache, myMainWindowPopupWindowContext, myActionManager, myCandidatesNavigator, myLinkNavigator);

      // With no manager the session never reaches a result list, and only the active text control
      // rule is registered.
      if (resultListManager != null)
      {
        PushResultList(session, resultListManager, lifetime);
        textControl.Window.IsFocused.Change.Advise_HasNew(
          lifetime,
          () =>
          {
            if (textControl.Window.IsFocused.Value)
            {
              PushResultList(session, resultListManager, lifetime);
            }
          });
      }

      PushActiveStackTraceTextControl(textControl, lifetime);
      // This is a separate focus subscription, so the active control is tracked even when no
      // result list is involved.
      textControl.Window.IsFocused.Change.Advise_HasNew(
        lifetime,
        () =>
        {
          if (textControl.Window.IsFocused.Value)
          {
            PushActiveStackTraceTextControl(textControl, lifetime);
          }
        });

      return session;
    }

    /// <summary>
    /// The random suffix gives each session's document a distinct name. Modification requests get a
    /// cookie built from EnsureWritableResult.NOP, and the text control is read-only.
    /// </summary>
    private IDocument CreateDocument(Lifetime lifetime, string text) 
    {
      return myIdeDocumentFactory.CreateIdeDocumentFromText(lifetime, StackTraceLexerUtil.Normalize(text), "StackTraceExplorerEditor." + StringUtil.GenerateRandomName(), d => new ModificationCookie(EnsureWritableResult.NOP));
    }

    private IDocument CreateDocumentWithoutNormalization(Lifetime lifetime, string text)
    {
      return myIdeDocumentFactory.CreateIdeDocumentFromText(lifetime, text, "StackTraceExplorerEditor." + StringUtil.GenerateRandomName(), d => new ModificationCookie(EnsureWritableResult.NOP));
    }

    private void PushResultList(StackTraceSession session, ResultListManager resultListManager, Lifetime lifetime)
    {
      // Ending the previous definition withdraws the earlier session's result list and data rule
      // before new ones are registered, so at most one set stays active.
      if (myListLifetimeDefinition != null)
      {
        myListLifetimeDefinition.Terminate();
      }

      // Created as a child of lifetime, so it also ends when the caller's lifetime ends.
      myListLifetimeDefinition = DataFlow.Lifetimes.Define(lifetime);
      resultListManager.PublishResultList(myListLifetimeDefinition, session);
      // While this definition lives, the session is the IResultListHandler answered for the
      // navigate-occurrence-provider key.
      Shell.Instance.GetComponent<JetBrains.Application.DataContext.DataContexts>().RegisterDataRule<IResultListHandler>(myListLifetimeDefinition.Lifetime, "StackTraceSession as an Occurrence Provider", JetBrains.Application.UI.TreeBrowser.TreeModelBrowser.NAVIGATE_OCCURRENCE_PROVIDER, (IDataContext context) => session);
    }

    private void PushActiveStackTraceTextControl(ITextControl textControl, Lifetime lifetime)
    {
      if(myTextControlActivationLifetimeDefinition != null)
      {
        myTextControlActivationLifetimeDefinition.Terminate();
      }

      myTextControlActivationLifetimeDefinition = DataFlow.Lifetimes.Define(lifetime);

      // While this definition lives, StackTraceManager.ACTIVE_STACK_TRACE_TEXT_CONTROL resolves to
      // this text control.
      Shell.Instance.GetComponent<JetBrains.Application.DataContext.DataContexts>().RegisterDataRule<ITextControl>(myTextControlActivationLifetimeDefinition.Lifetime, "Active StackTrace TextControl", StackTraceManager.ACTIVE_STACK_TRACE_TEXT_CONTROL, (IDataContext context) => textControl);
    }
  }
}
