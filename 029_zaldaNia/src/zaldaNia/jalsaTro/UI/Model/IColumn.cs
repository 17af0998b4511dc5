using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A column in a table.
  /// </summary>
  public interface IColumn : IStripe
  {
    /// <summary>
    /// Gets the owning column.
    /// </summary>
    [CanBeNull]
    IColumn Owner { get; }

    /// <summary>
    /// Gets the child columns.
    /// </summary>
    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    IEnumerable<IColumn> Columns { get; }
  }
}
