/*
 * Declares the selection model for table stripes, with separate row and column selections, flags
 * that allow mixed or cross-table selection, and an observable collection of selected stripes.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface ITableSelection : ISelectionModel<IStripe> {
    [NotNull]
    ISelectionModel<TableRow> SelectedRows { get; }
    [NotNull]
    ISelectionModel<TableColumn> SelectedColumns { get; }
    bool MixedSelectionAllowed { get; set; }
    bool CrossTableSelectionAllowed { get; set; }

    [NotNull]
    IObservableCollection<IStripe> SelectedStripes { get; }
  }
}
