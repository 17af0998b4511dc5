using System.Collections.Generic;
using System.Linq;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A column of a <see cref="DefaultTable"/>, made by the table (<see cref="ITable.AddColumn"/>).
  /// </summary>
  public class TableColumn : TableStripe, IColumn
  {
    /// <summary>The column that holds this one; the table's root column for a top-level column.</summary>
    public IColumn Owner
    {
      get { return OwnerStripe as IColumn; }
    }

    /// <summary>The child columns, in their order.</summary>
    public IEnumerable<IColumn> Columns
    {
      get { return ChildStripes.Cast<IColumn>(); }
    }

    /// <summary>The column's hit tests, relative to its table node (see <see cref="TableStripe.StripeVisualProvider"/>).</summary>
    public class VisualProvider : StripeVisualProvider
    {
      public VisualProvider(IColumn stripe) : base(stripe)
      {
      }
    }

    /// <summary>The column's bounds, relative to its table node.</summary>
    public class BoundsProvider : StripeBoundsProvider
    {
      public BoundsProvider(IColumn stripe) : base(stripe)
      {
      }
    }
  }
}
