/*
 * Draws the tags of ItemsSource as text visuals placed by a cloud layout manager, with hover
 * highlight, a click command, tooltips and UI Automation events. Each tag is one DrawingVisual in
 * myTagVisuals at the same index as in ItemsSource. New visuals are only appended from the current
 * count upward, and visuals are removed only through the layout manager's ItemsRemoved event. On
 * load, the tooltip handler and the collection, layout and size subscriptions are tied to a
 * lifetime and undone when it ends. Size changes set the layout bounds and create any visuals not
 * yet placed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl.Automation;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.UI.SrcView.Tooltips.Avalon;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl
{  
    public class TagCloudControl : FrameworkElement
    {
        #region Dependency properties

        /// <summary>
        /// A change of this property resubscribes to collection changes and lays out again, but
        /// only while the control is loaded.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource", typeof(IReadOnlyList<ITag>), typeof(TagCloudControl), new PropertyMetadata(OnItemsSourceChanged));


        /// <summary>
        /// -1 means no tag is highlighted. Every change raises automation selection events.
        /// </summary>
        public static readonly DependencyProperty HighlightedTagIndexProperty =
            DependencyProperty.Register(
                "HighlightedTagIndex", typeof(int), typeof(TagCloudControl), new PropertyMetadata(-1, OnSelectedTagIndexChanged));


        /// <summary>
        /// Set on left or right mouse-button up to the index of the tag under the pointer, or -1
        /// when no tag is there.
        /// </summary>
        public static readonly DependencyProperty LastClickedTagIndexProperty =
            DependencyProperty.Register(
                "LastClickedTagIndex", typeof(int), typeof(TagCloudControl));


        public static readonly DependencyProperty BackgroundProperty = Panel.BackgroundProperty.AddOwner(typeof(TagCloudControl));


        /// <summary>
        /// A value equal to default(Color) turns hover recoloring off; see UpdateTagHighlighting.
        /// </summary>
        public static readonly DependencyProperty HighlightColorProperty =
            DependencyProperty.Register(
                "HighlightColor", typeof(Color), typeof(TagCloudControl));


        public static readonly DependencyProperty FontStyleProperty = TextBlock.FontStyleProperty.AddOwner(typeof(TagCloudControl));


        public static readonly DependencyProperty FontFamilyProperty = TextBlock.FontFamilyProperty.AddOwner(typeof(TagCloudControl)); 

        
        public static readonly DependencyProperty FontWeightProperty = TextBlock.FontWeightProperty.AddOwner(typeof(TagCloudControl));


        public static readonly DependencyProperty FontStretchProperty = TextBlock.FontStretchProperty.AddOwner(typeof(TagCloudControl));


        public static readonly DependencyProperty TagClickCommandProperty =
            DependencyProperty.Register(
                "TagClickCommand", typeof(ICommand), typeof(TagCloudControl));


        /// <summary>
        /// Added around the measured text when asking the layout manager for space, and the text is
        /// drawn offset by Left and Top. With the default, a 50x16 text takes 54x16.
        /// </summary>
        public static readonly DependencyProperty TagPaddingProperty =
            DependencyProperty.Register(
                "TagPadding", typeof(Thickness), typeof(TagCloudControl), new PropertyMetadata(new Thickness(0, 0, 4, 0)));


        /// <summary>
        /// When false, tooltip requests are marked handled so that none are shown.
        /// </summary>
        public static readonly DependencyProperty ShowTooltipsProperty =
            DependencyProperty.Register(
                "ShowTooltips", typeof(bool), typeof(TagCloudControl));

        #endregion
        
        public IReadOnlyList<ITag> ItemsSource { get { return (IReadOnlyList<ITag>)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }

        public int HighlightedTagIndex { get { return (int)GetValue(HighlightedTagIndexProperty); } set { SetValue(HighlightedTagIndexProperty, value); } }

        public int LastClickedTagIndex { get { return (int)GetValue(LastClickedTagIndexProperty); } set { SetValue(LastClickedTagIndexProperty, value); } }

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        
        public Color HighlightColor { get { return (Color)GetValue(HighlightColorProperty); } set { SetValue(HighlightColorProperty, value); } }

        public FontStyle FontStyle { get { return (FontStyle)GetValue(FontStyleProperty); } set { SetValue(FontStyleProperty, value); } }

        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }

        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }

        public FontStretch FontStretch { get { return (FontStretch)GetValue(FontStretchProperty); } set { SetValue(FontStretchProperty, value); } }

        public ICommand TagClickCommand { get { return (ICommand)GetValue(TagClickCommandProperty); } set { SetValue(TagClickCommandProperty, value); } }

        public Thickness TagPadding { get { return (Thickness)GetValue(TagPaddingProperty); } set { SetValue(TagPaddingProperty, value); } }

        public bool ShowTooltips { get { return (bool)GetValue(ShowTooltipsProperty); } set { SetValue(ShowTooltipsProperty, value); } }


        /// <summary>
        /// Visual children of this control, indexed in step with ItemsSource.
        /// </summary>
        private readonly VisualCollection myTagVisuals;
        private readonly ITagsLayoutManager myLayoutManager;

        private bool myHandCursorShown;
        /// <summary>
        /// The cursor saved when switching to the hand cursor, restored when the pointer leaves the
        /// tags.
        /// </summary>
        private Cursor myOriginalCursor;

        public TagCloudControl()
        {
            myTagVisuals = new VisualCollection(this);
            // Starts with empty bounds; real bounds come from the render size on load and on each
            // size change.
            myLayoutManager = new CloudTagsLayoutManager(Rect.Empty /* To be replaced in the handler for SizeChanged below */);

            this.WhenLoaded(lifetime =>
            {    
                this.PushHandler(lifetime, AvalonTooltipManagerComponent.GetJetTooltipEvent, new GetJetTooltipEventHandler(OnGetJetTooltip), false);

                // Covers the source present at load. OnItemsSourceChanged moves the subscription
                // when the source is swapped while loaded, so the unsubscribe at termination finds
                // the current source.
                lifetime.Bracket(
                    () =>
                    {
                        if (ItemsSource is INotifyCollectionChanged)
                        {
                            ((INotifyCollectionChanged)ItemsSource).CollectionChanged += OnItemsSourceCollectionChanged;
                        }
                    },
                    () =>
                    {
                        if (ItemsSource is INotifyCollectionChanged)
                        {
                            ((INotifyCollectionChanged)ItemsSource).CollectionChanged -= OnItemsSourceCollectionChanged;
                        }
                    });


                // Moves an existing visual by changing its TranslateTransform, set up in
                // TryCreateAbsentVisuals, so the text is not redrawn.
                myLayoutManager.ItemPositionChanged.Advise(lifetime, args =>
                {
                    var tagVisual = (DrawingVisual) myTagVisuals[args.ItemIndex];
                    var offsetTransform = (TranslateTransform) tagVisual.Transform;
                    offsetTransform.X = args.Position.X;
                    offsetTransform.Y = args.Position.Y;
                    UpdateAutomationPeerChildren();
                });


                // Drops the visuals from StartItemIndex to the end to keep the index match with
                // the layout. With 10 visuals and start 6, four are removed.
                myLayoutManager.ItemsRemoved.Advise(lifetime, args =>
                {
                    if (args.StartItemIndex == 0)
                    {
                        myTagVisuals.Clear();
                    }
                    else
                    {
                        myTagVisuals.RemoveRange(args.StartItemIndex, myTagVisuals.Count - args.StartItemIndex);
                    }
                    UpdateAutomationPeerChildren();
                });


                // A control already sized when loaded gets its bounds now instead of waiting for
                // the next SizeChanged.
                if (!RenderSize.IsEmpty)
                {
                    UpdateLayoutManagerBoundingRect(RenderSize);
                }

                lifetime.Bracket(
                    () => SizeChanged += OnSizeChanged,
                    () => SizeChanged -= OnSizeChanged);
                lifetime.OnTermination(myLayoutManager.RemoveAllItems);
            });
        }


        /// <summary>
        /// Creates visuals for tags from the current visual count to the end of ItemsSource. A null
        /// source, or one with no missing visuals, does nothing.
        /// </summary>
        private void TryCreateAbsentVisuals()
        {
            if (ItemsSource == null || myTagVisuals.Count == ItemsSource.Count)
            {
                return;
            }

            for (int i = myTagVisuals.Count; i < ItemsSource.Count; i++)
            {
                var formattedText = new FormattedText(
                    ItemsSource[i].Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                    ItemsSource[i].FontSize,
                    new SolidColorBrush(ItemsSource[i].Color));

                Point itemPosition;
                // When the layout manager can't place a tag, creation stops there. That tag and
                // all later ones stay without visuals until a later call, such as after a resize,
                // retries from this index.
                if (!myLayoutManager.GetItemPosition(new Size(formattedText.Width + TagPadding.Left + TagPadding.Right, formattedText.Height + TagPadding.Top + TagPadding.Bottom), i, out itemPosition))
                {
                    break;
                }

                // Render
                var tagVisual = new DrawingVisual
                {
                    Transform = new TranslateTransform(itemPosition.X, itemPosition.Y)
                };
                var drawingContext = tagVisual.RenderOpen();
                // Text is drawn at the padding offset inside the visual; placement on the control
                // comes only from the transform.
                drawingContext.DrawText(formattedText, new Point(TagPadding.Left, TagPadding.Top));
                drawingContext.Close();


                myTagVisuals.Add(tagVisual);
            }

            // Automation children are refreshed once per batch rather than once per tag.
            UpdateAutomationPeerChildren();
        }


        private static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as TagCloudControl;
            control?.OnItemsSourceChanged(args);
        }


        private void OnItemsSourceChanged(DependencyPropertyChangedEventArgs args)
        {
            // Before load there is nothing to update; the load handler subscribes to whatever
            // source is set by then.
            if (!IsLoaded)
            {
                return;
            }

            if (args.OldValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)args.OldValue).CollectionChanged -= OnItemsSourceCollectionChanged;
            }

            if (args.NewValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)args.NewValue).CollectionChanged += OnItemsSourceCollectionChanged;
            }

            RelayoutTags();
        }


        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            RelayoutTags();
        }


        /// <summary>
        /// Asks the layout manager to drop every item, then builds visuals from the current visual
        /// count onward.
        /// </summary>
        private void RelayoutTags()
        {
            myLayoutManager.RemoveAllItems();
            TryCreateAbsentVisuals();
        }


        private static void OnSelectedTagIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as TagCloudControl;
            control?.RaiseAutomationPeerSelectionEvents((int)args.OldValue, (int)args.NewValue);
        }

        
        /// <summary>
        /// Only the background is drawn here, over the full render size. The tags are separate
        /// visual children.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            // Re-render the backgroud
            dc.DrawRectangle(Background, null, new Rect(RenderSize));
        }


        #region VisualCollection goes to FrameworkElement

        protected override int VisualChildrenCount => myTagVisuals.Count;
        /// <summary>
        /// Exposes myTagVisuals as the element's visual children, rejecting indexes outside the
        /// collection.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= myTagVisuals.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return myTagVisuals[index];
        }

        #endregion


        private void UpdateLastClickedTag(MouseButtonEventArgs e)
        {
            var hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            // Hits on the background return the control itself, not a DrawingVisual, so only a hit
            // on a tag yields an index.
            var tagVisual = hitTestResult?.VisualHit as DrawingVisual;
            if (tagVisual == null)
            {
                LastClickedTagIndex = -1;
                return;
            }

            LastClickedTagIndex = myTagVisuals.IndexOf(tagVisual);
        }


        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            UpdateLastClickedTag(e);
        }


        /// <summary>
        /// Off a tag, this restores the old tag's color, clears the index and restores the cursor.
        /// Over a tag, it swaps in the hand cursor once and recolors only when the tag under the
        /// pointer changed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            var tagVisual = hitTestResult?.VisualHit as DrawingVisual;
            if (tagVisual == null)
            {
                UpdateTagHighlighting(false);
                HighlightedTagIndex = -1;
                if (myHandCursorShown)
                {
                    Cursor = myOriginalCursor;
                    myHandCursorShown = false;
                }
                return;
            }

            if (!myHandCursorShown)
            {
                myOriginalCursor = Cursor;
                Cursor = Cursors.Hand;
                myHandCursorShown = true;
            }

            var currentTagVisualIndex = myTagVisuals.IndexOf(tagVisual);
            if (currentTagVisualIndex == HighlightedTagIndex)
            {
                return;
            }

            // The old color is restored before the index changes, because UpdateTagHighlighting
            // finds the visual through HighlightedTagIndex.
            UpdateTagHighlighting(false);
            HighlightedTagIndex = currentTagVisualIndex;
            UpdateTagHighlighting(true);
        }


        private void UpdateTagHighlighting(bool showHighlighting)
        {
            // An index of -1, or one beyond the created visuals, has nothing to recolor.
            if (HighlightedTagIndex < 0 || HighlightedTagIndex >= myTagVisuals.Count)
            {
                return;
            }

            if (showHighlighting)
            {
                if (!HighlightColor.Equals(new Color()))
                {
                    UpdateTagFontColor((DrawingVisual) myTagVisuals[HighlightedTagIndex], HighlightColor);
                }
            }
            else
            {
                // Removing the highlight restores the tag's own color from ItemsSource.
                UpdateTagFontColor((DrawingVisual) myTagVisuals[HighlightedTagIndex], ItemsSource[HighlightedTagIndex].Color);
            }
        }


        // Currently only changes text color
        private void UpdateTagFontColor(DrawingVisual tagVisual, Color color)
        {
            if (tagVisual.Drawing == null)
            {
                return;
            }

            UpdateGlyphRunDrawingForegroundColor(tagVisual.Drawing, color);
        }


        /// <summary>
        /// Sets the Color of any GlyphRunDrawing foreground that is a SolidColorBrush, and descends
        /// into DrawingGroup children. Other drawings are left as they are.
        /// </summary>
        private static void UpdateGlyphRunDrawingForegroundColor(Drawing drawing, Color color)
        {
            var glyphRunDrawing = drawing as GlyphRunDrawing;
            if (glyphRunDrawing != null)
            {
                var foregroundBrush = glyphRunDrawing.ForegroundBrush as SolidColorBrush;
                if (foregroundBrush != null)
                {
                    foregroundBrush.Color = color;
                }
            }

            var drawingGroup = drawing as DrawingGroup;
            if (drawingGroup == null)
            {
                return;
            }

            foreach (var childDrawing in drawingGroup.Children)
            {
                UpdateGlyphRunDrawingForegroundColor(childDrawing, color);
            }
        }


        /// <summary>
        /// Records the clicked tag, then runs the command with a null parameter only when the
        /// highlighted index is a valid tag.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            UpdateLastClickedTag(e);
            if (ItemsSource == null || HighlightedTagIndex < 0 || HighlightedTagIndex >= ItemsSource.Count)
            {
                return;
            }

            if (TagClickCommand != null && TagClickCommand.CanExecute(null))
            {
                TagClickCommand.Execute(null);
            }
        }


        private void OnGetJetTooltip(object sender, GetJetTooltipEventArgs argsTooltipForAvalon)
        {
            // Marking the event handled with no tooltip set keeps any tooltip from showing.
            if (!ShowTooltips)
            {
                argsTooltipForAvalon.Handled = true;
                return;
            }

            var hitTestResult = VisualTreeHelper.HitTest(this, argsTooltipForAvalon.GetPointInVisual(this));
            if (hitTestResult == null)
            {
                return;
            }

            var tagVisual = hitTestResult.VisualHit as DrawingVisual;
            if (tagVisual == null)
            {
                return;
            }

            int tagIndex = myTagVisuals.IndexOf(tagVisual);
            var tooltip = ItemsSource[tagIndex].ToolTip;
            if (tooltip == null)
            {
                return;
            }

            // GeometryBoundsToLocal
            var visualBounds = tagVisual.TransformToAncestor(this).TransformBounds(tagVisual.ContentBounds);

            var tooltipInfo = new TooltipInfo(tooltip, visualBounds);
            argsTooltipForAvalon.SetTooltip(this, tooltipInfo);
        }


        #region Automation peer

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TagCloudControlAutomationPeer(this);
        }


        private void UpdateAutomationPeerChildren()
        {
            // Without a StructureChanged listener, the peer's children are not refreshed.
            if (!AutomationPeer.ListenerExists(AutomationEvents.StructureChanged))
            {
                return;
            }

            var peer = UIElementAutomationPeer.FromElement(this) as TagCloudControlAutomationPeer;
            peer?.UpdateChildren();
        }


        /// <summary>
        /// Raises the peer's selection-invalidated event, then removed and selected events on the
        /// old and new tags' child peers. Each index is checked against the number of child peers
        /// and each event against its listener.
        /// </summary>
        private void RaiseAutomationPeerSelectionEvents(int oldHighlightedTagIndex, int newHighlightedTagIndex)
        {
            var peer = UIElementAutomationPeer.FromElement(this) as TagCloudControlAutomationPeer;
            if (peer == null)
            {
                return;
            }

            if (AutomationPeer.ListenerExists(AutomationEvents.SelectionPatternOnInvalidated))
            {
                peer.RaiseAutomationEvent(AutomationEvents.SelectionPatternOnInvalidated);
            }

            var childPeers = peer.GetChildren();
            if (oldHighlightedTagIndex >= 0 && oldHighlightedTagIndex < childPeers.Count && AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection))
            {
                childPeers[oldHighlightedTagIndex].RaiseAutomationEvent(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection);
            }

            if (newHighlightedTagIndex >= 0 && newHighlightedTagIndex < childPeers.Count && AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementSelected))
            {
                childPeers[newHighlightedTagIndex].RaiseAutomationEvent(AutomationEvents.SelectionItemPatternOnElementSelected);
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// An empty size gives empty bounds. Creating visuals afterwards places tags that earlier
        /// didn't fit.
        /// </summary>
        private void UpdateLayoutManagerBoundingRect(Size newSize)
        {
            myLayoutManager.BoundingRect = newSize.IsEmpty ? Rect.Empty : new Rect(newSize);
            TryCreateAbsentVisuals();
        }


        private void OnSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // Only real width or height changes reset the bounds.
            if (args.HeightChanged || args.WidthChanged)
            {
                UpdateLayoutManagerBoundingRect(args.NewSize);
            }
        }

        #endregion
    }
}
