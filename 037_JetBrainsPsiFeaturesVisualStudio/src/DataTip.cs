/*
 * Shows a debugger value tree in a WPF popup anchored under an editor range, with a generic base
 * that subclasses specialize by supplying the tree descriptor and the context menu. ShowDataTip
 * re-resolves the syntax context under a queued read lock, then DoShowDataTip builds the panel
 * through CreatePanel, places the popup over the editor's text view and binds everything to a
 * child lifetime. In tooltip mode the popup captures the mouse and closes when the pointer leaves
 * the panel and the anchor, until a click inside makes it interactive. While interactive,
 * stack-frame-changed events from the visualizer are ignored until the popup closes.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised;
using JetBrains.Platform.VisualStudio.Util.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.UI.Avalon;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.MsoComponentManager;
using JetBrains.UI.MsoComponentManager.JetComponentManager;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.VsIntegration.Shell;
using Microsoft.VisualStudio.Text.Editor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Interop.WinApi;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Actions;
using JetBrains.UI.Extensions.Avalon;
using JetBrains.Util.NetFX.Interop;
using Constants = JetBrains.Interop.WinApi.Constants;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// Subclasses supply the descriptor that drives the tree and wire an optional context menu; the
  /// base owns placement, lifetime and mouse and keyboard behaviour.
  /// </summary>
  public abstract class DataTip<TModel, TDescriptor>
    where TModel : ITreeModelAdapter, IDisposable
    where TDescriptor : AsyncLiveTreeModelBrowserDescriptor
  {
    protected readonly ISolution Solution;
    /// <summary>
    /// Receives the paired Begin and End calls that ignore stack-frame-changed events while an
    /// interactive tip is shown.
    /// </summary>
    private readonly IEventProvider myDebugVisualizer;
    [NotNull] private readonly MapTextControlIdsToTextViews myTmpTextControlBackendFrontendMapping;

    protected abstract void ShowContextMenu(DataTipPopup popup, LifetimeDefinition popupLifetime,
      AsyncLiveTreeModelPanel panel);

    protected abstract TDescriptor CreateDescriptor(TModel model, bool showAsTooltip, ITreeNode context,
      LifetimeDefinition popupLifetime);

    public DataTip(ISolution solution, IEventProvider debugVisualizer,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping)
    {
      Solution = solution;
      myDebugVisualizer = debugVisualizer;
      myTmpTextControlBackendFrontendMapping = tmpTextControlBackendFrontendMapping ??
                                               throw new ArgumentNullException(nameof(tmpTextControlBackendFrontendMapping));
    }

    public void ShowDataTip(Lifetime lifetime, TModel model, ITextControl editor, JetPhysicalRect anchor,
      bool showAsTooltip, ITreeNode context)
    {
      if (lifetime.IsNotAlive)
        return;
      // A pointer is kept instead of the node because the node may be invalidated before the
      // queued read lock runs; if it no longer resolves, no popup will own the model, so it is
      // disposed here.
      var pointer = context.CreateTreeElementPointer();
      Solution.Locks.QueueReadLock(lifetime, "ShowDataTip", () =>
      {
        var element = pointer.GetTreeNode();
        if (element == null)
        {
          model.Dispose();
          return;
        }
        
        DoShowDataTip(lifetime, model, editor, anchor, showAsTooltip, element);
      });
    }

    private void DoShowDataTip(Lifetime lifetime, TModel model, ITextControl editor, JetPhysicalRect anchor,
      bool showAsTooltip, ITreeNode context)
    {
      // Child of the caller's lifetime, so ending the caller's lifetime also closes the popup.
      var popupLifetime = Lifetime.Define(lifetime);
      var theming = Solution.GetComponent<ITheming>();
      var borderBrush = theming.GetCurrentColorTheme()
        .GetColor(ThemeColor.TooltipBorder)
        .ToAvalonBrush();
      var panel = CreatePanel(model, showAsTooltip, context, popupLifetime, theming);
      // The editor's id must map to a text view, because the popup is positioned relative to that
      // view's visual element.
      var editorView = Assertion.NotNull(editor.Id.GetVsTextView(myTmpTextControlBackendFrontendMapping),
        "editor.Id.GetVsTextView(myTmpTextControlBackendFrontendMapping)");
      
      var menuRightHanded = IsMenuRightHanded();
      
      // The physical anchor is turned into 96-DPI logical units, then into coordinates relative to
      // the editor view. Relative placement uses them as offsets, so the popup opens at the
      // anchor's bottom-left corner, or its bottom-right when menus drop right-aligned.
      var localRect = anchor.ToLogicalRect(DpiResolution.DeviceIndependent96Dpi);

      var rect = editorView.VisualElement.RectFromScreen(localRect.ToAvalonRect());

      var popup = new DataTipPopup
      {
        Focusable = true,
        StaysOpen = false,
        PlacementTarget = editorView.VisualElement,
        VerticalOffset = rect.Bottom,
        HorizontalOffset = menuRightHanded ? rect.Right : rect.Left,
        Placement = PlacementMode.Relative,
        Child = new Border
        {
          BorderThickness = new Thickness(1),
          Background = borderBrush,
          BorderBrush = borderBrush,
          Child = panel
        }
      };
      // Exposes the popup as data under the datatip constant for as long as the popup lifetime
      // lives.
      AvalonDataRuleHelper.AddDataRule<DataTipPopup>(
        popup,
        popupLifetime.Lifetime,
        "DataTipPopup",
        DebugObjectExplorerDataConstants.DEBUG_DATATIP_POPUP,
        popup);
      // Captured by the Closed handler so End is called only after Begin, keeping the pair
      // balanced.
      var stackFrameEventsIgnored = false;
      // Closing and lifetime termination are linked both ways: closing terminates the lifetime,
      // and terminating it (for example on Escape) sets IsOpen to false.
      popup.Closed += (sender, args) =>
      {
        popupLifetime.Terminate();
        if (stackFrameEventsIgnored)
          myDebugVisualizer.EndIgnoreStackFrameChangedEvents();
      };
      popupLifetime.Lifetime.OnTermination(() => { popup.IsOpen = false; });
      
      // Called before the popup opens so the subclass's menu handlers are in place from the start.
      ShowContextMenu(popup, popupLifetime, panel);

      popup.IsOpen = true;
      
      // Registers a tracking component for the popup lifetime so thread messages and shell
      // commands are routed while the popup is active, then gives the grid keyboard focus.
      Action focusTreeGrid = () =>
      {
        JetComponentManager.ComponentAction componentAction = VsJetComponentManager.VsComponentAction
          .RaiseThreadMessageOrTranslateVsCommand;
        Solution.GetComponent<JetComponentManager>().SetTrackingComponent(popupLifetime.Lifetime, componentAction);
        panel.GridView.Focus();
      };
      if (showAsTooltip)
      {
        // Nested lifetime that owns only the tooltip-mode handlers, so they can be removed on the
        // first inside click while the popup stays open.
        var mouseMoveLifetime = Lifetime.Define(popupLifetime.Lifetime);
        MouseWheelEventHandler mouseWheel = (sender, args) =>
        {
          popup.IsOpen = false;
        };

        MouseEventHandler mouseMove = (sender, args) =>
        {
          // Converted to screen coordinates so the point can be compared with the panel's screen
          // bounds and with the physical anchor rectangle.
          var pt = args.GetPosition(panel.GridView);
          var tpt = panel.GridView.ClientToScreen(pt);
          
          if (!panel.GetElementBoundsInScreenPixels().Contains(tpt))
          {
            // A 5-pixel margin around the anchor; for an anchor from (100,200) to (160,216), the
            // pointer may move within (95,195) to (165,221) without closing the tip.
            if (!JetRects.Inflated(anchor, new JetPhysicalThickness(5)).Contains(tpt))
              popup.IsOpen = false;
          }
        };
        MouseButtonEventHandler mouseDown = (sender, args) =>
        {
          var pt = args.GetPosition(panel.GridView);
          var tpt = panel.GridView.ClientToScreen(pt);
          if (!panel.GetElementBoundsInScreenPixels().Contains(tpt))
          {
            popup.IsOpen = false;
            // Left unhandled so the outside click still reaches whatever was under the pointer.
            args.Handled = false;
            return;
          }

          // An inside click turns the tooltip into an interactive tip, as in the non-tooltip
          // branch.
          myDebugVisualizer.BeginIgnoreStackFrameChangedEvents();
          stackFrameEventsIgnored = true;
          focusTreeGrid();

          // Without this, context menu will always be opened + hook should not trigger if you clicked on items
          if (panel.GridView.SelectedItem != null)
          {
            // Clicking text or a border of the selected row expands that row.
            var resizeHitPoint = args.GetPosition(panel);
            var hit = VisualTreeHelper.HitTest(panel, resizeHitPoint);
            if (hit != null && hit.VisualHit is RichTextPresenter or Border)
              panel.GridView.Expand(panel.GridView.SelectedItem, false);
          }

          // Detaches the tooltip handlers and releases capture; later clicks are handled only by
          // the grid itself.
          mouseMoveLifetime.Terminate();
        };

        panel.GridView.PreviewMouseMove += mouseMove;
        panel.GridView.PreviewMouseWheel += mouseWheel;
        // Capture makes mouse moves outside the grid reach the handler so the leave check can run.
        panel.GridView.CaptureMouse();
        popup.PreviewMouseDown += mouseDown;

        mouseMoveLifetime.Lifetime.OnTermination(() =>
        {
          popup.PreviewMouseDown -= mouseDown;
          panel.GridView.PreviewMouseMove -= mouseMove;
          panel.GridView.PreviewMouseWheel -= mouseWheel;
          panel.GridView.ReleaseMouseCapture();
        });
      }
      else
      {
        // Non-tooltip tips are interactive as soon as they open.
        myDebugVisualizer.BeginIgnoreStackFrameChangedEvents();
        stackFrameEventsIgnored = true;
        focusTreeGrid();
      }
    }

    /// <summary>
    /// Virtual so subclasses can change how the panel is built; all of its handlers live as long as
    /// the popup lifetime.
    /// </summary>
    protected virtual AsyncLiveTreeModelPanel CreatePanel(
      TModel model,
      bool showAsTooltip,
      ITreeNode context,
      LifetimeDefinition popupLifetime, 
      ITheming theming)
    {
      var descriptor = CreateDescriptor(model, showAsTooltip, context, popupLifetime);
      
      var panel = new AsyncLiveTreeModelPanel(popupLifetime.Lifetime, descriptor);

      // For example, if you look at a Guid, you can find "_universalDelegate" property, after expanding
      // of which the tooltip breaks out of the screen
      panel.GridView.MaxHeight = 600;
      panel.HorizontalAlignment = HorizontalAlignment.Left;
      panel.Background = theming.GetCurrentColorTheme().GetColor(ThemeColor.TooltipBackground)
        .ToAvalonBrush();
      panel.GridView.PreviewKeyDown += (sender, args) =>
      {
        if (args.Key == Key.Escape)
        {
          // Terminating the lifetime closes the popup through the OnTermination hook in
          // DoShowDataTip.
          popupLifetime.Terminate();
          args.Handled = true;
        }

        // Insert starts editing the selected node's value, only when the descriptor supports value
        // editing.
        if (args.Key == Key.Insert)
          if (descriptor is INodeValueEditable valueEditable) // only debugger descriptor can be edited, so no issues
          {
            var dbgNode = panel.GridView.SelectedItem as DebugPropertyNode;
            valueEditable.EditNodeValue(context.GetSolution(), dbgNode);
            args.Handled = true;
          }
      };
      
      // Double click toggles expanding/collapsing of the clicked item.
      panel.GridView.PreviewMouseDoubleClick += (s, e) =>
      {
        // A double-click that hits no item is left unhandled.
        var item = panel.GridView.HitItem();
        if (item == null) return;
        
        if (panel.GridView.IsExpanded(item))
          panel.GridView.Collapse(item);
        else panel.GridView.Expand(item, false);
        e.Handled = true;
      };

      return panel;
    }

    /// <summary>
    /// Reads the system menu drop alignment through SystemParametersInfoW into a stack int. The
    /// return value of the call is not checked.
    /// </summary>
    public static unsafe bool IsMenuRightHanded()
    {
      int menuRightHanded = 0;
      User32Dll.SystemParametersInfoW(Constants.SPI.SPI_GETMENUDROPALIGNMENT, 0, &menuRightHanded, 0);
      // A nonzero value means drop-down menus are right-aligned with their item, which moves the
      // popup's horizontal offset to the anchor's right edge.
      return menuRightHanded != 0;
    }
  }
  
  /// <summary>
  /// Debugger data tip whose descriptor is built from the debug tree model and which opens the
  /// object explorer context menu on the grid.
  /// </summary>
  internal class DebugDataTip : DataTip<DebugDataTipDescriptor.DebugDataTipTreeModel, DebugDataTipDescriptor>
  {
    public DebugDataTip(ISolution solution, IEventProvider debugVisualizer,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping) :
      base(solution, debugVisualizer, tmpTextControlBackendFrontendMapping)
    {
    }

    protected override DebugDataTipDescriptor CreateDescriptor(
      DebugDataTipDescriptor.DebugDataTipTreeModel model,
      bool showAsTooltip,
      ITreeNode context,
      LifetimeDefinition popupLifetime)
    {
      // The descriptor receives the inverse of the tooltip flag.
      return new DebugDataTipDescriptor(popupLifetime, Solution, model, !showAsTooltip, context);
    }

    protected override void ShowContextMenu(DataTipPopup popup, LifetimeDefinition popupLifetime, AsyncLiveTreeModelPanel panel)
    {
      var actionBarManager = Solution.GetComponent<IActionBarManager>();
      ContextMenuEventHandler openHandler = (sender, args) =>
      {
        // Keeps the popup open while the menu is up; the matching decrement runs when the menu
        // lifetime terminates.
        popup.IncrementStayOpen();
        var contextMenuLifetime = OuterLifetime.Define(popupLifetime);
        Solution.Locks.ExecuteOrQueue(popupLifetime.Lifetime, "ShowPopupMenu",
          () =>
          {
            contextMenuLifetime.Lifetime.OnTermination(() =>
            {
              popup.DecrementStayOpen();
              // Focus returns to the grid unless the selected node is in editing mode, so an
              // inline editor keeps focus.
              if (!(panel.GridView.SelectedItem is DebugPropertyNode node) || !node.ViewModel.EditingMode.Value)
                panel.GridView.Focus();
            });
            var layouter = new MousePositionPopupWindowContext(contextMenuLifetime.Lifetime).CreateLayouter(contextMenuLifetime.Lifetime);
            // The menu is placed at the current mouse position.
            var ptFromScreen = layouter.Layout.Value.Location;
            actionBarManager.ShowPopupMenuInAvalonElementAtAbsolutePosition(contextMenuLifetime, Solution.Locks,
              panel.GridView,
              "DebuggerObjectExplorer.ContextMenu", ptFromScreen);
          });
      };
      // Subscribes now and unsubscribes when the popup lifetime terminates.
      popupLifetime.Lifetime.Bracket(() =>
      {
        panel.GridView.ContextMenuOpening += openHandler;
      }, () =>
      {
        panel.GridView.ContextMenuOpening -= openHandler;
      });
    }
  }

  /// <summary>
  /// Data tip for predictive values, built with a name that is passed to its descriptor; it has no
  /// context menu.
  /// </summary>
  internal class PredictiveDataTip : DataTip<
    JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.PredictiveDataTipTreeModel,
    JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.PredictiveDataTipDescriptor>
  {
    private readonly string myName;

    public PredictiveDataTip(ISolution solution, string name, IEventProvider debugVisualizer,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping) :
      base(solution, debugVisualizer, tmpTextControlBackendFrontendMapping) =>
      myName = name;

    protected override JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.PredictiveDataTipDescriptor
      CreateDescriptor(
        JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.PredictiveDataTipTreeModel model,
        bool showAsTooltip,
        ITreeNode context,
        LifetimeDefinition popupLifetime)
    {
      // The model is disposed together with the popup lifetime.
      popupLifetime.Lifetime.AddDispose(model);
      return new JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.PredictiveDataTipDescriptor(
        popupLifetime, Solution, model, myName);
    }

    /// <summary>
    /// Empty on purpose: predictive tips show no context menu.
    /// </summary>
    protected override void ShowContextMenu(DataTipPopup popup, LifetimeDefinition popupLifetime,
      AsyncLiveTreeModelPanel panel)
    {
    }
  }
}
