/*
 * Builds the coverage margin items for the visible part of a text view. Adjacent visible lines
 * that cover the same set of statements share one item. Layout and tag changes trigger a rebuild,
 * either at once or through a 100 ms grouping event. Each rebuild runs only when threading is not
 * guarded, and is put off while the view is in layout. A rebuild replaces the whole item list in
 * one notification, and setting ActiveItemIndex publishes that item's tags through a property that
 * only this class can write, using its token.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Utils;
using JetBrains.Common.Util.ViewModel;
using JetBrains.DataFlow;
using static JetBrains.DataFlow.StandardPreconditions;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.Documents;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Collections;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.Text.Tagging;
using System;
using System.Collections.Generic;
using System.Linq;

using IReadOnlyList = System.Collections.Generic.IReadOnlyList<JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters.Interface.IVsDocumentCoverageMarginItemPresenter>;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters
{
  public class VsDocumentCoverageMarginPresenter : AAutomation, IVsDocumentCoverageMarginPresenter
  {
    private readonly Lifetime                                     myLifetime;
    private readonly ITextView                                    myTextView;
    private readonly ITagAggregator<VsStatementCoverageTag>       myTagAggregator;
    private readonly IOutliningManager                            myOutliningManager;
    private readonly IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> myPresentationFactories;
    private readonly IThreading                                   myThreading;
    private readonly string                                       myDocumentFilePath;
    /// <summary>
    /// Each rebuild takes the next lifetime from this sequence, which ends the lifetime of the
    /// previous rebuild.
    /// </summary>
    private readonly SequentialLifetimes                          myItemsLifetimes;
    private readonly ListChangingNotifier<VsDocumentCoverageMarginItemPresenter> myItems;
    private readonly GroupingEvent                                myLayoutChangedGroupingEvent;
    /// <summary>
    /// EnsureReadonly makes ActiveTags writable only by a caller holding this token, so outside
    /// code can read it but not set it.
    /// </summary>
    private readonly ReadonlyToken                                myReadonlyToken;
    /// <summary>
    /// Caches the factory that produced the last presentation. It is tried first on the next line,
    /// before scanning all factories again.
    /// </summary>
    private          IVsDocumentCoverageMarkerPresentationFactory myLastPresentationFactory;

    public VsDocumentCoverageMarginPresenter([NotNull] Lifetime                lifetime,
                                             [NotNull] ITextView               textView,
                                             [NotNull] ITagAggregator<VsStatementCoverageTag> tagAggregator,
                                             [CanBeNull] IOutliningManager     outliningManager,
                                             [NotNull] IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> presentationFactories,
                                             [NotNull] IThreading              threading)
    {
      myLifetime = lifetime;
      myTextView = textView;
      myTagAggregator = tagAggregator;
      myOutliningManager = outliningManager;
      myPresentationFactories = presentationFactories;
      myThreading = threading;

      // This path is passed unchanged to every TryCreatePresentation call, together with the
      // 1-based line number.
      myDocumentFilePath = myTextView.TextBuffer.TryGetPathFromTextDocument();
      myItemsLifetimes = new SequentialLifetimes(lifetime);
      myItems = new ListChangingNotifier<VsDocumentCoverageMarginItemPresenter>(
        new List<VsDocumentCoverageMarginItemPresenter>());
      ActiveTags = new Property<IEnumerable<IMappingTagSpan<VsStatementCoverageTag>>>(lifetime,
        "VsDocumentCoverageMarginPresenter.ActiveTags").EnsureReadonly(myReadonlyToken = new ReadonlyToken(
        "VsDocumentCoverageMarginPresenter.ReadonlyToken"));
      // Coalesces bursts of layout changes: after 100 ms without a new FireIncoming, it calls
      // UpdateItemsUnguarded once.
      myLayoutChangedGroupingEvent = threading.GroupingEvents[Rgc.Invariant].CreateEvent(
        lifetime, "VsDocumentCoverageMarginPresenter.LayoutChanged",
        TimeSpan.FromMilliseconds(100), UpdateItemsUnguarded);

      // The handlers are attached now and detached when the lifetime ends, so no events arrive
      // after disposal.
      lifetime.AddBracket(() => textView.LayoutChanged += OnLayoutChanged,
        () => textView.LayoutChanged -= OnLayoutChanged);
      lifetime.AddBracket(() => tagAggregator.TagsChanged += OnTagsChanged,
        () => tagAggregator.TagsChanged -= OnTagsChanged);

      // Builds the items once so that Items is already filled before the first layout or tag
      // event.
      UpdateItemsUnguarded();
    }

    public IReadOnlyList Items => myItems;

    public int ActiveItemIndex
    {
      set
      {
        // An index outside the list, for example -1 or Count, clears ActiveTags to null instead of
        // throwing.
        if (value < 0 || value >= myItems.Count)
          ActiveTags.SetValue(null, myReadonlyToken);
        else
          ActiveTags.SetValue(myItems[value].Tags, myReadonlyToken);
      }
    }

    public IProperty<IEnumerable<IMappingTagSpan<VsStatementCoverageTag>>> ActiveTags { get; private set; }

    private void OnLayoutChanged([NotNull] object sender, [NotNull] TextViewLayoutChangedEventArgs args)
    {
      // A layout pass that keeps the viewport top and height and touches no lines, such as a
      // horizontal scroll, changes no item geometry, so it is ignored.
      if (args.NewViewState.ViewportTop.Equals(args.OldViewState.ViewportTop) &&
          args.NewViewState.ViewportHeight.Equals(args.OldViewState.ViewportHeight) &&
          args.NewOrReformattedLines.IsEmpty())
        return;

      // A vertical scroll moves every item, so the rebuild is requested at once rather than after
      // the 100 ms grouping delay.
      if (args.VerticalTranslation)
        UpdateItemsUnguarded();
      else
        myLayoutChangedGroupingEvent.FireIncoming();
    }

    private void OnTagsChanged([NotNull] object sender, [NotNull] TagsChangedEventArgs args)
    {
      UpdateItemsUnguarded();
    }

    private void UpdateItemsUnguarded()
    {
      myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime,
        "VsDocumentCoverageMarginPresenter.UpdateItems", () =>
        {
          if (myTextView.IsClosed)
            return;

          // Line geometry is not read while a layout is in progress; the grouping event retries
          // after its delay instead.
          if (myTextView.InLayout)
          {
            myLayoutChangedGroupingEvent.FireIncoming();
            return;
          }

          // Drops any pending grouped update, because this call rebuilds now and would make it
          // redundant.
          myLayoutChangedGroupingEvent.CancelIncoming();
          UpdateItems();
        });
    }

    private void UpdateItems()
    {
      // The lifetime argument is not used; taking the next lifetime ends the previous rebuild's
      // lifetime.
      myItemsLifetimes.Next(lifetime =>
      {
        List<VsDocumentCoverageMarginItemPresenter> newItems = new List<VsDocumentCoverageMarginItemPresenter>();

        // The item that the next line may extend, with its statement set. Every line that breaks
        // the run resets both to null.
        VsDocumentCoverageMarginItemPresenter prevItem = null;
        JetHashSet<StatementId> prevItemStatements = null;

        var textViewLines = myTextView.TextViewLines;
        if (textViewLines == null || !textViewLines.IsValid)
        {
          myItems.ChangeCollection(list => list.Clear());
          return;
        }

        foreach (var viewLine in textViewLines)
        {
          // The 0.01 tolerance excludes lines that only touch the viewport edge; for example, a
          // bottom at ViewportTop + 0.005 counts as hidden.
          if (!viewLine.IsValid ||
              viewLine.VisibilityState == VisibilityState.Unattached ||
              viewLine.Bottom < myTextView.ViewportTop + 0.01 ||
              viewLine.Top > myTextView.ViewportBottom - 0.01)
          {
            // Skip not visible lines.
            prevItem = null;
            prevItemStatements = null;
            continue;
          }

          // Clips the line to viewport coordinates: with top 90, bottom 115 and ViewportTop 100,
          // the item spans 0 to 15.
          var top = Math.Max(viewLine.Top - myTextView.ViewportTop, 0);
          var bottom = Math.Min(viewLine.Bottom - myTextView.ViewportTop, myTextView.ViewportHeight);

          var lineExtent = viewLine.ExtentIncludingLineBreak;
          var tagSpans = myTagAggregator.GetTags(lineExtent).ToList();
          var statements = tagSpans.Select(tagSpan => tagSpan.Tag.StatementCoverageInfo.StatementInfo.StatementId)
            .ToJetHashSet();
          // Expand prev coverage item if statements are the same on a new line.
          if (prevItem != null && prevItemStatements.IsEquivalentTo(statements))
          {
            // Stretches the item to end at this line's bottom: with Top 0, Height 15 and bottom
            // 30, the delta is 15 and the height becomes 30.
            prevItem.IncreaseHeight(bottom - (prevItem.Top + prevItem.Height));
            continue;
          }

          // A line with no coverage tags ends the current run and yields no item.
          if (!tagSpans.Any())
          {
            prevItem = null;
            prevItemStatements = null;
            continue;
          }

          // Filter out statements that are going to be displayed as regular highlighting.
          var collapsedRegions = myOutliningManager == null
            ? EmptyList<ICollapsed>.Instance
            : myOutliningManager.GetCollapsedRegions(lineExtent);
          IEnumerable<IMappingTagSpan<VsStatementCoverageTag>> presentationTagSpans;
          IEnumerable<IMappingTagSpan<VsStatementCoverageTag>> itemTagSpans;
          // When a collapsed region lies within this line, all tags still go to the presentation,
          // but the item carries no tags, so activating it publishes an empty set.
          if (collapsedRegions.Any(collapsed => lineExtent.Contains(collapsed.Extent.GetSpan(lineExtent.Snapshot))))
          {
            presentationTagSpans = tagSpans;
            itemTagSpans = EmptyList<IMappingTagSpan<VsStatementCoverageTag>>.InstanceList;
          }
          else
          {
            // Otherwise only the tags with the highest ZIndex are kept; for ZIndex values 2, 2 and
            // 1, the two tags at 2 remain. First() cannot fail because tagSpans was checked to be
            // non-empty.
            var list = tagSpans
              .OrderByDescending(tagSpan => tagSpan.Tag.StatementCoverageInfo.StatementInfo.ZIndex).ToList();
            var maxZIndex = list.First().Tag.StatementCoverageInfo.StatementInfo.ZIndex;
            presentationTagSpans =
              list.TakeWhile(tagSpan => tagSpan.Tag.StatementCoverageInfo.StatementInfo.ZIndex == maxZIndex)
                .ToList();
            itemTagSpans = presentationTagSpans;
          }

          // Snapshot line numbers are 0-based; the factories receive a 1-based number.
          var lineNumber = myTextView.TextSnapshot.GetLineNumberFromPosition(viewLine.Start.Position) + 1;
          var presentation =
            TryCreateMarkerPresentation(lineNumber, presentationTagSpans.Select(tagSpan => tagSpan.Tag.StatementCoverageInfo).ToList());
          // When no factory accepts the line, no item is made and the run is broken.
          if (presentation == null)
          {
            prevItem = null;
            prevItemStatements = null;
            continue;
          }

          prevItem = new VsDocumentCoverageMarginItemPresenter(top, bottom - top, presentation, itemTagSpans);
          prevItemStatements = statements;
          newItems.Add(prevItem);
        }

        // Clears and refills the list inside one change call, so listeners see a single
        // replacement of the list.
        myItems.ChangeCollection(list =>
        {
          list.Clear();
          list.AddRange(newItems);
        });
      });
    }

    /// <summary>
    /// Tries the cached factory first. If it declines, it scans the factories in order and caches
    /// the first one that succeeds. When none succeeds, the cache becomes null and the next call
    /// scans everything again.
    /// </summary>
    private IVsDocumentCoverageMarkerPresentation TryCreateMarkerPresentation(int lineNumber, IReadOnlyList<StatementCoverageInfo> statementsCoverageInfo)
    {
      IVsDocumentCoverageMarkerPresentation presentation = null;
      if (myLastPresentationFactory == null ||
          !myLastPresentationFactory.TryCreatePresentation(myDocumentFilePath, lineNumber, statementsCoverageInfo, out presentation))
      {
        myLastPresentationFactory = myPresentationFactories.FirstOrDefault(
          f => f.TryCreatePresentation(myDocumentFilePath, lineNumber, statementsCoverageInfo, out presentation));
      }
      return presentation;
    }

    /// <summary>
    /// One margin entry. Top and Height are in viewport coordinates, and Tags is what
    /// ActiveItemIndex publishes.
    /// </summary>
    private class VsDocumentCoverageMarginItemPresenter : AAutomation, IVsDocumentCoverageMarginItemPresenter
    {
      public double Top { get; private set; }
      public double Height { get; private set;}
      public IVsDocumentCoverageMarkerPresentation MarkerPresentation { get; private set; }
      public IEnumerable<IMappingTagSpan<VsStatementCoverageTag>> Tags { get; private set; }

      public VsDocumentCoverageMarginItemPresenter(double top, double height, IVsDocumentCoverageMarkerPresentation markerPresentation, IEnumerable<IMappingTagSpan<VsStatementCoverageTag>> tags)
      {
        Top = top;
        Height = height;
        MarkerPresentation = markerPresentation;
        Tags = tags;
      }

      /// <summary>
      /// Called only while merging following lines into this item, so the height only grows.
      /// </summary>
      internal void IncreaseHeight(double delta)
      {
        Height += delta;
      }
    }
  }
}
