/*
 * Registers the function-info explorer as an internal toolkit view with priority 31 and an Enabled
 * value that is always true. Unlike its siblings, it also tells the presenter when its control is
 * created. Visibility and caching come from the base class.
 */
using System;
using System.Windows;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.FunctionInfoExplorer;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views.FunctionInfoExplorer
{
  [SnapshotPresentationComponent]
  internal class FunctionInfoExplorerView : SimplifiedInternalToolkitView
  {
    private readonly IFunctionInfoExplorerPresenter myPresenter;

    public FunctionInfoExplorerView(Lifetime lifetime,
      IFunctionInfoExplorerPresenter presenter,
      IInternalToolkitAvailabilityTracker availabilityTracker)
      : base(lifetime, InternalToolkitViewModes.FunctionInfo, availabilityTracker)
    {
      myPresenter=presenter ?? throw new ArgumentNullException(nameof(presenter));
    }

    public override bool Enabled => true;
    public override int MainControlContributingPriority => 31;

    protected override UIElement CreateControl()
    {
      var control=new FunctionInfoExplorerControl { DataContext=myPresenter };
      // The presenter is notified only after it is set as DataContext. Since the base class caches
      // the control, this happens once per view instance.
      myPresenter.ViewRequested();
      return control;
    }
  }
}
