/*
 * Defines the three SnapshotViewMode values selected by the internal toolkit view-mode actions,
 * each created from its own field name.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

// MelbeTra disable once CheckNamespace
namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface
{
  internal static class InternalToolkitViewModes
  {
    public static readonly SnapshotViewMode EnvironmentSection = new SnapshotViewMode(nameof(EnvironmentSection));
    public static readonly SnapshotViewMode FunctionInfo = new SnapshotViewMode(nameof(FunctionInfo));
    public static readonly SnapshotViewMode ModuleStatSection = new SnapshotViewMode(nameof(ModuleStatSection));
  }
}
