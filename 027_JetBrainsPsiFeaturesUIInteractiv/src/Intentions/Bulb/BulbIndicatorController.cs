/*
 * Controls the editor's light-bulb indicator for context actions and handles Alt+Enter when it is
 * invoked from the goto-action popup. BulbIndicatorController builds a BulbIndicator at the caret
 * when the base class reports bulb items ready. Depending on the indication setting, it shows the
 * indicator at once or waits until it is executed; one shared flag records whether it is on
 * screen. GotoActionAltEnterHandler opens a goto-by-name menu next to the caret, or next to the
 * gutter when the bulb lives there. It then keeps running the dispatcher loop until that menu's
 * lifetime ends.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Navigation.Goto.GotoAction;
using JetBrains.Application.Navigation.Goto.Controllers;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.GutterMargin;
using JetBrains.TextControl.JetActionMargin;
using JetBrains.Threading;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.Diagnostics;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Bulb
{
  /// <summary>
  /// Bulb indicator for text controls; holds at most one live BulbIndicator, created in
  /// ShowIndicator and dropped when its lifetime ends.
  /// </summary>
  [SolutionComponent]
  public class BulbIndicatorController : IndicatorControllerBase
  {
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly IJetActionEditorMarginBehavior myGutterMargin;
    [NotNull] private readonly IBulbIndicatorSettings myBulbIndicatorSettings;
    [NotNull] private readonly BulbMenuComponent myBulbMenuComponent;
    [NotNull] private readonly IActionManager myActionManager;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly ITheming myTheming;
    [NotNull] private readonly IWindowsHookManager myHooks;
    [CanBeNull] private readonly IMainWindow myMainWindow;
    /// <summary>
    /// Set by ShowIndicator and reset to null by the termination callback it registers, so it is
    /// non-null only while that indicator's lifetime lives.
    /// </summary>
    [CanBeNull] private BulbIndicator myBulbIndicator;
    /// <summary>
    /// True once the indicator has actually been put on screen; in the delayed mode this stays
    /// false until ExecuteIndicator shows it.
    /// </summary>
    private bool myIndicatorShown;

    public BulbIndicatorController(
      [NotNull] ISolution solution,
      [NotNull] IJetActionEditorMarginBehavior gutterMargin,
      [NotNull] IBulbIndicatorSettings bulbIndicatorSettings,
      [NotNull] BulbItems bulbItems,
      [NotNull] BulbMenuComponent bulbMenuComponent,
      [NotNull] IActionManager actionManager,
      [NotNull] IShellLocks shellLocks,
      [NotNull] ITheming theming,
      Lifetime lifetime,
      [NotNull] IWindowsHookManager hooks,
      [CanBeNull] IMainWindow mainWindow = null,
      [CanBeNull] GotoActionAltEnterHandler gotoActionHandler = null)
      : base(lifetime, shellLocks, bulbItems, actionManager, gotoActionHandler)
    {
      mySolution = solution;
      myGutterMargin = gutterMargin;
      myBulbIndicatorSettings = bulbIndicatorSettings;
      myBulbMenuComponent = bulbMenuComponent;
      myMainWindow = mainWindow;
      myActionManager = actionManager;
      myShellLocks = shellLocks;
      myTheming = theming;
      myHooks = hooks;
    }

    public override double Priority
    {
      get { return 1001; }
    }

    /// <summary>
    /// Returns true when the indication kind is NoIndication or the gutter margin is off or
    /// suppressed for this editor, and false only when both indication and gutter are available.
    /// </summary>
    protected override bool CheckEnabled(ITextControl textControl)
    {
      if (myBulbIndicatorSettings.GetContextActionsIndicationKind() == ContextActionsIndication.NoIndication)
        return true; //indication disabled
      if (!myGutterMargin.IsGutterMarginEnabledAndNotSuppressed(textControl))
        return true; //gutter not displayed in editor
      return false;
    }

    protected override void ShowIndicator(LifetimeDefinition lifetimeDef, BulbItemsReadyState readyState)
    {
      // Registered before the indicator is built so both fields are cleared whenever this lifetime
      // terminates, leaving no stale reference for ExecuteIndicator to use.
      lifetimeDef.Lifetime.OnTermination(() =>
        {
          myBulbIndicator = null;
          myIndicatorShown = false;
        });

      ITextControl textControl = readyState.TextControl;

      // The indicator's context is anchored at an empty range at the current caret offset.
      myBulbIndicator = new BulbIndicator(
        new BulbIndicatorContext(mySolution, textControl, new DocumentRange(textControl.Caret.DocumentOffset())),
        readyState.IntentionsBulbItems,
        lifetimeDef,
        myActionManager,
        myShellLocks,
        myTheming,
        myHooks,
        myMainWindow,
        myBulbMenuComponent);

      // In DelayedLooseWhenEditing mode the indicator is created but stays hidden;
      // ExecuteIndicator later shows it and passes justShown = true to Run.
      if (myBulbIndicatorSettings.GetContextActionsIndicationKind() != ContextActionsIndication.DelayedLooseWhenEditing)
      {
        myBulbIndicator.ShowIndicator();
        myIndicatorShown = true;
      }
    }
    /// <summary>
    /// Returns false when no indicator exists or there are no items to indicate; otherwise it makes
    /// sure the caret and indicator are visible, runs it, and returns true.
    /// </summary>
    protected override bool ExecuteIndicator(IDataContext context, BulbItemsReadyState readyState)
    {
      if (myBulbIndicator == null) return false;

      // Items are checked again here because the ready state passed in may hold none, even if an
      // indicator was built earlier.
      if (!HasItemsToIndicate(readyState.IntentionsBulbItems)) return false;

      readyState.TextControl.Caret.EnsureVisible();

      // Captured before the flag is set, so Run can tell a first appearance (delayed mode) from an
      // indicator that was already on screen.
      bool justShown = !myIndicatorShown;
      if (justShown)
      {
        myIndicatorShown = true;
        myBulbIndicator.ShowIndicator();
      }

      myBulbIndicator?.Run(justShown, context);

      return true;
    }
  }

  /// <summary>
  /// Alt+Enter handler for the goto-action popup; it opens a goto-by-name menu and blocks the
  /// caller while that menu is open.
  /// </summary>
  [SolutionComponent]
  public class GotoActionAltEnterHandler : IGotoActionAltEnterHandler
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly IJetActionEditorMarginBehavior myActionEditorMarginBehavior;
    [NotNull] private readonly ISettingsStore mySettings;

    public GotoActionAltEnterHandler(
      Lifetime lifetime,
      [NotNull] IShellLocks shellLocks,
      [NotNull]  IJetActionEditorMarginBehavior actionEditorMarginBehavior,
      [NotNull] ISettingsStore settings)
    {
      myLifetime = lifetime;
      myShellLocks = shellLocks;
      myActionEditorMarginBehavior = actionEditorMarginBehavior;
      mySettings = settings;
    }

    public double Priority
    {
      // Returns int.MaxValue, the largest value this double property is given here.
      get { return int.MaxValue; }
    }

    public bool IsAvailable(IDataContext context)
    {
      // Available only when the data context carries both a solution and a text control.
      return context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION, TextControlDataConstants.TEXT_CONTROL);
    }

    /// <summary>
    /// Returns false only if the text control or solution is missing; otherwise it shows the menu
    /// and returns true once the menu's lifetime has ended.
    /// </summary>
    public bool HandleAction(IDataContext context)
    {
      var textControl = context.GetData(TextControlDataConstants.TEXT_CONTROL);
      if (textControl == null)
        return false;

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      // The nested definition is a child of this component's lifetime, so the controller, model
      // and menu built inside end with it, or earlier if the definition is terminated.
      Lifetime.Define(myLifetime, null, definition =>
      {
        var gotoActionController = GotoActionController.CreateGotoActionController(
          definition.Lifetime, myShellLocks, context,
          new GotoByNameModel(definition.Lifetime),
          ModalDialogStrategy.Instance, Shell.Instance.GetComponent<DataContextHolder>());

        // The menu is placed through GetPopupWindowContext, so it appears beside the gutter in
        // gutter mode and at the start of the caret line otherwise.
        var gotoByNameContext = GetPopupWindowContext(textControl);
        var window = context.GetComponent<IUIApplication>()
          .MainWindow.TryGetActiveWindow();

        var menu = new GotoByNameMenu(context.GetComponent<GotoByNameMenuComponent>(),
          definition, gotoActionController.Model, window,
          context.GetData(GotoByNameDataConstants.CurrentSearchText), gotoByNameContext);

        // while user interact with popup, the app should in blocked state, emulate this
        // the goto menu is not modal (it was made that way at first)
        JetDispatcher.Run(() => !definition.IsTerminated, TimeSpan.MaxValue, true);
      });

      return true;
    }

    /// <summary>
    /// Picks where the popup is anchored for the caret position of the given text control.
    /// </summary>
    [NotNull]
    private PopupWindowContextSource GetPopupWindowContext([NotNull] ITextControl textControl)
    {
      // Despite the variable name, this is the caret's document offset plus virtual space, not the
      // pointer position.
      var mousePosition = textControl.Caret.Position.Value.ToDocOffsetAndVirtual();
      if (myActionEditorMarginBehavior.IsGutterMarginEnabledAndNotSuppressed(textControl))
      {
        // The setting is read for the context of this text control, so per-document overrides of
        // the indication kind apply.
        ContextActionsIndication indication = mySettings.BindToContextTransient(textControl.ToContextRange(), BindToContextFlags.Normal)
          .GetValue((GutterMarginSettingsKey key) => key.ContextActionsIndication);

        if (indication == ContextActionsIndication.Gutter)
        {
          // The margin may return null, for example when it cannot give a location; in that case
          // the beginning-of-line placement below is used instead.
          var context = myActionEditorMarginBehavior.TryGetPopupWindowContext(textControl, mousePosition);
          if (context != null)
            return context;
        }
      }

      return textControl.PopupWindowContextFactory.ForBeginningOfLine(mousePosition);
    }
  }
}
