using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Default implementation for a modifiable list of labels.
  /// </summary>
  public class LabelCollection : IListEnumerable<ILabel>
  {
    #region Variables

    /// <summary>
    /// The wrapped collection.
    /// </summary>
    protected readonly IList<ILabel> labels;

    #endregion

    /// <summary>
    /// Creates a new instance by wrapping the specified list.
    /// </summary>
    /// <exception cref="System.ArgumentNullException">if label list is null</exception>
    public LabelCollection([NotNull] IList<ILabel> labels)
    {
      // A null list is rejected at once, so every member can use the list without a null check.
      if (labels == null)
      {
        throw new System.ArgumentNullException("labels");
      }

      this.labels = labels;
    }

    /// <summary>
    /// Creates a new instance whose elements are stored in a <see cref="List{T}"/>.
    /// </summary>
    public LabelCollection() : this(new List<ILabel>())
    {
    }

    #region IListEnumerable methods

    /// <inheritdoc/>
    public int Count
    {
      get { return labels.Count; }
    }

    /// <inheritdoc/>
    public ILabel this[int i]
    {
      get { return labels[i]; }
    }

    #endregion

    /// <summary>
    /// Adds a label to the collection.
    /// </summary>
    public void Add(ILabel label)
    {
      // Duplicates are not checked for, so adding the same label twice lists it twice.
      labels.Add(label);
    }

    #region IEnumerable<ILabel> Members

    /// <inheritdoc/>
    public IEnumerator<ILabel> GetEnumerator()
    {
      return labels.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return labels.GetEnumerator();
    }

    /// <summary>
    /// Removes a label from the collection.
    /// </summary>
    public void Remove(ILabel label)
    {
      // This removes only the first occurrence, and a label that is not in the list is ignored.
      labels.Remove(label);
    }

    #endregion
  }
}
