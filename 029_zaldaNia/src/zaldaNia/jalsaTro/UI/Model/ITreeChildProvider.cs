using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides the children of an item in a tree.
  /// </summary>
  public interface ITreeChildProvider<T> where T : class
  {
    /// <summary>
    /// Gets the children of the given parent.
    /// </summary>
    IEnumerable<T> GetChildren(T parent);
  }
}
