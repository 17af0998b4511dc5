/*
 * Base for the internal toolkit views. It binds each view's Visible property to the tracker's
 * Available flag for the given lifetime, creates the subclass control lazily and then reuses it,
 * and contributes no data rules. Subclasses supply Enabled, a contribution priority and
 * CreateControl.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views
{
  internal abstract class SimplifiedInternalToolkitView : IDynamicMainControlContributingFeatureView
  {
    private UIElement myView;

    protected SimplifiedInternalToolkitView(Lifetime lifetime, [NotNull] SnapshotViewMode viewMode, [NotNull] IInternalToolkitAvailabilityTracker availabilityTracker)
    {
      if (availabilityTracker==null) throw new ArgumentNullException(nameof(availabilityTracker));

      ViewMode=viewMode ?? throw new ArgumentNullException(nameof(viewMode));

      Visible=new Property<bool>(lifetime, GetType().Name + ".VisibleChanged");
      // Changes to Available flow into Visible while lifetime lives. This lets the shortcut
      // handled by the tracker show or hide all toolkit views together.
      availabilityTracker.Available.FlowInto(lifetime, Visible);
    }

    public SnapshotViewMode ViewMode { get; }
    public UIElement GetMainControlContribution()
    {
      // The control is created on first request and reused afterwards. CreateControl runs again
      // only if it returned null.
      return myView ?? (myView = CreateControl());
    }

    public abstract bool Enabled { get; }
    public abstract int MainControlContributingPriority { get; }

    protected abstract UIElement CreateControl();

    public IEnumerable<IDataRule> GetMainControlContributionDataRules()
    {
      // These views add no data rules to the main control.
      return EmptyList<IDataRule>.Instance;
    }

    public IProperty<bool> Visible { get; }
  }
}
