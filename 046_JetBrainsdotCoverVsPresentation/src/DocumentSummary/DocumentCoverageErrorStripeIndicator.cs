/*
 * Drives a coverage indicator on one text control's error stripe. The constructor sets up the
 * properties and signals the stripe reads. If the document belongs to a solution that has coverage
 * markup, it watches the "show indicator" setting. While that setting is on, changes from the
 * presentation factories or the markup are grouped over 300 ms into UpdatePresentation.
 * UpdatePresentation scans statements under a read lock, stores the coverage percent and sorted
 * uncovered offsets, and asks the factories for a presentation. Assigning that presentation pushes
 * icon, opacity and popup group into the public properties, which the tooltip handler and
 * GetDataRules then read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Shortcuts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Controls;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentSummary.Model.Interface;
using JetBrains.dotCover.Shared.Utils;
using JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.TextControl.ErrorStripe;
using JetBrains.UI;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  internal class DocumentCoverageErrorStripeIndicator : IErrorStripeAdditionalIndicator
  {
    private readonly Lifetime myLifetime;
    private readonly ITextControl myTextControl;

    private readonly IEnumerable<IDocumentCoverageErrorStripeIndicatorPresentationFactory>
      myPresentationFactories;

    private readonly IActionManager myActionManager;
    private readonly IShellLocks myShellLocks;

    private readonly IDocumentCoverageMarkup myDocumentCoverageMarkup;

    /// <summary>
    /// Factory that produced the last presentation; it is tried first on the next update before
    /// searching the whole sequence again.
    /// </summary>
    private IDocumentCoverageErrorStripeIndicatorPresentationFactory myLastPresentationFactory;

    /// <summary>
    /// Current presentation chosen by a factory; null means the indicator is hidden, and every
    /// assignment is mirrored into the public properties by the handler set up in the constructor.
    /// </summary>
    private readonly IProperty<IDocumentCoverageErrorStripeIndicatorPresentation> myIndicatorPresentation;

    /// <summary>
    /// Both fields are written only by UpdatePresentation and read by the tooltip and the data
    /// rule; the offsets stay null until the first update runs.
    /// </summary>
    private int myCoveragePercent;
    private IReadOnlyList<int> myUncoveredStatementOffsets;

    /// <summary>
    /// True when any statement seen in the last update has a DocumentChanged range status; it dims
    /// the icon and rewords the tooltip.
    /// </summary>
    private bool myDocumentHasBeenChanged;

    public IProperty<bool> ShouldBeVisible { get; private set; }

    public IProperty<IconId> IndicatorIconId { get; private set; }

    public IProperty<double> IndicatorIconOpacity { get; private set; }

    public IProperty<string> IndicatorPopupActionGroupId { get; private set; }

    public ISignal<KeyboardModifiers?> IndicatorClicked { get; private set; }

    public ISignal<InOutEventArgs<object, ErrorStripeTooltip>> IndicatorTooltipInquiry { get; private set; }

    public DocumentCoverageErrorStripeIndicator(Lifetime lifetime,
      ITextControl textControl,
      IEnumerable<IDocumentCoverageErrorStripeIndicatorPresentationFactory> presentationFactories,
      IActionManager actionManager,
      ISettingsStore settingsStore,
      IShellLocks shellLocks)
    {
      myLifetime = lifetime;
      myTextControl = textControl;
      myPresentationFactories = presentationFactories;
      myActionManager = actionManager;
      myShellLocks = shellLocks;

      ShouldBeVisible = new Property<bool>(lifetime, "DocumentCoverageErrorStripeIndicator.ShouldBeVisible", false);
      IndicatorIconId = new Property<IconId>(lifetime, "DocumentCoverageErrorStripeIndicator.IndicatorIconId");
      IndicatorIconOpacity = new Property<double>(lifetime,
        "DocumentCoverageErrorStripeIndicator.IndicatorIconOpacity", 1);
      IndicatorPopupActionGroupId = new Property<string>(lifetime,
        "DocumentCoverageErrorStripeIndicator.IndicatorPopupActionGroupId");
      IndicatorClicked = new Signal<KeyboardModifiers?>(lifetime, "DocumentCoverageErrorStripeIndicator.IndicatorClicked");
      IndicatorTooltipInquiry =
        new Signal<InOutEventArgs<object, ErrorStripeTooltip>>(lifetime,
          "DocumentCoverageErrorStripeIndicator.IndicatorTooltipInquiry");
      myIndicatorPresentation =
        new Property<IDocumentCoverageErrorStripeIndicatorPresentation>(lifetime,
          "DocumentCoverageErrorStripeIndicator.IndicatorPresentation");

      // UpdatePresentation sets myDocumentHasBeenChanged before it assigns the presentation, so
      // the opacity below always sees the flag from the same scan.
      myIndicatorPresentation.Change.Advise_NoAcknowledgement(lifetime, args =>
      {
        if (args.New == null)
        {
          ShouldBeVisible.Value = false;
          return;
        }
        IndicatorIconId.Value = args.New.IconId;
        // A changed document or a faded presentation gives 0.5, otherwise 1; for example,
        // unit-test coverage with outdated tests on an unchanged file still shows at 0.5.
        IndicatorIconOpacity.Value = myDocumentHasBeenChanged || args.New.Faded ? 0.5 : 1;
        IndicatorPopupActionGroupId.Value = args.New.PopupActionGroupId;
        ShouldBeVisible.Value = true;
      });

      IndicatorTooltipInquiry.Advise(lifetime, OnIndicatorTooltipInquiry);

      IndicatorClicked.Advise(lifetime, _ => OnIndicatorClicked());

      // Without a solution or coverage markup the constructor stops here, so ShouldBeVisible stays
      // false and UpdatePresentation, which needs myDocumentCoverageMarkup, is never scheduled.
      var solution = myTextControl.Document.TryGetSolution();
      if (solution == null)
        return;

      var markupProvider = solution.GetComponent<IDocumentCoverageMarkupProvider>();

      myDocumentCoverageMarkup = markupProvider.TryGetOrCreateCoverageMarkup(myTextControl.Document, myLifetime);
      if (myDocumentCoverageMarkup == null)
        return;

      IContextBoundSettingsStoreLive settingsStoreLive =
        settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);

      IProperty<bool> showIndicatorProperty = settingsStoreLive
        .GetValueProperty(lifetime,
          (DocumentSummarySettings s) => s.ShowDocumentCoverageIndicator);

      // The body runs each time the setting becomes true, with a lifetime that ends when it turns
      // false or the indicator is disposed.
      showIndicatorProperty.WhenTrue(lifetime, indicatorLifetime =>
      {
        // When that lifetime ends, the presentation is cleared, which hides the indicator.
        indicatorLifetime.AddAction(() => myIndicatorPresentation.Value = null);

        // Bursts of change notifications within 300 ms collapse into a single UpdatePresentation
        // call.
        var updatePresentationEvent = shellLocks.CreateGroupingEvent(indicatorLifetime, "DocumentCoverageErrorStripeIndicator.UpdatePresentation",
            TimeSpan.FromMilliseconds(300), UpdatePresentation);

        foreach (var factory in myPresentationFactories)
        {
          factory.PresentationChanged.FlowInto(indicatorLifetime, updatePresentationEvent.IncomingDontProlongate);
        }

        myDocumentCoverageMarkup.CoverageChanged.FlowInto(indicatorLifetime,
          updatePresentationEvent.IncomingDontProlongate);

        // Runs one update right away so the indicator appears without waiting for a coverage or
        // factory change.
        myShellLocks.ExecuteOrQueue(indicatorLifetime, "DocumentCoverageErrorStripeIndicator.UpdatePresentation",
          UpdatePresentation);
      });
    }

    /// <summary>
    /// Recomputes all indicator state from the markup's statements over the whole document, holding
    /// the read lock for the entire scan.
    /// </summary>
    private void UpdatePresentation()
    {
      using (myShellLocks.UsingReadLock())
      {
        var coveredStatements = 0;
        var totalStatements = 0;

        // Despite its name, this collects the details of every statement, covered or not, because
        // the factories judge the whole list.
        var notCoveredStatementDetailsList = new List<IStatementCoverageDetails>();

        var uncoveredStatementOffsets = new List<int>();

        // Reset before the scan so a flag from a previous run does not carry over.
        myDocumentHasBeenChanged = false;

        foreach (var coverageInfo in myDocumentCoverageMarkup.GetCoverageOver(myTextControl.Document.DocumentRange))
        {
          var range = coverageInfo.First;
          var statementInfo = coverageInfo.Second;

          totalStatements++;

          notCoveredStatementDetailsList.Add(statementInfo.CoverageDetails);

          if (!myDocumentHasBeenChanged &&
            statementInfo.StatementInfo.RangeStatus == StatementRangeStatus.DocumentChanged)
            myDocumentHasBeenChanged = true;

          if (statementInfo.CoverageDetails.IsCovered)
          {
            coveredStatements++;
            continue;
          }

          // Uncovered statements whose range changed still count toward the total but are left out
          // of the navigation offsets.
          if (statementInfo.StatementInfo.RangeStatus == StatementRangeStatus.DocumentChanged)
            continue;

          uncoveredStatementOffsets.Add(range.StartOffset);
        }

        // A document with no statements gets 0%, empty offsets and a null presentation, which
        // hides the indicator.
        if (totalStatements == 0)
        {
          myCoveragePercent = 0;
          myUncoveredStatementOffsets = EmptyList<int>.ReadOnly;
          myIndicatorPresentation.Value = null;
          return;
        }

        // Offsets are published in ascending document order.
        uncoveredStatementOffsets.Sort();

        // For example, 10 statements with 7 covered pass (10, 7) to the calculator; changed ranges
        // are not excluded from either count.
        myCoveragePercent = CoveragePercentCalculator.GetCoveragePercent(totalStatements, coveredStatements);
        myUncoveredStatementOffsets = uncoveredStatementOffsets;

        myIndicatorPresentation.Value =
          TryCreateIndicatorPresentation(notCoveredStatementDetailsList);
      }
    }

    /// <summary>
    /// Tries the cached factory first; if it declines, it takes the first factory in sequence order
    /// that accepts and caches it. If none accepts, the cache becomes null and the result is the
    /// out value left by the last factory tried, which is null for the factories shown here.
    /// </summary>
    private IDocumentCoverageErrorStripeIndicatorPresentation TryCreateIndicatorPresentation(
      IReadOnlyList<IStatementCoverageDetails> coverageDetailsList)
    {
      IDocumentCoverageErrorStripeIndicatorPresentation presentation = null;
      if (myLastPresentationFactory == null ||
        !myLastPresentationFactory.TryCreatePresentation(myCoveragePercent, coverageDetailsList, out presentation))
      {
        myLastPresentationFactory = myPresentationFactories.FirstOrDefault(f =>
          f.TryCreatePresentation(myCoveragePercent, coverageDetailsList, out presentation));
      }

      return presentation;
    }

    private void OnIndicatorClicked()
    {
      // The go-to-next-uncovered action is queued under the indicator's lifetime, so a click after
      // disposal does nothing.
      myShellLocks.ExecuteOrQueue(myLifetime, "DocumentCoverageErrorStripeIndicator.OnIndicatorClicked",
        () => myActionManager.ExecuteAction<GotoNextUncoveredStatementAction>());
    }

    /// <summary>
    /// Fills args.Out with the tooltip. A hidden indicator gets an empty tooltip; otherwise the
    /// presentation's first line leads, and LINQ First needs TooltipContent to have at least one
    /// line.
    /// </summary>
    private void OnIndicatorTooltipInquiry(InOutEventArgs<object, ErrorStripeTooltip> args)
    {
      var indicatorPresentation = myIndicatorPresentation.Value;
      if (indicatorPresentation == null)
      {
        args.Out = new ErrorStripeTooltip(null, null);
        return;
      }

      var tooltip = new RichTextBlock();

      // After an edit the coverage shown is stale, so the first line is labelled as the previous
      // state.
      if (myDocumentHasBeenChanged)
      {
        tooltip.Add("Document has been changed since the last coverage analysis.");
        tooltip.Add(" ");
        tooltip.Add(new RichText("Previous state: ", new TextStyle(FontStyle.Bold))
          .Append(indicatorPresentation.TooltipContent.Lines.First()));
      }
      else
      {
        tooltip.Add(indicatorPresentation.TooltipContent.Lines.First());
      }

      for (var i = 1; i < indicatorPresentation.TooltipContent.Lines.Count; i++)
      {
        tooltip.Add(indicatorPresentation.TooltipContent.Lines[i]);
      }

      // The navigation hint appears only with some coverage and at least one uncovered offset; at
      // 0% it is never shown.
      if (myCoveragePercent > 0 && myUncoveredStatementOffsets.Count > 0)
      {
        tooltip.Add(new RichText("Click to navigate to the next uncovered statement", TextStyle.Default));
      }

      args.Out = new ErrorStripeTooltip(tooltip.Text, new RichTextTipPainter(tooltip));
    }

    /// <summary>
    /// Each data context request builds a fresh context from the current percent and offsets, which
    /// actions such as GotoNextUncoveredStatementAction can look up by IndicatorContext.
    /// </summary>
    public IEnumerable<IDataRule> GetDataRules()
    {
      return DataRules
        .AddRule("DocumentCoverageErrorStripeIndicator", DocumentCoverageErrorStripeIndicatorDataConstants.IndicatorContext,
          context => new DocumentCoverageErrorStripeIndicatorContext(
            myCoveragePercent, myUncoveredStatementOffsets
          ));
    }
  }
}
