/*
 * A narrow editor margin that draws one marker visual per presenter item, each moved down to its
 * item's top offset. Mouse interaction is forwarded back to the presenter. All visuals are rebuilt
 * whenever the presenter's item collection changes, each rebuild under a fresh marker lifetime
 * that ends the previous one's live drawing. Hovering sets the presenter's active item index and
 * shows a hand cursor, a tooltip request shows the hovered item's tooltip content, and a
 * left-button release opens the item's popup at the mouse. After the control's lifetime ends, the
 * presenter reference is cleared and every handler returns early.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.StdApplicationUI;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters.Interface;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.UI.SrcView.Tooltips.Avalon;
using JetBrains.DataFlow;
using JetBrains.UI.StdApplicationUI;
using Microsoft.VisualStudio.Text.Editor;
using System.Windows;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl;
using JetBrains.TextControl;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Views
{
  internal class VsDocumentCoverageMarginControl : FrameworkElement
  {
    /// <summary>
    /// Width used while the presenter has at least one item; with no items the margin collapses to
    /// zero.
    /// </summary>
    private const double MarginWidth = 11;
    /// <summary>
    /// Not readonly: set to null when the lifetime ends, and every handler checks for that.
    /// </summary>
    private IVsDocumentCoverageMarginPresenter myPresenter;
    private readonly ITextView myTextView;
    private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;
    private readonly IMainWindow myMainWindow;
    /// <summary>
    /// Each rebuild starts a new lifetime and terminates the previous one, so live drawings on
    /// discarded visuals stop.
    /// </summary>
    private readonly SequentialLifetimes myMarkerLifetimes;
    /// <summary>
    /// Visuals are added in item order, so a visual's index here is its item's index in the
    /// presenter's Items. Hit tests rely on this to map a visual back to its item.
    /// </summary>
    private readonly VisualCollection myMarkerVisuals;
    /// <summary>
    /// Tracks whether the hand cursor is showing, so the original cursor is saved only once and
    /// restored on leave.
    /// </summary>
    private bool myHandCursorShown;
    private Cursor myOriginalCursor;

    public VsDocumentCoverageMarginControl(
      Lifetime lifetime,
      IVsDocumentCoverageMarginPresenter presenter,
      ITextView textView,
      IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      IMainWindow mainWindow)
    {
      myPresenter = presenter;
      myTextView = textView;
      myMainWindowPopupWindowContext = mainWindowPopupWindowContext;
      myMainWindow = mainWindow;

      myMarkerLifetimes = new SequentialLifetimes(EternalLifetime.Instance);
      myMarkerVisuals = new VisualCollection(this);

      lifetime.AddAction(()=>myPresenter = null);

      this.PushHandler(lifetime, AvalonTooltipManagerComponent.GetJetTooltipEvent, new GetJetTooltipEventHandler(OnGetJetTooltip));

      // Only an observable item source gives live updates; otherwise the visuals are built once,
      // here in the constructor.
      if (presenter.Items is INotifyCollectionChanged observableItemsSource)
      {
        lifetime.AddBracket(
          ()=>observableItemsSource.CollectionChanged += OnItemsSourceCollectionChanged,
          ()=>observableItemsSource.CollectionChanged -= OnItemsSourceCollectionChanged);
      }

      // The last marker drawings end along with the control's lifetime.
      lifetime.AddAction(myMarkerLifetimes.TerminateCurrent);
      // Initial build, run as if the collection had been reset.
      OnItemsSourceCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Marker visuals are exposed as visual children so WPF renders and hit-tests them.
    /// </summary>
    protected override int VisualChildrenCount
    {
      get { return myMarkerVisuals.Count; }
    }

    protected override Visual GetVisualChild(int index)
    {
      if (index<0 || index>=myMarkerVisuals.Count)
        throw new ArgumentOutOfRangeException();
      return myMarkerVisuals[index];
    }

    private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
      if (myPresenter==null)
        return;

      // Width is set before the rebuild because each marker's rectangle uses it.
      Width = myPresenter.Items.Count==0 ? 0 : MarginWidth;

      RecreateVisuals();
    }

    private void RecreateVisuals()
    {
      myMarkerLifetimes.Next(
        lifetime =>
        {
          myMarkerVisuals.Clear();

          foreach (var markerItem in myPresenter.Items)
          {
            var markerVisual = new VsDocumentCoverageMarkerVisual();
            // Each marker is drawn at the origin, sized to the margin width and the item height,
            // and the transform below moves it to the item's Top.
            markerItem.MarkerPresentation.DrawMarkerLive(lifetime, markerVisual, new Rect(new Size(Width, markerItem.Height)));

            markerVisual.Transform = new TranslateTransform(0, markerItem.Top);

            myMarkerVisuals.Add(markerVisual);
          }
        });
    }

    private void OnGetJetTooltip(object sender, GetJetTooltipEventArgs args)
    {
      if (myPresenter == null)
        return;

      var hitTestResult = VisualTreeHelper.HitTest(this, args.GetPointInVisual(this));
      var hitVisual = hitTestResult.VisualHit as VsDocumentCoverageMarkerVisual;
      if (hitVisual == null)
        return;

      // Maps the hit visual back to its presenter item through the shared ordering.
      var index = myMarkerVisuals.IndexOf(hitVisual);
      var richTextBlock = myPresenter.Items[index].MarkerPresentation.TooltipContent;

      if (richTextBlock == null)
        return;

      // The popup docks at the current mouse position and lives only as long as the tooltip
      // request.
      var popupWindowContext = myMainWindowPopupWindowContext.Create(args.Lifetime)
        .OverrideLayouter(args.Lifetime, lt => new DockingLayouter(lt, StaticAnchoringRect.FromCurrentMousePosition(lt)));

      // Marker bounds in this control's coordinates, given to the tooltip as its area.
      var boundingRect = hitVisual.TransformToAncestor(this).TransformBounds(hitVisual.ContentBounds);

      var tooltipInfo = new TooltipInfo(richTextBlock, boundingRect) { PopupWindowContext = popupWindowContext };

      args.SetTooltip(this, tooltipInfo);
      args.Handled = true;
    }

    protected override void OnMouseMove(MouseEventArgs args)
    {
      base.OnMouseMove(args);

      GetVisualAtPositionAndUpdateActiveMarkerIndex(args.GetPosition(this));
    }

    protected override void OnMouseEnter(MouseEventArgs args)
    {
      base.OnMouseEnter(args);

      GetVisualAtPositionAndUpdateActiveMarkerIndex(args.GetPosition(this));
    }

    protected override void OnMouseLeave(MouseEventArgs args)
    {
      base.OnMouseLeave(args);

      UpdateActiveMarkerIndex(null);
    }

    private void GetVisualAtPositionAndUpdateActiveMarkerIndex(Point position)
    {
      var hitTestResult = VisualTreeHelper.HitTest(this, position);
      UpdateActiveMarkerIndex(hitTestResult.VisualHit as VsDocumentCoverageMarkerVisual);
    }

    /// <summary>
    /// A null visual sets the active index to -1 and restores the saved cursor. Otherwise the index
    /// comes from the visual's position in the collection.
    /// </summary>
    private void UpdateActiveMarkerIndex([CanBeNull] Visual activeVisual)
    {
      if (myPresenter == null)
        return;

      if (activeVisual == null)
      {
        myPresenter.ActiveItemIndex = -1;

        if (myHandCursorShown)
        {
          Cursor = myOriginalCursor;
          myHandCursorShown = false;
        }
      }
      else
      {
        if (!myHandCursorShown)
        {
          myOriginalCursor = Cursor;
          Cursor = Cursors.Hand;
          myHandCursorShown = true;
        }

        myPresenter.ActiveItemIndex = myMarkerVisuals.IndexOf(activeVisual);
      }
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs args)
    {
      base.OnMouseLeftButtonUp(args);

      if (myPresenter == null)
        return;

      var hitTestResult = VisualTreeHelper.HitTest(this, args.GetPosition(this));
      var hitVisual = hitTestResult.VisualHit as VsDocumentCoverageMarkerVisual;
      if (hitVisual == null)
        return;

      var index = myMarkerVisuals.IndexOf(hitVisual);

      // With no text control attached to this view, no popup is shown.
      var textControl = myTextView.JetTextControl().Value;

      if (textControl==null)
        return;

      // The popup context is created on demand from the text control's factory and docked at the
      // mouse position.
      var popupWindowContextSource = new PopupWindowContextSource(
        lifetime => textControl.PopupWindowContextFactory.CreatePopupWindowContext(lifetime).OverrideLayouter(
          lifetime, lt => new DockingLayouter(lt, StaticAnchoringRect.FromCurrentMousePosition(lt))));

      myPresenter.Items[index].MarkerPresentation.ShowPopupWindow(popupWindowContextSource, myMainWindow.TryGetPrimaryWindow());
    }
  }
}
