using System.Collections;
using zaldaNia.jalsaTro.Util;
using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Holds the types that are informed about cells.
  /// </summary>
  public static class CellEvents
  {
    /// <summary>
    /// Listener that is informed about created, subdivided and finalized cells.
    /// </summary>
    public interface ICellListener
    {
      void OnCellCreated(qmrahtpdiqfta createdCell);

      /// <summary>
      /// subCells is a non-generic IList, so each element has to be cast when it is read.
      /// </summary>
      void OnCellSubdivided(qmrahtpdiqfta cell, IList subCells);

      void OnCellFinalized(qmrahtpdiqfta finalizedCell);
    }
  }
}
