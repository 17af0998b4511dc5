/*
 * Lays out one line of the solution build view as a custom WPF element: a solution-state view on
 * top, a progress bar below it, and a grid of per-project views under that. Each change of the
 * view model's request starts a fresh subscription lifetime, which rebuilds the adapted view
 * models and follows the request's project collection. Views are created lazily and added as
 * children on first access, while removals and redraws are posted to the view model's dispatcher.
 * Each completed layout pass stores the computed sizes, and storing them schedules a delayed
 * recalculation of abbreviated titles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View {
  public class SolutionBuilderProjectsCollectionLineView : FrameworkElement {
    private readonly SolutionBuilderProjectsCollectionLineViewModel myViewModel;
    /// <summary>
    /// Set by ArrangeOverride; ReDraw and CalculateViewSize treat it as the whole area to lay out.
    /// </summary>
    private Size myFinalSize;

    private readonly SolutionBuilderProgressViewModel2 mySolutionBuilderProgressViewModel2;

    /// <summary>
    /// Each Next() call ends the previous subscription lifetime, so the project subscriptions and
    /// adapted view models of an old request are torn down when a new request arrives.
    /// </summary>
    private readonly SequentialLifetimes mySubscribeToProjectsLifetimes;
    private Lifetime myCurrentSubscriptionLifetime;

    /// <summary>
    /// Holds the solution-state view model, the progress view model and the project entries, in
    /// that order; its count also serves as the visual child count, so indexes 0 and 1 match
    /// GetVisualChild.
    /// </summary>
    private readonly List<object> myLogicalChildren = new();

    /// <summary>
    /// Project entries in layout order; removing an entry ends its item lifetime, and that removes
    /// its view from the children.
    /// </summary>
    private readonly ListEvents<ProjectViewModelAndView> myProjectViewModels;

    private SolutionRequestAdaptedViewModel myLastSolutionStateViewModel2;
    /// <summary>
    /// Replaced on each new request; the old view is detached on the dispatcher only if it had been
    /// created.
    /// </summary>
    private Lazy<ContentPresenter> myLastSolutionStateView;

    private readonly Lazy<ContentPresenter> myProgressView;

    private GroupingEvent myRecalculateTitlesEvent;

    /// <summary>
    /// Guards myLastViewSize, which ReDraw writes and RecalculateTitles reads.
    /// </summary>
    private object syncLastViewSize = new();
    private ProjectCollectionViewSize myLastViewSize;
    internal ProjectCollectionViewSize LastViewSize {
      get {
        lock (syncLastViewSize) {
          return myLastViewSize;
        }
      }
      set {
        lock (syncLastViewSize) {
          myLastViewSize = value;
          // Each store fires the grouping event, so titles are recalculated after layout passes
          // rather than inside them.
          myRecalculateTitlesEvent.FireIncoming();
        }
      }
    }

    public SolutionBuilderProjectsCollectionLineView(Lifetime lifetime, SolutionBuilderProjectsCollectionLineViewModel viewModel) {
      myViewModel = viewModel;

      myProjectViewModels = new ListEvents<ProjectViewModelAndView>(lifetime, nameof(SolutionBuilderProjectsCollectionLineView) + "::myChildrenToViewModels");

      // Grouping event created with a 333 ms interval; firing it leads to
      // BeginInvokeRecalculateTitles, so a burst of layout passes does not recalculate titles each
      // time.
      myRecalculateTitlesEvent = Shell.Instance.GetComponent<IShellLocks>()
        .GroupingEvents[Rgc.Invariant].CreateEvent(lifetime, nameof(BeginInvokeRecalculateTitles), TimeSpan.FromMilliseconds(333), BeginInvokeRecalculateTitles);
      
      // When a project entry leaves the list, its item lifetime ends, and both brackets post the
      // removal of its view from the logical and visual children to the dispatcher.
      myProjectViewModels.ForEachItem(lifetime, (lifeChild, child) => {
        lifeChild.AddBracket(() => { }, () => BeginInvokeOnMainThread(() => RemoveLogicalChild(child.LazyView.Value)));

        lifeChild.AddBracket(() => { }, () => BeginInvokeOnMainThread(() => RemoveVisualChild(child.LazyView.Value)));
      });

      mySolutionBuilderProgressViewModel2 = new SolutionBuilderProgressViewModel2(lifetime);
      // The view is built, and added as a child, only on first access, from GetVisualChild or
      // ReDraw.
      myLastSolutionStateView = Lazy.Of(() => GetAddedView(myLastSolutionStateViewModel2), true);
      myProgressView = Lazy.Of(() => GetAddedView(mySolutionBuilderProgressViewModel2), true);

      mySubscribeToProjectsLifetimes = new SequentialLifetimes(lifetime);
      // Runs on every change of the request, including a change to null.
      myViewModel.Request.Change.Advise(lifetime, args => {
        // Next() ends the previous subscription lifetime first, which unsubscribes from the old
        // project collection and ends its adapted view models.
        myCurrentSubscriptionLifetime = mySubscribeToProjectsLifetimes.Next();

        var request = myViewModel.Request.Value;

        // A null request or an already ended parent lifetime resets the line to empty with zero
        // progress; no redraw is scheduled on this path.
        if (myCurrentSubscriptionLifetime.IsTerminated || request == null) {
          myProjectViewModels.Clear();
          myLogicalChildren.Clear();
          myLastSolutionStateViewModel2 = null;
          mySolutionBuilderProgressViewModel2.Progress.Value = 0;
          return;
        }

        // Keeps the old lazy before the field is replaced, so the posted removal acts on the old
        // view and not on the new one.
        var oldSolutionStateView = myLastSolutionStateView;
        if (oldSolutionStateView.IsValueCreated) {
          BeginInvokeOnMainThread(() => {
            RemoveLogicalChild(oldSolutionStateView.Value);
            RemoveVisualChild(oldSolutionStateView.Value);
          });
        }
        myLastSolutionStateViewModel2 = new SolutionRequestAdaptedViewModel(myCurrentSubscriptionLifetime, request, viewModel.ErrorsWindowShowRequester, viewModel.Threading);
        // This local copy keeps the new lazy bound to this request's view model, even if the field
        // changes again before first access.
        var newSolutionStateViewModel = myLastSolutionStateViewModel2;
        myLastSolutionStateView = Lazy.Of(() => GetAddedView(newSolutionStateViewModel), true);
        // The shared progress view model follows this request's progress until the subscription
        // lifetime ends.
        request.Progress.FlowInto(myCurrentSubscriptionLifetime, mySolutionBuilderProgressViewModel2.Progress);

        var projectRequests = myViewModel.Request.Value.Projects;
        projectRequests.CollectionChanged += ProjectsOnCollectionChanged;
        // The unsubscribe is tied to this subscription, so a later request stops receiving changes
        // from the old collection.
        myCurrentSubscriptionLifetime.AddAction(() => { projectRequests.CollectionChanged -= ProjectsOnCollectionChanged; });

        // Adds an entry for each project request not yet represented; matching is by the source
        // request, so entries that survive from an earlier request are kept.
        foreach (var pr in projectRequests) {
          var closuredPrReq = pr;
          if (myProjectViewModels.FirstOrDefault(x => x.ViewModel.SourceRequest == closuredPrReq) is null) {
            var prReq = new ProjectRequestAdaptedViewModel(myCurrentSubscriptionLifetime, closuredPrReq, viewModel.ErrorsWindowShowRequester, viewModel.Threading);
            var newChild = GetProjectViewModelAndView(prReq);
            myProjectViewModels.Add(newChild);  
          }
        }
        
        // Entries are collected first and removed afterwards, so myProjectViewModels is not
        // changed while it is being enumerated.
        var toRemove = new List<ProjectViewModelAndView>();
        foreach (var projViewModel in myProjectViewModels) {
          if (!projectRequests.Contains(projViewModel.ViewModel.SourceRequest)) {
            toRemove.Add(projViewModel);
          }
        }
        foreach (var remove in toRemove) {
          myProjectViewModels.Remove(remove);
        }

        RefreshProjectCollection();
      });
    }

    /// <summary>
    /// Keeps the project entries in step with the current collection: Reset drops every entry,
    /// added items get new entries unless already present, and removed items drop theirs. An
    /// unexpected duplicate or a missing entry is logged, and every path ends in
    /// RefreshProjectCollection.
    /// </summary>
    void ProjectsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
      if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset) {
        myProjectViewModels.Clear();
        RefreshProjectCollection();
        return;
      }
      
      if (args.NewItems != null) {
        foreach (var newPrObj in args.NewItems) {
          var newProj = (ProjectBuildRequestViewModel)newPrObj;
          if (myProjectViewModels.All(x => x.ViewModel.SourceRequest != newProj)) {
            // New entries share the current subscription lifetime, so they end together with the
            // request.
            var prReq = new ProjectRequestAdaptedViewModel(myCurrentSubscriptionLifetime, newProj, myViewModel.ErrorsWindowShowRequester, myViewModel.Threading);
            var newChild = GetProjectViewModelAndView(prReq);
            myProjectViewModels.Add(newChild);
          }
          else {
            Logger.LogError("new item");
          }
        }
      }

      if (args.OldItems != null) {
        foreach (var oldPrObj in args.OldItems) {
          var newProj = (ProjectBuildRequestViewModel)oldPrObj;
          if (myProjectViewModels.FirstOrDefault(x => x.ViewModel.SourceRequest == newProj) is {} existing) {
            myProjectViewModels.Remove(existing);
          }
          else {
            Logger.LogError("old item");
          }
        }
      }

      RefreshProjectCollection();
    }

    private ProjectViewModelAndView GetProjectViewModelAndView(ProjectRequestAdaptedViewModel vm) {
      return new ProjectViewModelAndView(Lazy.Of(() => GetAddedView(vm), true), vm);
    }

    /// <summary>
    /// Creates the view for a view model and attaches it as both a logical and a visual child;
    /// callers reach it through a lazy, so this happens once per view model.
    /// </summary>
    private ContentPresenter GetAddedView(IAutomation vm) {
      var view = vm.CreateView();
      AddLogicalChild(view);
      AddVisualChild(view);
      return view;
    }

    /// <summary>
    /// Rebuilds the child list in the order GetVisualChild expects and posts ReDraw at low
    /// priority; without a solution state the list stays empty.
    /// </summary>
    private void RefreshProjectCollection() {
      myLogicalChildren.Clear();
      if (myLastSolutionStateViewModel2 == null) return;
      myLogicalChildren.Add(myLastSolutionStateViewModel2);
      myLogicalChildren.Add(mySolutionBuilderProgressViewModel2);
      myLogicalChildren.AddRange(myProjectViewModels);
      myViewModel.Threading.Dispatcher.BeginInvoke("Refresh project collection view", ReDraw, TaskPriority.Low);
    }

    private void BeginInvokeOnMainThread(Action action, string name = nameof(RequestAdaptedViewModelBase) + "::" + nameof(BeginInvokeOnMainThread)) {
      myViewModel.Threading.Dispatcher.BeginInvoke(name, action, TaskPriority.Low);
    }

    /// <summary>
    /// Records the size WPF grants and lays out the children at once; the element always takes the
    /// full final size.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize) {
      myFinalSize = finalSize;
      ReDraw();
      return finalSize;
    }

    protected override IEnumerator LogicalChildren => myLogicalChildren.GetEnumerator();
    protected override int VisualChildrenCount => myLogicalChildren.Count;

    /// <summary>
    /// Index 0 is the solution-state view, 1 the progress bar, and from 2 on the project views, so
    /// index 5 is the fourth project; reading a lazy view here creates it.
    /// </summary>
    protected override Visual GetVisualChild(int index) {
      if (index == 0) return myLastSolutionStateView.Value;
      if (index == 1) return myProgressView.Value;
      return myProjectViewModels[index - 2].LazyView.Value;
    }
    
    /// <summary>
    /// Positions every child inside myFinalSize, returning early when there is no request, no size,
    /// no project (two or fewer children), or no height left after the progress bar.
    /// </summary>
    private void ReDraw() {
      if (myLastSolutionStateViewModel2 == null) return;
      if (myFinalSize == Size.Empty) return;
      if (myLogicalChildren.Count <= 2) return;
      
      var progressBarHeight = mySolutionBuilderProgressViewModel2.ProgressBarHeight;
      
      if (myFinalSize.Height <= progressBarHeight) return;

      var sizes = CalculateViewSize();

      var projectH = sizes.ProjectElementSize.Height;
      var projectW = sizes.ProjectElementSize.Width;
      var colCount = sizes.ColCount;

      var curCol = 0;
      var curRow = 1;

      // The solution-state view spans all columns at the height of one project row.
      var solutionStateTopLeft = new Point(0, 0);
      var solutionStateTopRight = new Point(projectW * colCount, projectH); 
      var solutionStateRect = new Rect(solutionStateTopLeft, solutionStateTopRight);
      myLastSolutionStateView.Value.Arrange(solutionStateRect);

      // The progress bar sits directly below the solution-state view, at its own height.
      var topLeft = new Point(0, projectH);
      var topRight = new Point(projectW * colCount, projectH + progressBarHeight); 
      var solutionStateRect2 = new Rect(topLeft, topRight);
      myProgressView.Value.Arrange(solutionStateRect2);

      // Projects fill the grid row by row from row 1, shifted down by the progress bar height;
      // with 3 columns, the fifth project lands in column 1 of row 2, with its top at 2*projectH +
      // progressBarHeight.
      for (int i = 2; i < myProjectViewModels.Count + 2; i++) {
        var tl = new Point(curCol * projectW, curRow * projectH + progressBarHeight);
        var br = new Point((curCol + 1) * projectW, (curRow + 1) * projectH + progressBarHeight);  
        var rect = new Rect(tl, br);
        myProjectViewModels[i - 2].LazyView.Value.Arrange(rect);

        curCol++;
        if (curCol == colCount) {
          curCol = 0;
          curRow++;
        }
      }

      // Storing the sizes triggers the title recalculation through the setter.
      LastViewSize = sizes;
    }

    /// <summary>
    /// Splits the area left after the progress bar into a grid for the projects. The row count
    /// comes from DashboardLayoutCalculator, the column count is projects divided by rows rounded
    /// up, and the height is divided by rows plus one to leave a top row for the solution state.
    /// For 7 projects and 3 rows: colCount = 2 + 1 = 3, and each cell is width/3 by height/4.
    /// </summary>
    private ProjectCollectionViewSize CalculateViewSize() {
      var count = myLogicalChildren.Count;
      var progressBarHeight = mySolutionBuilderProgressViewModel2.ProgressBarHeight;
      var finalNoProgressBarSize = new Size(myFinalSize.Width, myFinalSize.Height - progressBarHeight);
      count -= 2;
      var rowCount = DashboardLayoutCalculator.Run(finalNoProgressBarSize, count).RowCount;
      var colCount = count / rowCount + (count % rowCount > 0 ? 1 : 0);
      var h = finalNoProgressBarSize.Height / (rowCount + 1);
      var size = new Size(finalNoProgressBarSize.Width / colCount, h);
      return new ProjectCollectionViewSize(size, finalNoProgressBarSize, colCount);
    }
    
    private void BeginInvokeRecalculateTitles() {
      BeginInvokeOnMainThread(RecalculateTitles);
    }

    /// <summary>
    /// Shortens the solution and project titles to fit the last stored widths, measuring the text
    /// with one label text block. Exceptions are caught by Logger.CatchSilent, and nothing happens
    /// once the view model lifetime has ended.
    /// </summary>
    private void RecalculateTitles() {
      Logger.CatchSilent(() => {
        if (myViewModel.Lifetime.IsTerminated) {
          return;
        }
        // Reads the sizes once, so both passes use the same snapshot even if a layout stores new
        // sizes meanwhile.
        var sizesAtRecalculate = LastViewSize;

        var tb = Dim.CreateIndicatorLabelTextBlock();
        var solutionStateAbbreviated = MonospacedTextAbbreviator<SolutionRequestAdaptedViewModel>.Run(
          new[] { myLastSolutionStateViewModel2 }, 
          model => model.SourceRequest.Text.Value, 
          sizesAtRecalculate.Size.Width, 
          tb).FirstOrDefault();
        // The solution title is fitted to the full line width, and the project titles below it to
        // the width of one cell.
        solutionStateAbbreviated.Key.TextViewModel.Text.Value = solutionStateAbbreviated.Value;
        
        var abbreviateds = MonospacedTextAbbreviator<ProjectViewModelAndView>.Run(
          myProjectViewModels, 
          model => model.ViewModel.SourceRequest.Text.Value, 
          sizesAtRecalculate.ProjectElementSize.Width, 
          tb);
        foreach (var projectAbbreviated in abbreviateds) {
          projectAbbreviated.Key.ViewModel.TextViewModel.Text.Value = projectAbbreviated.Value;
        }
      });
    }
  }

  /// <summary>
  /// Result of CalculateViewSize: Size is the area without the progress bar, ProjectElementSize is
  /// one grid cell, and ColCount is the number of columns.
  /// </summary>
  internal class ProjectCollectionViewSize {
    public ProjectCollectionViewSize(Size projectElementSize, Size size, int colCount) {
      ProjectElementSize = projectElementSize;
      Size = size;
      ColCount = colCount;
    }

    public Size Size {
      get;
    }

    public Size ProjectElementSize {
      get;
    }

    public int ColCount {
      get;
    }
  }
}
