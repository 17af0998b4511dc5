/*
 * Implements the code-completion popup as a borderless WinForms form that holds a virtual list of
 * completion items above a filter bar. AttachLookup binds the window to a Lookup for the span of a
 * lifetime and installs the item painter. Methods that read the lookup's options, solution or text
 * control, and the sizing code that needs the painter, depend on that binding being made first.
 * SetListAndSelection feeds items through one of two nested providers. UpdateWindowSize then
 * measures the visible rows, resizes the form and clips its region. Show anchors the form at a
 * document offset through the popup window manager, restarting the anchoring session on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.BulbMenu.ActionControls;
using JetBrains.Application.UI.Controls.VirtualListView;
using JetBrains.Application.UI.Extensions;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.Resources;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.AspectLookupItems.BaseInfrastructure;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Match;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Lookup;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.LookupItems;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.MelbeTra.Feature.Services.Lookup.FeatureSuggestion;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.Layout;
using JetBrains.Threading;
using JetBrains.UI.Controls;
using JetBrains.UI.Controls.Automation;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Controls;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Interop;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Media.Colors;
using AvalonAndWinFormsInterop=JetBrains.Util.NetFX.Interop.AvalonAndWinFormsInterop;
using Size=System.Drawing.Size;
using CreateParams=System.Windows.Forms.CreateParams;
using Point=System.Drawing.Point;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CodeCompletion.Lookup
{
  public sealed class VirtualLookupWindow : OwnedForm, ILookupWindow, IConstrainableControl
  {
    /// <summary>
    /// Only the Left value of this thickness is read: UpdateWindowSize converts it to physical
    /// pixels and uses it as the widest the form may become (500 px at 96 DPI).
    /// </summary>
    public static readonly Thickness MaximumWidth = new Thickness(500);

    /// <summary>
    /// Space kept around the list box. It is used for the window region, for the list box position
    /// and for the border strip painted under the list.
    /// </summary>
    public static readonly Thickness ListBoxMargin = new Thickness(2, 1, 1, 2);
    private readonly Lifetime myLifetimeWinForms;
    [NotNull] private readonly ITextControl myTextControl;
    [NotNull] private readonly IUIApplication myUiApplication;
    private readonly bool myIsCyclingSelection;
    [NotNull] private readonly LookupFiltersControl myFiltersControl;
    [NotNull] private readonly LookupListViewControl myListBox;
    /// <summary>
    /// Each Show call starts a new session lifetime here, which ends the previous session's
    /// anchoring flows. Terminating the lookup attachment ends the current session.
    /// </summary>
    [NotNull] private readonly SequentialLifetimes myLookupSessionShowWindow;
    [CanBeNull] private IPopupWindow myPopupWindow;
    [CanBeNull] private LookupShimPopupWindowContext myPopupWindowContext;
    [CanBeNull] private IPopupLayouter myLayouter;
    [CanBeNull] private Lookup myLookup;
    private bool myIsDisposed;
    private readonly int myMaximumItems;
    private LifetimeDefinition myAnimationLifetimeDefinition;
    /// <summary>
    /// Intersection of the window lifetime and the attach lifetime passed to AttachLookup.
    /// Terminating it undoes everything AttachLookup set up.
    /// </summary>
    [CanBeNull] private LifetimeDefinition myDefLookupAttached;
    private GroupingEvent myAnnounceGroupingEvent;
    /// <summary>
    /// Written by UpdateWindowSize after measuring items. It is combined into the anchoring
    /// rectangle in Show, so a new measurement can affect where the popup sits.
    /// </summary>
    private readonly IProperty<int> myMaxTextOffsetPhysical;
    private readonly LookupWindowsSharedCache myLookupWindowsSharedCache;

    // MelbeTra disable once PublicEventNotRaised
    public event EventHandler ShowBefore = delegate { };
    public event EventHandler ShowAfter = delegate { };
    public event EventHandler WindowClose = delegate { };
    public event EventHandler WindowHidden = delegate { };
    public event EventHandler WindowResized = delegate { };
    public event EventHandler Scrolled = delegate { };

    public Lifetime Lifetime => myLifetimeWinForms;

    private bool IsUserScrollingInProcess => myListBox.IsScrollingInProcess;

    public bool AutoActivate { get; set; }

    JetPhysicalRect ILookupWindow.CurrentItemBounds
    {
      // Returns the selected row's rectangle from the list box, converted with the form's DPI.
      // With no selection (index -1) it returns an empty default rectangle.
      get
      {
        if (myListBox.SelectedItemIndex == -1) 
          return default(JetPhysicalRect);

        var dpi = DpiResolutions.FromWindowsFormsControl(this);

        // convert to avalon
        var rcWindow = myListBox.GetItemRectangle(myListBox.SelectedItemIndex, dpi);
        return AvalonAndWinFormsInterop.ToJetPhysicalRect(rcWindow);
      }
    }


    [CanBeNull]
    public JetBrains.MelbeTra.Feature.Services.Lookup.ILookup Lookup => myLookup;

    [NotNull]
    public LookupListViewControl ListBox => myListBox;

    [NotNull]
    public LookupFiltersControl Filters => myFiltersControl;


    protected override CreateParams CreateParams
    {
      get
      {
        var cp = base.CreateParams;
        cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED to prevent some flickering
        return cp;
      }
    }

    /// <summary>
    /// The form is shown without taking focus unless AutoActivate is set, so typing continues in
    /// the editor.
    /// </summary>
    protected override bool ShowWithoutActivation => !AutoActivate;

    private int PageSize => myListBox.MaximumItemsToDisplay;

    [NotNull]
    public ISimpleSignal WantsResize { get; }

    /// <summary>
    /// Reports the form's current size clipped to the given limit; it does not measure the content.
    /// </summary>
    public Size GetDesiredSize(JetBrains.Util.NetFX.Interop.GraphicsContainers.IGraphicsContainer gc, Size limit) =>
      RectsW.Constrained(Size, limit);

    public void SetLayout(LayoutResult layout)
    {
    }

    public void ShowFeatureSuggestion(ICodeCompletionFeatureSuggestion featureSuggestion)
    {
    }

    public void SetSelection(LookupSelection selection, bool isPreservingSelection)
    {
      myListBox.SetSelection(selection, isPreservingSelection);
    }

    [Pure]
    public LookupSelection GetSelection()
    {
      // A selection drawn as focus counts as preselected, one drawn normally counts as selected.
      // MakeHardSelection converts the first into the second.
      var item = myListBox.GetSelectedLookupItem();
      var selectionKind = myListBox.DrawSelectionAsFocus ? LookupSelectionKind.Preselected : LookupSelectionKind.Selected;
      return new LookupSelection(item, selectionKind);
    }

    private void OnListBoxScrolled(object sender, EventArgs e)
    {
      // This runs as an event handler, so exceptions are logged rather than allowed to escape into
      // the list box.
      try
      {
        Scrolled(this, EventArgs.Empty);

        // we do not want to flow Top low-dpi coordinate to the highdpi window, so resize it by our side on scrolling
        if (!IsUserScrollingInProcess)
        {
          UpdateWindowSize(AutoSizeMode.GrowOnly);
        }
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    public void SetListAndSelection([NotNull] IReadOnlyList<MatchedLookupItem> items, [NotNull] ITextControl textControl, bool highlightNewItems, AutoSizeMode mode, LookupSelection previousSelection, LookupSelection currentSelection, bool doNotScrollIfPossible)
    {
      // Reads myLookup.Options and its resolve context, so a lookup must already be attached
      // before this is called.
      var matchingColor = myUiApplication.Theming.GetCurrentColorTheme().GetColor(LookupThemeColor.LookupMatchedTextForeground);

      if (items.Count > 0)
      {
        var source = new LookupListItemSource(items, myMaximumItems, highlightNewItems, myLookup.Options.Multiplier, matchingColor, myUiApplication.ShellLocks, myLookup.LookupResolveContext);
        // The old index is captured before SetupNewItemProviderAndResetSelection clears it, so the
        // scroll logic can still compare against the previous position.
        var oldSelectedIndex = myListBox.SelectedItemIndex;
        myListBox.SetupNewItemProviderAndResetSelection(source);
        myListBox.UpdateItemsRangeToSeeSelectedItem(mode, previousSelection, currentSelection, doNotScrollIfPossible, oldSelectedIndex);
      }
      else
      {
        // With no items, a single placeholder row is shown instead, and the range is set to just
        // that row with grow-and-shrink sizing.
        var source = new NoSuggestionsSource(myLookup, myMaximumItems);
        myListBox.SetupNewItemProviderAndResetSelection(source);
        myListBox.UpdateItemsRange(0, 1, AutoSizeMode.GrowAndShrink, true);
      }
    }

    public void ShowFilters([CanBeNull] IReadOnlyList<ICompletionListFilter> filters)
    {
      // ShowFiltersNoResize returns false only when it replaced the filter list. Only then is the
      // window resized to fit the new filter bar.
      if (!ShowFiltersNoResize(filters))
        UpdateWindowSize(AutoSizeMode.GrowAndShrink);
    }

    // remove one-item (common) filters, remove existing filters with same action id, 
    // sort other filters by order
    public bool ShowFiltersNoResize([CanBeNull] IReadOnlyList<ICompletionListFilter> filters)
    {
      // Returns true without changes when filters is null or has at most one non-aggregate filter.
      // Existing filters are kept as they are; a new filter is added only if its ActionId is not
      // already present and it is not aggregate. The merged list is then sorted by Order. Example:
      // existing [A order 2], incoming [A, B order 1, Agg] gives [B, A].
      if (filters == null || filters.Count(f => !(f is IAggregateCompletionListFilter)) <= 1)
        return true;
      var existingFilters = myFiltersControl.Filters;
      var existingFilterIds = new HashSet<string>(existingFilters.Select(f => f.ActionId));
      var newFilters = filters.Where(f => !existingFilterIds.Contains(f.ActionId));

      var list = new List<ICompletionListFilter>();
      list.AddRange(existingFilters);
      list.AddRange(newFilters.Where(f => !(f is IAggregateCompletionListFilter)));
      list.Sort((x, y) => x.Order.CompareTo(y.Order));
      myFiltersControl.Filters = list;

      return false;
    }

    public void AttachLookup(JetBrains.Lifetimes.Lifetime lifeAttach, [NotNull] Lookup lookup)
    {
      if (myIsDisposed)
        throw new ObjectDisposedException("Attempting to attach a lookup to a disposed lookup window");

      // A second attach while one is live is logged as an assertion. The earlier attachment is
      // then terminated, so its cleanups run before the new one is built.
      if (myLookup != null || myDefLookupAttached?.Lifetime.IsAlive == true)
      {
        ILoggerEx.LogAssertion(JetBrains.Util.Logging.Logger.GetLogger(GetType()), new InvalidOperationException("A lookup is already attached."));
        myDefLookupAttached?.Terminate();
      }

      // The attachment ends when either the window lifetime or lifeAttach ends, whichever comes
      // first.
      var def = myDefLookupAttached = Lifetime.DefineIntersection(myLifetimeWinForms, lifeAttach);
      var lifeComplete = def.Lifetime;

      // The callbacks below undo the attachment when it ends: they end any show session, clear
      // myLookup, hide the popup and raise WindowHidden, unhook the filter handler and clear the
      // painter.
      lifeComplete.OnTermination(() => myLookupSessionShowWindow.TerminateCurrent());

      lifeComplete.Bracket(() => myLookup = lookup, () => myLookup = null);
      lifeComplete.OnTermination(() => { if (myPopupWindow != null) { myPopupWindow.HideWindow(); WindowHidden.Invoke(this, EventArgs.Empty); } });

      // The handler is removed on detach, leaving other subscribers to ActiveFiltersChanged in place.
      lifeComplete.Bracket(
        () => myFiltersControl.ActiveFiltersChanged += OnActiveFiltersChanged,
        () => myFiltersControl.ActiveFiltersChanged -= OnActiveFiltersChanged);

      var painter = new LookupItemPainter(lifeComplete, lookup.Options, lookup.Solution, myUiApplication.Theming, myLookupWindowsSharedCache);

      lifeComplete.Bracket(() => myListBox.ItemPainter = painter, () => myListBox.ItemPainter = null);

      // Unlike the painter, the options are not reset when the attachment ends.
      myListBox.LookupOptions = lookup.Options;
    }

    private void OnActiveFiltersChanged(IEnumerable<ICompletionListFilter> list)
    {
      // The filters are pushed to the lookup first; the filter bar is then redrawn and the window
      // resized for its new content.
      HandleActiveFiltersChanged(list);
      myFiltersControl.InvalidateFilters();
      UpdateWindowSize(AutoSizeMode.GrowAndShrink);
    }

    public void MoveSelectionPageUp()
    {
      // Example with a page size of 10: index 15 moves to 5, and index 7 is clamped to 0.
      myLookup.MarkManualSelectionChange();
      if (myListBox.SelectedItemIndex >= PageSize)
        myListBox.SelectedItemIndex -= PageSize;
      else
        myListBox.SelectedItemIndex = 0;
    }

    public void MoveSelectionPageDown()
    {
      // Example with 25 items and a page size of 10: index 12 moves to 22, while index 18 (not
      // below 15) is clamped to the last index, 24.
      myLookup.MarkManualSelectionChange();
      if (myListBox.SelectedItemIndex < myListBox.ItemsCount - PageSize)
        myListBox.SelectedItemIndex += PageSize;
      else
        myListBox.SelectedItemIndex = myListBox.ItemsCount - 1;
    }

    public void MoveSelectionDown()
    {
      myLookup.MarkManualSelectionChange();
      // If the selection was only preselected, the first arrow press turns it into a real
      // selection without moving it.
      if (MakeHardSelection()) return;

      UpdateWindowSize(AutoSizeMode.GrowOnly);
      // At the last item the selection wraps to 0 only when cycling is enabled; otherwise it
      // stays.
      if (myListBox.SelectedItemIndex < myListBox.ItemsCount - 1)
        myListBox.SelectedItemIndex++;
      else if (myIsCyclingSelection)
        myListBox.SelectedItemIndex = 0;
    }

    public void MoveSelectionUp()
    {
      myLookup.MarkManualSelectionChange();
      if (MakeHardSelection()) return;

      if (myListBox.SelectedItemIndex > 0)
        myListBox.SelectedItemIndex--;
      else if (myIsCyclingSelection)
        myListBox.SelectedItemIndex = myListBox.ItemsCount - 1;
    }

    private bool MakeHardSelection()
    {
      // Returns true only when it actually converted a preselection, telling the caller to skip
      // the move.
      if (!myListBox.DrawSelectionAsFocus) return false;

      myListBox.DrawSelectionAsFocus = false;
      return true;
    }

    public bool Show(DocOffset offset)
    {
      // When the editor window has no focus the lookup is closed and false is returned instead of
      // showing.
      if (!myTextControl.Window.IsFocused.Value)
      {
        myLookup.Close(); // the window not focused == outer window not focused
        return false; // can not really show it -- lead to infinite session recreation attempts
      }

      ShowBefore(this, EventArgs.Empty);

      myListBox.Update();

      // Next ends the previous session lifetime before this one starts, so repeated Show calls
      // never leave two sets of anchoring flows running.
      myLookupSessionShowWindow.Next(lifetimeSession =>
      {
        var textControl = myLookup.TextControl;

        bool isPrevious = false;
        // When the previous character is on the same line, the popup is anchored one character
        // earlier. Example: offset 10 becomes 9 if both positions share a line. At a line start
        // the offset stays unchanged.
        if (offset > DocOffset.O)
        {
          var previousOffset = offset - 1;
          var pos = textControl.Coords.FromDocOffset(offset).ToTextControlLineColumn();
          var posPrev = textControl.Coords.FromDocOffset(previousOffset).ToTextControlLineColumn();
          if (pos.Line == posPrev.Line)
          {
            offset = previousOffset;
            isPrevious = true;
          }
        }

        var containerRect = new TextControlAnchoringRect(lifetimeSession, textControl, offset, myUiApplication.ShellLocks);
        var anchoringRect = new AnchoringRect();
        // The caret rectangle is combined with the form's live DPI and the measured text offset,
        // and only the first tuple element flows into anchoringRect.
        containerRect.Rectangle
          .Combine(DpiResolutions.FromWindowsFormsFormLive(lifetimeSession, this))
          .Combine(myMaxTextOffsetPhysical)
          .FlowInto(lifetimeSession, anchoringRect.Rectangle, r => r.Item1);

        var layouter = myLookup.Solution.GetComponent<LookupAndParameterInfoLayoutersManager>().TextControls[myLookup.TextControl]
          .CreateLookupLayouter(lifetimeSession, anchoringRect);

        // This bridges the window's own layouter to the per-text-control lookup layouter: size
        // flows out to it, and the computed layout flows back.
        myLayouter.Size.FlowInto(lifetimeSession, layouter.Size);
        layouter.Layout.FlowInto(lifetimeSession, myLayouter.Layout);

        myPopupWindowContext.PopupWindowContext = myLookup.TextControl.PopupWindowContextFactory
          .CreatePopupWindowContext(lifetimeSession).OverrideLayouter(lifetimeSession, ll => myLayouter);

        // The popup window is created only once. Later calls reuse it and only refresh the context
        // and layouter above.
        if (myPopupWindow == null)
          myPopupWindow = Shell.Instance.GetComponent<PopupWindowManager>().ShowPopupWindow(lifetimeSession, this, l => myPopupWindowContext,
            (HideFlags.Default & ~HideFlags.FadeAnimation) | HideFlags.DeactiveOwnerOnClose);

        // If the popup manager gave no window, the whole lookup attachment is ended.
        if (myPopupWindow == null)
          myDefLookupAttached?.Terminate();
      });

      // Callers see WindowClose when the popup could not be created, and ShowAfter otherwise; the
      // return value matches the same test.
      if (myPopupWindow == null) 
        WindowClose.Invoke(this, EventArgs.Empty);
      else
        ShowAfter(this, EventArgs.Empty);

      return myPopupWindow != null;
    }

    private void UpdateShape(DpiResolution dpi)
    {
      if (IsDisposed)   return;

      // The window region is the union of the list box grown by its margin and the filter bar, so
      // anything outside them is clipped away.
      var dims = new[]
      {
        myListBox.Bounds.Inflated(ListBoxMargin.ToWinFormsPadding(dpi)),
        myFiltersControl.Bounds
      };

      unsafe
      {
        void* hRgn = null;

        foreach (var rc in dims)
        {
          // The first rectangle starts the region. Each later one is OR-ed in through a temporary
          // region, which is deleted right after combining.
          if (hRgn == null)
            hRgn = Gdi32Dll.CreateRectRgn(rc.Left, rc.Top, rc.Right, rc.Bottom);
          else
          {
            void* hRgnTemp = Gdi32Dll.CreateRectRgn(rc.Left, rc.Top, rc.Right, rc.Bottom);
            try
            {
              Gdi32Dll.CombineRgn(hRgn, hRgn, hRgnTemp, (int) RegionCombineMode.RGN_OR);
            }
            finally
            {
              Gdi32Dll.DeleteObject(hRgnTemp);
            }
          }
        }
        // The combined region is handed to the window with redraw requested.
        User32Dll.SetWindowRgn((void*) Handle, hRgn, true.ToInt());
      }
    }

    public void UpdateWindowSize(AutoSizeMode mode)
    {
      var painter = myListBox.ItemPainter;
      // Without a painter (no lookup attached) or without items, nothing can be measured, so the
      // size is left alone.
      if (painter == null || !myListBox.HasItems)
        return;

      using (var gc = GraphicsContainers.FromControl(this))
      {
        var dpi = gc.Dpi();
        var dim = new LookupItemPainter.Dim(dpi);

        var clientSize = MaximumWidth.ToWinFormsPadding(dpi).Left;
        var scrollBarSize = myListBox.ScrollBarDim.ToWinFormsSize(dpi).Width;
        var padding = ListBoxMargin.ToWinFormsPadding(dpi);
        // The width available for item text is the maximum width minus the horizontal margin and
        // the scrollbar width.
        var widthForLookups = clientSize - padding.Horizontal - scrollBarSize;

        // Measures only the rows currently visible. A zero item height leaves the previous row
        // height in place.
        var (itemHeight, maxItemWidthPhysicalPixels, maxTextOffsetPhysical, renderingHint) = painter.MeasureAllItems(myListBox.VisibleItems, widthForLookups, gc, in dim);

        if (itemHeight > 0) myListBox.ItemHeightPhysicalPixels = itemHeight;
        myListBox.RenderingHint = renderingHint;
        myMaxTextOffsetPhysical.Value = maxTextOffsetPhysical;

        var filtersSize = myFiltersControl.GetPreferredSize(RectsW.MaxSize);
        // Items get an extra 20 DIP of width, and the content is never narrower than the filter
        // bar's preferred width.
        maxItemWidthPhysicalPixels = Math.Max(maxItemWidthPhysicalPixels + (new System.Windows.Size(20, 20)).ToWinFormsSize(dpi).Width, filtersSize.Width);

        // The height covers at most myMaximumItems rows. Example: 20 px rows, 30 items, a maximum
        // of 10 gives 200 px plus the bottom margin. The width is then capped at the maximum
        // client width.
        var newClientArea = new Size(maxItemWidthPhysicalPixels + scrollBarSize, myListBox.ItemHeightPhysicalPixels * Math.Min(myListBox.ItemsCount, myMaximumItems) + padding.Bottom);
        newClientArea.Width = Math.Min(newClientArea.Width, clientSize - padding.Horizontal);

        var filterHeight = myFiltersControl.Filters.Any() ? filtersSize.Height : 0;
        var newSize = new Size(newClientArea.Width + padding.Horizontal, newClientArea.Height + filterHeight + padding.Vertical);
        var oldSize = Size;
        var hasChanges = newSize != oldSize;

        // avoid resize when dropdown size is the same and only scrollbar goes away
        if (hasChanges && mode == AutoSizeMode.GrowOnly && newSize.Height == oldSize.Height && newSize.Width < oldSize.Width)
          hasChanges = false;

        // Small narrowing is ignored to avoid jitter. Example: old width 400 gives a threshold of
        // 280, so a new width of 300 keeps 400, while 250 shrinks.
        if (hasChanges && newSize.Width < oldSize.Width && newSize.Width > (int) (oldSize.Width * 0.7)) // Do not allow width shrink unless it fits into 70% of current width
        {
          newSize.Width = oldSize.Width;
          newClientArea.Width = oldSize.Width - padding.Horizontal;
        }

        if (hasChanges)
        {
          var oldRight = Right;

          Size = newSize;
          myListBox.Bounds = new Rectangle(new Point(padding.Left, padding.Top), newClientArea);
          // The filter bar is placed directly below the list box and its vertical margin.
          myFiltersControl.Bounds = new Rectangle(new Point(0, myListBox.Height + padding.Vertical), filtersSize);

          // this is needed because the window is not resizing with anchor = right, 
          // we need to move the mouse cursor manually when the scroll happens with mouse
          if (IsUserScrollingInProcess)
          {
            var deltaRight = Right - oldRight;
            var mousePosition = System.Windows.Forms.Cursor.Position;
            System.Windows.Forms.Cursor.Position = new Point(mousePosition.X + deltaRight, mousePosition.Y);
          }

          // The region is rebuilt after the bounds change, because it is computed from the new
          // child bounds.
          UpdateShape(dpi);
          WindowResized(this, EventArgs.Empty);
          Invalidate(true);
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      try
      {
        // If something else made the form narrower than the filter bar wants, the content-based
        // sizing runs again.
        if (Width < myFiltersControl.GetPreferredSize(RectsW.MaxSize).Width)
          UpdateWindowSize(AutoSizeMode.GrowAndShrink);
        base.OnSizeChanged(e);
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    protected override void WndProc(ref Message m)
    {
      try
      {
        // Both messages are answered here and returned without reaching base.WndProc. All other
        // messages go to the base handler.
        switch ((WindowsMessages) m.Msg)
        {
          case WindowsMessages.WM_ERASEBKGND: m.Result = new IntPtr(1); return;
          case WindowsMessages.WM_MOUSEACTIVATE: m.Result = new IntPtr(3); return;
        }
        base.WndProc(ref m);
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var rect = ClientRectangle;

      if (rect.Height == 0)
        return;

      try
      {
        Graphics g = e.Graphics;

        g.WithDpi(this);

        // Nothing is painted while no lookup is attached. Otherwise the client area is filled with
        // the background color, then a border-colored strip is drawn under the list, as tall as
        // the bottom margin.
        if (myLookup != null)
        {
          using (var bg = new SolidBrush(myLookup.Options.RenderOptions.Background.ToWinFormsColor()))
            g.FillRectangle(bg, rect);

          var padding = ListBoxMargin.ToWinFormsPadding(g.Dpi());
          using (var border = new SolidBrush(myLookup.Options.RenderOptions.Border.ToWinFormsColor()))
            g.FillRectangle(border, 0, padding.Top + myListBox.Height, myListBox.Width + padding.Left, padding.Bottom);
        }
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      try
      {
        base.OnVisibleChanged(e);

        // The handler runs through the reentrancy guard, which may defer it. Subscriptions to list
        // events exist only while the form is visible. Hiding the form closes a still-open lookup
        // under a read lock.
        myUiApplication.ShellLocks.ReentrancyGuard.ExecuteOrQueue("OnVisibleChanged", () =>
          {
            if (Visible)
            {
              myListBox.Scrolled += OnListBoxScrolled;
              myListBox.SelectedItemIndexChanged += OnSelectedIndexChanged;

              // The first screen-reader announcement is delayed by half a second after the form
              // appears.
              Dispatcher.CurrentDispatcher.DelayInvoke(DispatcherPriority.Normal, AnnounceCurrentSelection, 0.5.Seconds());
            }
            else
            {
              myListBox.SelectedItemIndexChanged -= OnSelectedIndexChanged;
              myListBox.Scrolled -= OnListBoxScrolled;

              var lookup = myLookup;
              if (lookup != null && !lookup.IsClosed)
              {
                using (ReadLockCookie.Create())
                  lookup.Close();
              }
            }
          }
        );
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    private void OnSelectedIndexChanged(object sender, EventArgs args)
    {
      // Deferred through the reentrancy guard. The lookup is notified and the selection announced
      // only while it is attached and still open.
      myUiApplication.ShellLocks.ReentrancyGuard.ExecuteOrQueue("HandleSelectedIndexChanged", () =>
      {
        if (myLookup != null && !myLookup.IsClosed)
        {
          myLookup.NotifyCurrentItemChanged();
          AnnounceCurrentSelection();
        }
      });
    }

    private void AnnounceCurrentSelection()
    {
      if (!ScreenReader.IsListening)
        return;

      if (IsDisposed || !Visible)
        return;

      var first = true;
      // The grouping event is created once per window and tied to its lifetime. Bursts of
      // selection changes are coalesced into one announcement after half a second.
      if (myAnnounceGroupingEvent == null)
      {
        myAnnounceGroupingEvent = myUiApplication.Threading.CreateGroupingEvent(myLifetimeWinForms, "Lookup Screen Reader Announce", 0.5.Seconds(), () =>
        {
          if (myLookup == null || IsDisposed || !Visible)
            return;
          if (myLookup.GetSelection().Item == null)
            return;

          // first is captured by the closure when the event is created, so the navigation hint is
          // appended only to the window's first announcement.
          var toDisplay = first ? ". Use arrow down and up to navigate through results" : "";
          first = false;

          var description = myLookup?.GetSelection().Item?.DisplayName?.ToString();
          if (description.IsNullOrEmpty()) 
            return;

          MenuScreenReaderSupport.Announce($"{description}{toDisplay}", GetSelectionScreenBounds());
        });
      }

      myAnnounceGroupingEvent.FireIncoming();
    }

    public Rect GetSelectionScreenBounds()
    {
      var rect = ((ILookupWindow) this).CurrentItemBounds;
      var parent = Bounds.Location;
      // Width and height are divided by the DPI scale relative to 96. Example: at 144 DPI the
      // factor is 1.5, so a 30 px tall row reports 20.
      var dpiFactor = DpiResolutions.FromWindowsFormsControl(this).DpiX / 96.0;
      return new Rect(parent.X + rect.X, parent.Y + rect.Y, rect.Width / dpiFactor, rect.Height / dpiFactor);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      try
      {
        // WindowClose is raised before the base closing logic runs.
        WindowClose(this, EventArgs.Empty);
        base.OnClosing(e);
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      try
      {
        // Closing the form also closes a lookup that is still open.
        if (myLookup != null && !myLookup.IsClosed)
          myLookup.Close();
        base.OnClosed(e);
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    public void HideProgressAnimation() => myAnimationLifetimeDefinition?.Terminate();

    public void HandleActiveFiltersChanged(IEnumerable<ICompletionListFilter> activeFilters)
    {
      // The filters are copied into a list when a lookup is attached. The form is redrawn in every
      // case.
      if (myLookup != null) 
        myLookup.ActiveFilters = activeFilters.ToList();
      Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
      try
      {
        // Base disposal runs first. The cleanup below runs only for explicit disposal and only
        // once, guarded by myIsDisposed. It raises WindowClose and drops the popup window, its
        // context and the layouter.
        base.Dispose(disposing);
        if (!disposing) return;
        if (myIsDisposed) return;
        myIsDisposed = true;

        WindowClose(this, EventArgs.Empty);

        if (myPopupWindow != null)
        {
          myPopupWindow.Dispose();
          myPopupWindow = null;
        }

        if (myPopupWindowContext != null)
        {
          myPopupWindowContext.Dispose();
          myPopupWindowContext = null;
        }

        myLayouter = null;
      }
      catch (Exception ex)
      {
        JetBrains.Util.Logging.Logger.LogException(ex);
      }
    }

    public void DetachLookup()
    {
      // Ends the attachment, which triggers every cleanup registered in AttachLookup. It does
      // nothing when no lookup was ever attached.
      myDefLookupAttached?.Terminate();
    }

    private void StartProgress()
    {
      myListBox.ShowProgress = true;
    }

    private void StopProgress()
    {
      myListBox.ShowProgress = false;
    }

    /// <summary>
    /// Provider for the empty state: one italic placeholder row. GetItemIndex returns -1 and
    /// GetItem returns null, so the row never maps to a real lookup item.
    /// </summary>
    private class NoSuggestionsSource : IVirtualListBoxItemProvider<LookupListItem, ILookupItem>
    {
      [NotNull] private readonly LookupListItem[] myItems;

      public NoSuggestionsSource([NotNull] Lookup lookup, int itemsToDisplay)
      {
        var itemForeground = lookup.Options.RenderOptions.ItemForeground;
        var displayText = new RichText(Strings.NoSuggestions_Text, new TextStyle(JetFontStyles.Italic, itemForeground));
        myItems = new[] { new LookupListItem(displayText, new RichText()) };

        MaximumItemsToDisplay = itemsToDisplay;
      }

      public int MaximumItemsToDisplay { get; }
      public int ItemsCount => 1;

      public void GetItemsRangeAsync(int start, int end, Action<LookupListItem[]> onItemsAvailable)
      {
        // The requested range is ignored and the single row is always returned.
        onItemsAvailable(myItems);
      }

      public int GetItemIndex(ILookupItem item)
      {
        return -1;
      }

      public ILookupItem GetItem(int index)
      {
        return null;
      }
    }

    /// <summary>
    /// Wraps matched items for the virtual list and builds display rows on demand for the requested
    /// range.
    /// </summary>
    private class LookupListItemSource : IVirtualListBoxItemProvider<LookupListItem, ILookupItem>
    {
      private readonly bool myHighlightNewItems;
      [NotNull] private readonly IReadOnlyList<MatchedLookupItem> myItems;
      private readonly JetRgbaColor myMatchingColor;
      private readonly int myMultiplier;
      [NotNull] private readonly IShellLocks myShellLocks;
      /// <summary>
      /// Rows are cached per lookup item, so fetching the same item again reuses its row and only
      /// refreshes its match data.
      /// </summary>
      [NotNull] private readonly Dictionary<ILookupItem, LookupListItem> myLookupListItemsCache = new Dictionary<ILookupItem, LookupListItem>();
      [NotNull] private readonly ILookupResolveContext myLookupResolveContext;

      public LookupListItemSource([NotNull] IReadOnlyList<MatchedLookupItem> items, int itemsToDisplay, bool highlightNewItems, int multiplier, JetRgbaColor matchingColor, [NotNull] IShellLocks locks, [NotNull] ILookupResolveContext lookupResolveContext)
      {
        myItems = items;
        MaximumItemsToDisplay = itemsToDisplay;
        myHighlightNewItems = highlightNewItems;
        myMultiplier = multiplier;
        myMatchingColor = matchingColor;
        myShellLocks = locks;
        myLookupResolveContext = lookupResolveContext;
      }

      // gets called on lookup items assigned / scroll
      public void GetItemsRangeAsync(int start, int end, Action<LookupListItem[]> onItemsAvailable)
      {
        // Rows are built under a read lock, possibly queued. end is exclusive: start 5, end 12
        // builds 7 rows for indices 5 through 11.
        myShellLocks.ExecuteOrQueueReadLock("GetItemsRange", () =>
        {
          var length = end - start;
          var items = new LookupListItem[length];
          FillItems(start, length, items);
          onItemsAvailable(items);
        });
      }


      public int MaximumItemsToDisplay { get; }

      public int ItemsCount => myItems.Count;

      public int GetItemIndex(ILookupItem item)
      {
        // Linear search by reference equality on the lookup item; returns -1 when it is absent.
        for (var i = 0; i < myItems.Count; ++i)
        {
          if (myItems[i].LookupItem == item) 
            return i;
        }
        return -1;
      }

      public ILookupItem GetItem(int index)
      {
        // Indices outside 0 to Count-1 return null instead of throwing.
        if (index < 0 || index >= myItems.Count)
          return null;

        return myItems[index].LookupItem;
      }

      private void FillItems(int start, int length, [NotNull] LookupListItem[] items)
      {
        // Rows are created while the resolve context is enabled, so any resolving done during
        // creation happens inside that scope.
        using (myLookupResolveContext.EnableInScope())
        {
          for (var i = 0; i < length; i++)
          {
            var item = myItems[start + i];
            var resultItem = CreateLookupListItem(item, myHighlightNewItems, myMultiplier, myMatchingColor);

            var aspectLookupItemBase = resultItem.LookupItem as IAspectLookupItemBase;
            if (aspectLookupItemBase != null)
            {
              // Reads the Presentation getter while the resolve context is still enabled.
              GC.KeepAlive(aspectLookupItemBase.Presentation);
            }

            items[i] = resultItem;
          }
        }
      }

      [NotNull]
      private LookupListItem CreateLookupListItem(MatchedLookupItem item, bool highlightNewItems, int multiplier, JetRgbaColor matchingColor)
      {
        var lookupItem = item.LookupItem;
        var matchingResult = item.Match;
        LookupListItem lookupListItem;
        if (!myLookupListItemsCache.TryGetValue(lookupItem, out lookupListItem))
          lookupListItem = myLookupListItemsCache[lookupItem] = new LookupListItem(item, highlightNewItems, multiplier, matchingColor);
        // A cached row gets the current match result and multiplier, since these can differ
        // between calls for the same item.
        lookupListItem.MatchingResult = matchingResult;
        lookupListItem.SessionMultiplier = multiplier;

        return lookupListItem;
      }
    }
  }
}
