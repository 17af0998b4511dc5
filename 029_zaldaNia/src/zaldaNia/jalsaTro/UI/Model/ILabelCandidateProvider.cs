using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides descriptors for label candidates.
  /// </summary>
  public interface ILabelCandidateProvider
  {
    /// <summary>
    /// Gets the descriptor for the given label and parameter.
    /// </summary>
    [CanBeNull]
    ILabelCandidateDescriptor GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }
}
