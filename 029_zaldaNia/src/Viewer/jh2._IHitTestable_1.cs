using jh6;
using zaldaNia.Graph;

namespace Viewer
{
  /// <summary>
  /// Event arguments that carry an item together with its item types and a detail.
  /// </summary>
  public class ItemTypesEventArgs : GhD1<mhE5>
  {
    private GraphItemTypes itemTypes;
    private System.EventArgs detail;

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="itemTypes">The item types.</param>
    /// <param name="detail">The detail.</param>
    public ItemTypesEventArgs([Lh03] mhE5 item, GraphItemTypes itemTypes, [Lh03] System.EventArgs detail)
      : base(item)
    {
      // Item types are stored through a private setter method, so only the constructor decides
      // which kinds this event refers to.
      this.SetItemTypes(itemTypes);
      this.Detail = detail;
    }

    /// <summary>
    /// Gets the item types.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public GraphItemTypes GetItemTypes()
    {
      return this.itemTypes;
    }

    /// <summary>
    /// Private, so handlers can read the item types but never change them after construction.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private void SetItemTypes(GraphItemTypes itemTypes)
    {
      this.itemTypes = itemTypes;
    }

    /// <summary>
    /// Gets the detail.
    /// </summary>
    [Lh03]
    public System.EventArgs Detail
    {
      get { return detail; }

      // Private setter keeps the detail fixed to the value passed to the constructor.
      private set { detail = value; }
    }
  }
}
