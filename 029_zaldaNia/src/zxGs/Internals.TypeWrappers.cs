/*
 * Wraps an ICollection of GxZi behind get, set and add methods, so items can be added through the
 * wrapper.
 */
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zxGs
{
#pragma warning restore 1591
  class SelectionWrapper : Wx9c
  {
#pragma warning restore 1591
    private ICollection<GxZi> selection;
    /// <summary>
    /// CollectionType: ICollection
    /// </summary>
    public ICollection<GxZi> GetSelection()
    {
      return this.selection;
    }
    /// CollectionType: ICollection
    public void SetSelection(ICollection<GxZi> selection)
    {
      // Keeps the reference as given, so Add changes the caller's own collection.
      this.selection = (selection);
    }
    /// CollectionType: ICollection
    public SelectionWrapper([Fxfb] ICollection<GxZi> selection)
    {
      
      SetSelection(selection);
    }
    /// <summary>
    /// Wrapped method <b>Add</b>
    /// </summary>
    /// <param name="item">item</param>
    public void Add([Fxfb] GxZi item)
    {
      // Adds to whichever collection SetSelection stored last.
      this.GetSelection().Add(item);
    }
  }
}
