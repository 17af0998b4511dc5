/*
 * Declares a callback for entering a cell, given the current entrance, the entered cell, their
 * common interval, all entry intervals and a context.
 */
using System.Collections;
using zaldaNia.jalsaTro.Util;
using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Handles the entrance into a cell.
  /// </summary>
  public interface IEntranceIntervalHandler
  {
    void HandleEntrance(okjbcbbjglhe currentEntrance, qmrahtpdiqfta enteredCell, ooecoattenlcniietp commonInterval, IList allEnterIntervals, omjkkdrirjdgojlon context);
  }
}
