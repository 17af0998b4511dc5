using jh6;
using zaldaNia.Graph;

namespace Viewer {
  /// <summary>
  /// Provides additional information about selection events.
  /// </summary>
  /// <typeparam name="TSelection">The type of the selection model.</typeparam>
  public class GraphModelManagerSelectionEventArgs<TSelection> : RhxI where TSelection : mhE5 {
    /// <summary>
    /// Written only through the private setter, so after construction the selection cannot be
    /// swapped by handlers.
    /// </summary>
    private sGpN<TSelection> selection;

    /// <summary>
    /// Gets the selection model.
    /// </summary>
    [Lh03]
    public sGpN<TSelection> Selection {
      get { return this.selection; }
      private set { this.selection = value; }
    }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="context">The context of the graph model.</param>
    /// <param name="selection">The selection model.</param>
    /// <seealso cref="Selection"/>
    public GraphModelManagerSelectionEventArgs([Lh03] qhNH context, [Lh03] sGpN<TSelection> selection)
      : base(context) {
      // Assigned through the property rather than the field, so any logic later added to the
      // setter also runs here.
      this.Selection = selection;
    }
  }
}
