/*
 * Registers the module-statistics explorer as an internal toolkit view with priority 32. Unlike
 * the environment and function-info views, its Enabled value comes from the presenter, which asks
 * the model whether the module statistics section is available.
 */
using System;
using System.Windows;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.ModuleStatSectionExplorer;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views.ModuleStatSectionExplorer
{
  [SnapshotPresentationComponent]
  internal class ModuleStatSectionExplorerView : SimplifiedInternalToolkitView
  {
    private readonly IModuleStatSectionExplorerPresenter myPresenter;

    public ModuleStatSectionExplorerView(Lifetime lifetime,
      IModuleStatSectionExplorerPresenter presenter,
      IInternalToolkitAvailabilityTracker availabilityTracker)
      : base(lifetime, InternalToolkitViewModes.ModuleStatSection, availabilityTracker)
    {
      myPresenter=presenter ?? throw new ArgumentNullException(nameof(presenter));
    }

    /// <summary>
    /// Evaluated on each read, so it follows the model's current answer rather than a value fixed
    /// at construction.
    /// </summary>
    public override bool Enabled => myPresenter.Enabled;
    public override int MainControlContributingPriority => 32;

    protected override UIElement CreateControl()
    {
      return new ModuleStatSectionExplorerControl() { DataContext=myPresenter };
    }
  }
}
