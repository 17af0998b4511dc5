using System.Collections.Generic;
using System.Linq;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A row of a <see cref="DefaultTable"/>, made by the table (<see cref="ITable.AddRow"/>).
  /// </summary>
  public class TableRow : TableStripe, IRow
  {
    /// <summary>The row that holds this one; the table's root row for a top-level row.</summary>
    public IRow Owner
    {
      get { return OwnerStripe as IRow; }
    }

    /// <summary>The child rows, in their order.</summary>
    public IEnumerable<IRow> Rows
    {
      get { return ChildStripes.Cast<IRow>(); }
    }

    /// <summary>The row's hit tests, relative to its table node (see <see cref="TableStripe.StripeVisualProvider"/>).</summary>
    public class VisualProvider : StripeVisualProvider
    {
      public VisualProvider(IRow stripe) : base(stripe)
      {
      }
    }

    /// <summary>The row's bounds, relative to its table node.</summary>
    public class BoundsProvider : StripeBoundsProvider
    {
      public BoundsProvider(IRow stripe) : base(stripe)
      {
      }
    }
  }
}
