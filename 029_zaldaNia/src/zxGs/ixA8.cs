/*
 * Exposes a label list as IListEnumerable and adds qxAa and rxAf to add and remove labels. The
 * constructor stores the given list itself rather than a copy, so changes made through either
 * reference show up in both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zxGs;

/// <summary>
/// A modifiable list of labels that can be enumerated as an <see cref="IListEnumerable{T}"/>.
/// </summary>
internal class ixA8 : IListEnumerable<sxyv>
{
  private readonly IList<sxyv> labels;

  /// <summary>
  /// A null list is rejected. The parameterless constructor supplies a fresh empty List instead.
  /// </summary>
  public ixA8([Fxfb] IList<sxyv> labels)
  {
    if (labels == null)
    {
      throw new ArgumentNullException("labels");
    }
    this.labels = labels;
  }

  public ixA8() : this(new List<sxyv>())
  {
  }

  public int Count => labels.Count;

  public sxyv this[int index] => labels[index];

  public void qxAa(sxyv label)
  {
    labels.Add(label);
  }

  public IEnumerator<sxyv> GetEnumerator()
  {
    return labels.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return labels.GetEnumerator();
  }

  public void rxAf(sxyv label)
  {
    labels.Remove(label);
  }
}
