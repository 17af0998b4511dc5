using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Router.Polyline{public static class PolylineCellEvents{public interface ICellListener{void OnCellCreated(PolylineCell createdCell);void OnCellSplit(PolylineCell cell,zaldaNia.jalsaTro.Util.IList subCells);void OnCellFinalized(PolylineCell finalizedCell);}}}
