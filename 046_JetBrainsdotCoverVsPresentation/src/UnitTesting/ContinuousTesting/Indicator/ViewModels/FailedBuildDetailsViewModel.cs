/*
 * Tracks build errors for the status indicator and turns them into a clickable label.
 * OnProjectBuildEventReceived takes each build event under a lock, counts it, keeps it if it is
 * navigable, and fires a grouping event. That event merges bursts within 300 ms into one guarded
 * call to OnBuildErrorsUpdated, which rewrites the label and tooltip. Clicking the label cycles
 * through the navigable errors, and the label colour follows the status bar background. Dispose
 * ends the private lifetime that owns the properties, the subscription and the grouping event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Colors;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  public class FailedBuildDetailsViewModel : AAutomation, IDisposable
  {
    private readonly LifetimeDefinition myLifetimeDefinition;
    /// <summary>
    /// Guards the error count, the navigable error list and the current index, which both the build
    /// event callback and the click handler touch.
    /// </summary>
    private readonly object myBuildErrorsAccess = new object();
    private readonly ISolutionBuilderEventNavigationService mySolutionBuilderEventNavigationService;
    private readonly IActionManager myActionManager;
    private readonly IThreading myThreading;
    private int myTotalBuildErrorsCount;
    private readonly List<ISolutionBuilderEvent> myNavigatableBuildErrors;
    /// <summary>
    /// Index of the next error to try; it stays between 0 and Count-1 and persists across clicks.
    /// </summary>
    private int myCurrentErrorIndex;
    private readonly JetBrains.Threading.GroupingEvent myGroupingEventBuildEventReceived;

    public FailedBuildDetailsViewModel(ISolutionBuilderEventNavigationService solutionBuilderEventNavigationService,
      IActionManager actionManager, ITheming theming, IThreading threading)
    {
      // A child of the eternal lifetime, so it ends only when Dispose terminates it.
      myLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);

      mySolutionBuilderEventNavigationService = solutionBuilderEventNavigationService;
      myActionManager = actionManager;
      myThreading = threading;
      myNavigatableBuildErrors = new List<ISolutionBuilderEvent>();
      myGroupingEventBuildEventReceived = threading.GroupingEvents.CreateEvent(myLifetimeDefinition.Lifetime,
        nameof(FailedBuildDetailsViewModel) + ".BuildEventReceived",
        TimeSpan.FromMilliseconds(300), Rgc.Guarded,
        OnBuildErrorsUpdated);

      Label = new Property<string>(myLifetimeDefinition.Lifetime, nameof(FailedBuildDetailsViewModel) + ".Label");
      LabelColor = new Property<EitherColor>(myLifetimeDefinition.Lifetime,
        nameof(FailedBuildDetailsViewModel) + ".LabelColor");

      this.HandleLabelClick = new DelegateCommand(OnLabelClick);

      // Recomputes the label colour each time the status bar background changes, for as long as
      // this view model's lifetime lasts.
      theming.StatusBarColors.CurrentStatusBarColors.Item1.ForEachValue(myLifetimeDefinition.Lifetime,
        (lt, backColor) =>
        {
          LabelColor.Value = GetContrastedLabelColor(new EitherColor(backColor.ToColor()));
          return;
        });
    }

    public void OnBuildErrorsUpdated()
    {
      // The grouping event was created as guarded, so this callback asserts it is running inside
      // the reentrancy guard.
      myThreading.ReentrancyGuard.AssertGuarded();
      lock (myBuildErrorsAccess)
      {
        // For 3 errors the label reads "3 build errors"; the plural s is added only when the count
        // is above 1.
        Label.Value = $"{myTotalBuildErrorsCount} build error{(myTotalBuildErrorsCount > 1 ? "s" : "")}";
        var tooltip = new RichTextBlock(Label.Value + ".");
        tooltip.Add(myNavigatableBuildErrors.Any() ? "Click to navigate to the next error." : "Click to show build results.");
        this.LabelTooltip = tooltip;
      }
    }

    public IProperty<string> Label { get; }
    public IProperty<EitherColor> LabelColor { get; }
    public RichTextBlock LabelTooltip { get; private set; }

    public ICommand HandleLabelClick { get; }

    private void OnLabelClick()
    {
      myThreading.ExecuteOrQueue(myLifetimeDefinition.Lifetime, "BuildTaskDetailsViewModel.OnLabelClick",
        () =>
        {
          var navigated = false;
          lock (myBuildErrorsAccess)
          {
            if (myNavigatableBuildErrors.Any())
            {
              // Starts at the saved index, tries each error in turn, and wraps to 0 at the end.
              // For example, with 3 errors and index 1: a failed try at 1 moves to 2. A success
              // there leaves the index at 0 for the next click. If every try fails, the loop stops
              // back at 1.
              var firstNavigationErrorIndex = myCurrentErrorIndex;
              do
              {
                var builderEvent = myNavigatableBuildErrors[myCurrentErrorIndex];
                
                if (mySolutionBuilderEventNavigationService.Navigate(builderEvent))
                  navigated = true;
                
                myCurrentErrorIndex++;
                if (myCurrentErrorIndex >= myNavigatableBuildErrors.Count)
                  myCurrentErrorIndex = 0;
              } while (!navigated && myCurrentErrorIndex != firstNavigationErrorIndex);
            }
          }

          // The build results window is opened only when no error was navigated to.
          if (!navigated)
            myActionManager.ExecuteAction<ShowBuildResultsBrowserWindowActionHandler>();
        });
    }

    /// <summary>
    /// Asks for a variant of red that stands out against the given background colour.
    /// </summary>
    private static EitherColor GetContrastedLabelColor(EitherColor colorBack)
    {
      return new EitherColor(colorBack.GDIColor.GetContrastedForeground(Color.Red));
    }

    public void OnProjectBuildEventReceived(ISolutionBuilderEvent builderEvent)
    {
      lock (myBuildErrorsAccess)
      {
        myTotalBuildErrorsCount++;
        if (builderEvent.CanNavigate)
          myNavigatableBuildErrors.Add(builderEvent);
      }

      // Only schedules the label refresh; because bursts are merged, the label can briefly lag
      // behind the count.
      myGroupingEventBuildEventReceived.FireIncomingDontProlongate();
    }

    public void Dispose() => myLifetimeDefinition.Terminate();
  }
}
