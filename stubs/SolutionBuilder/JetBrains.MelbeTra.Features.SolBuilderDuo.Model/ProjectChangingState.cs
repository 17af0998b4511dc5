// Stand-in for the incremental builder's states of a project's changes: whether, and why, it is to be rebuilt.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Model
{
  public enum ProjectChangingState
  {
    Unknown,
    Unchanged_Excluded,
    Changed_Marked,
    PossiblyChanged_ByReferencingWithChanges,
    Unchanged_ByReferencingWithoutPublicChanges,
    Changed_ByReferencingWithChanges,
    UnknownBuildSelectedDisabled,
    UnknownBuildSelected,
    Unchanged_ByReferencingWithChanges,
    Unchanged_ExcludedByConfigurationManager
  }
}
