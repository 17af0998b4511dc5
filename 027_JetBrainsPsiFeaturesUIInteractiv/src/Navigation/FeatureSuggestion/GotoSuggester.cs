/*
 * Watches the searches reported by every text search tracker and, once enough qualifying searches
 * have been counted, offers a suggestion to use the symbol or text navigation popup instead. The
 * constructor does all the wiring: it reads the threshold from application-wide settings, resolves
 * the two navigation action definitions, enables each tracker and subscribes to its
 * search-parameter changes. A qualifying search creates a suggestion through the notification
 * provider and publishes it in Suggestion, which is cleared when the suggestion's lifetime ends.
 * Accepting the suggestion cancels the tracker's search and queues the matching navigation action
 * with the same search term. Running either navigation action while a suggestion is pending
 * cancels that suggestion, and flags set from activity usage stop suggestions for a popup the user
 * has already used.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionManager;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.DataFlow;
using JetBrains.IDE.FeatureSuggestion;
using JetBrains.IDE.TextSearch;
using JetBrains.IDE.UsageStatistics;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Resources.Resources.Icons;
using JetBrains.TextControl;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.FeatureSuggestion
{
  /// <summary>
  /// The threshold is read once in the constructor, so a later change to this setting is not seen
  /// by an existing suggester instance.
  /// </summary>
  [SettingsKey(typeof(FeatureSuggestionSettings), "Configures Go To Suggester")]
  public sealed class GoToSuggesterSettings
  {
    [SettingsEntry(5, "Min count of searchs before notification")]
    public int SearchCountThreshold;
  }
  
  [FeatureSuggester(
    Description = "Suggests using Go to Symbols and Go to Text instead of built-in VS search functionality",
    Precondition = "Number of searches using VS exceeds the threshold",
    RequiresSolution = true)]
  public sealed class GotoSuggester : IFeatureSuggester
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly ITextControlManager myTextControlManager;
    [NotNull] private readonly ActionEvents myActionEvents;
    [NotNull] private readonly IActionManager myActionManager;
    /// <summary>
    /// Ids of both navigation actions; executing any action whose id is in this array cancels a
    /// pending suggestion.
    /// </summary>
    [NotNull] private readonly string[] myActionIds;
    [NotNull] private readonly IActionDefWithId myGotoEverything;
    [NotNull] private readonly IActionDefWithId myGotoText;

    public GotoSuggester([NotNull] Lifetime lifetime,
      FeatureSuggestionMode suggestionMode,
      [NotNull] IFeatureSuggestionNotificationProvider notificationProvider,
      [NotNull] ITextControlManager textControlManager,
      [NotNull] ActionEvents actionEvents,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] IActionManager actionManager,
      [NotNull] IEnumerable<ITextSearchTracker> textSearchTrackers)
    {
      myLifetime = lifetime;
      myTextControlManager = textControlManager;
      myActionEvents = actionEvents;
      myActionManager = actionManager;
      Suggestion = new Property<IFeatureSuggestion>(lifetime, "GotoSuggester.Suggestion");

      var settings = settingsStore.BindToContextTransient(ContextRange.ApplicationWide);
      var searchCountThreshold = settings.GetValue((GoToSuggesterSettings s) => s.SearchCountThreshold);
      // Captured by the handler of every tracker, so searches from all trackers add to this one
      // count.
      var searchCounter = 0;

      myGotoEverything = actionManager.Defs.GetActionDef<GotoTypeAction>();
      myGotoText = actionManager.Defs.GetActionDef<GotoTextAction>();
      myActionIds = new[] {myGotoEverything.ActionId, myGotoText.ActionId};

      foreach (var tracker in textSearchTrackers)
      {
        tracker.IsEnabled.SetValue(lifetime, true);
        tracker.SearchParameters.Change.Advise_NoAcknowledgement(lifetime, changedEventArgs =>
        {
          // Events without a new value do not count toward the threshold.
          if (!changedEventArgs.HasNew || changedEventArgs.New == null)
            return;

          var parameters = changedEventArgs.New;
          // These searches return before the counter is incremented, so regex searches and the
          // local, solution and working-directory scopes never count.
          if (parameters.UseRegularExpression ||
              parameters.Scope == TextSearchScope.Local ||
              parameters.Scope == TextSearchScope.Solution ||
              parameters.Scope == TextSearchScope.WorkingDirectory)
            return;


          // The threshold is skipped in KillScreenshots mode, so every qualifying search can suggest. The
          // counter is shared by all trackers and keeps rising past the threshold, so later
          // searches still pass this check.
          if (++searchCounter < searchCountThreshold && suggestionMode != FeatureSuggestionMode.KillScreenshots)
            return;

          var searchTerm = parameters.SearchTerm;
          // Only one suggestion is published at a time, but qualifying searches made while one is
          // shown still raised the counter above.
          if (Suggestion.Value != null)
            return;

          // An identifier-like term leads to the symbol popup, and any other term to text search;
          // a suggestion is skipped when its popup has already been used.
          var isSimilarToIdentifier = IsSimilarToIdentifier(searchTerm);
          if (isSimilarToIdentifier && myGoToEverythingWasUsed)
            return;
          if (!isSimilarToIdentifier && myGoToTextWasUsed)
            return;

          // On accept, the tracker's own search is cancelled before the navigation is queued with
          // the same term; when no suggestion is created, nothing is published.
          var suggestion = notificationProvider.TryCreate(lifetime, () =>
          {
            tracker.CancelSearch();
            ExecuteGotoByName(searchTerm);
          }, null, null);
          if (suggestion == null)
            return;

          suggestion.HelpTopicId = "Navigation_and_Search__Search";

          // Both messages use the shortcut of the symbol action, and the text-search message shows
          // it three times.
          var shortcut = myGotoEverything.GetPresentableShortcutText(myActionManager.Shortcuts);
          var gotoPopupDescription = isSimilarToIdentifier
            ? $"Search Everywhere ({shortcut})"
            : $"Go to text ({shortcut}, {shortcut}, {shortcut})";

          suggestion.SuggestionMessage =
            "Check out MelbeTra's instant navigation.\r\n" + gotoPopupDescription;
          suggestion.ShortDescription = "Did you try " + gotoPopupDescription + "?";
          suggestion.IconId = isSimilarToIdentifier
            ? PsiFeaturesUnsortedThemedIcons.Navigate.Id
            : JetBrains.MelbeTra.Features.Navigation.Resources.FeaturesFindingThemedIcons.SearchOptionsPage.Id;
          suggestion.AcceptText = "Try now";

          Suggestion.Value = suggestion;
          // Clearing the property when the suggestion ends lets a later qualifying search create a
          // new one.
          suggestion.Lifetime.TryOnTermination(() => Suggestion.Value = null);
          IgnoreSuggestionIfGotoActionTriggered(suggestion);
        });
      }
    }

    public IProperty<IFeatureSuggestion> Suggestion { get; private set; }

    /// <summary>The suggester follows the searches from its creation, in the mode it is made with.</summary>
    public IProperty<IFeatureSuggestion> Subscribe(Lifetime lifetime, FeatureSuggestionMode mode) => Suggestion;

    /// <summary>
    /// Each read builds a new condition that requires both actions to have been used at least once,
    /// with OnGoToActionUsed attached as its WhenSome callback.
    /// </summary>
    private IActivityUsageCondition DisableWhen
    {
      get
      {
        var condition = ActivityUsage.WhenAll(
          ActivityUsage.UsedAtLeastOnce(myGotoEverything),
          ActivityUsage.UsedAtLeastOnce(myGotoText)
        );
        condition.WhenSome = OnGoToActionUsed;
        return condition;
      }
    }

    public IFeatureSuggestionAspect[] Aspects
    {
      get
      {
        // The second aspect limits the suggestion to a single show.
        return new IFeatureSuggestionAspect[]
        {
          new DisableByActivityUsageAspect(DisableWhen),
          new SuggestionShowsLimitAspect(1),
        };
      }
    }

    private void OnGoToActionUsed(IActivityUsageCondition activityUsageCondition)
    {
      // Assumes every condition passed here is an ActivityUsedNTimesCondition; the matched id sets
      // the flag that the search handler checks.
      var condition = (ActivityUsedNTimesCondition)activityUsageCondition;
      if (condition.ActivityDescriptor.Id == myGotoEverything.ActionId)
      {
        myGoToEverythingWasUsed = true;
      }
      else if (condition.ActivityDescriptor.Id == myGotoText.ActionId)
      {
        myGoToTextWasUsed = true;
      }
    }

    private bool myGoToEverythingWasUsed;
    private bool myGoToTextWasUsed;

    private void ExecuteGotoByName([NotNull] string searchText)
    {
      // The work runs later under a read lock tied to the suggester's lifetime, and the search
      // text is part of the request name.
      myActionManager.Locks.QueueReadLock(myLifetime, "GotoByName_" + searchText, () =>
      {
        myTextControlManager.LastFocusedTextControl.Value?.Window.Focus();
        // The data rule passes the search term to the popup as its current search text through the
        // new data context.
        var dataRule = DataRules.AddRule("GotoByNameSearchText", GotoByNameDataConstants.CurrentSearchText,
          _ => new GotoByNameDataConstants.SearchTextData(searchText));
        var context = myActionManager.DataContexts.CreateWithDataRules(myLifetime, dataRule);

        // The same identifier test used when building the suggestion picks the action, so the
        // popup that opens matches the message.
        if (IsSimilarToIdentifier(searchText)) myGotoEverything.EvaluateAndExecute(myActionManager, context);
        else myGotoText.EvaluateAndExecute(myActionManager, context);
      });
    }

    private void IgnoreSuggestionIfGotoActionTriggered([NotNull] IFeatureSuggestion suggestion)
    {
      // The subscription ends with the suggestion, and the handler checks again because the
      // suggestion may have ended before the action event arrives.
      if (!suggestion.Lifetime.IsTerminated)
        myActionEvents.AdviseExecuteAction(suggestion.Lifetime, actionEventArgs =>
        {
          if (Array.IndexOf(myActionIds, actionEventArgs.ActionDef.ActionId) >= 0)
          {
            if (!suggestion.Lifetime.IsTerminated)
              suggestion.Cancel();
          }
        });
    }

    private static bool IsSimilarToIdentifier([NotNull] string searchText)
    {
      // The first character must be able to start an identifier or be a dot, and every other
      // character must be an identifier part or a dot. For example, "Foo.Bar" and ".Net" match,
      // while "foo bar" fails on the space.
      var result = CharEx.IsIdentifierStart(searchText[0]) || searchText[0] == '.';
      if (result)
      {
        for (var charIndex = 1; charIndex < searchText.Length; charIndex++)
        {
          if (!CharEx.IsIdentifierPart(searchText[charIndex]) && searchText[charIndex] != '.')
          {
            result = false;
            break;
          }
        }
      }

      return result;
    }
  }
}
