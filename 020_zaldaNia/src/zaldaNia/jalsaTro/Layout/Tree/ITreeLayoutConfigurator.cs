using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Tree;

namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Interface for configurators of the tree layout.
  /// </summary>
  public interface ITreeLayoutConfigurator
  {
    /// <summary>
    /// Sets all node placers and other algorithm inputs such as port assignments and child comparators using the input values provided by data providers.
    /// </summary>
    void ConfigureProviders(miprbngi nodePlacerDataProvider, miprbngi portAssignmentDataProvider, miprbngi childComparatorProvider);

    /// <summary>
    /// Applies the configuration.
    /// </summary>
    void Apply();
  }
}
