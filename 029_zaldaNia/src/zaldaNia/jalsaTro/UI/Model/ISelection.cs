using System;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The selection of the items of a graph.
  /// </summary>
  public interface ISelection : ISelectionModel<IModelItem>
  {
    /// <summary>
    /// Each typed view filters the overall selection down to one kind of item.
    /// </summary>
    [NotNull]
    ISelectionModel<INode> SelectedNodes { get; }

    [NotNull]
    ISelectionModel<ILabel> SelectedLabels { get; }

    [NotNull]
    ISelectionModel<IEdge> SelectedEdges { get; }

    [NotNull]
    ISelectionModel<IPort> SelectedPorts { get; }

    [NotNull]
    ISelectionModel<IBend> SelectedBends { get; }
  }

  /// <summary>
  /// The selection of the stripes of a table.
  /// </summary>
  public interface ITableSelection : ISelectionModel<IStripe>
  {
    [NotNull]
    ISelectionModel<ITableRow> SelectedRows { get; }

    [NotNull]
    ISelectionModel<IStripeGroup> SelectedColumns { get; }

    /// <summary>
    /// When false, rows and columns cannot be selected at the same time.
    /// </summary>
    bool MixedSelectionAllowed { get; set; }

    /// <summary>
    /// When false, the selection is limited to stripes of a single table.
    /// </summary>
    bool CrossTableSelectionAllowed { get; set; }

    [NotNull]
    IStripeSelection<IStripe> SelectedStripes { get; }
  }

  /// <summary>
  /// Enumerates the parts of a stripe that can be hit.
  /// </summary>
  [Flags]
  public enum StripeHitPart
  {
    None = 0,
    Stripe = 1,
    LeadingHeader = 2,
    TrailingHeader = 4,
    /// <summary>
    /// Header is LeadingHeader | TrailingHeader (2 + 4 = 6), so a test against Header matches
    /// either header.
    /// </summary>
    Header = 6,
    NearBorder = 8,
    FarBorder = 16,
    /// <summary>
    /// All is the union of every flag: 1 + 2 + 4 + 8 + 16 = 31.
    /// </summary>
    All = 31
  }
}
