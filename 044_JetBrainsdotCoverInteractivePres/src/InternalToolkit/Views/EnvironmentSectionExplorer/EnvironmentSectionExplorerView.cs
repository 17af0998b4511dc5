/*
 * Registers the environment-section explorer as an internal toolkit view. The base class ties its
 * visibility to the availability tracker and caches the control. This class supplies the mode, an
 * Enabled value that is always true, priority 30, and a control bound to the presenter.
 */
using System;
using System.Windows;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.EnvironmentSectionExplorer;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views.EnvironmentSectionExplorer
{
  [SnapshotPresentationComponent]
  internal class EnvironmentSectionExplorerView : SimplifiedInternalToolkitView
  {
    private readonly IEnvironmentSectionExplorerPresenter myPresenter;

    public EnvironmentSectionExplorerView(Lifetime lifetime,
      IEnvironmentSectionExplorerPresenter presenter,
      IInternalToolkitAvailabilityTracker availabilityTracker)
      : base(lifetime, InternalToolkitViewModes.EnvironmentSection, availabilityTracker)
    {
      myPresenter=presenter ?? throw new ArgumentNullException(nameof(presenter));
    }

    public override bool Enabled => true;
    public override int MainControlContributingPriority => 30;

    protected override UIElement CreateControl()
    {
      // The presenter becomes the control's DataContext, so the control's bindings read from it.
      // Because the base class caches the result, this runs once per view.
      return new EnvironmentSectionExplorerControl() { DataContext=myPresenter };
    }
  }
}
