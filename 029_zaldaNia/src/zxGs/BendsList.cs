/*
 * Flattens the Bends of every txO9 owner into one list of WxLX items.
 */
using zaldaNia.Graph;

namespace zxGs {
  internal class BendsList : FlattenedList<WxLX, txO9> {
    public BendsList(zaldaNia.Utils.IListEnumerable<txO9> owners) : base(owners) {
    }

    protected override zaldaNia.Utils.IListEnumerable<WxLX> GetItems(txO9 owner) {
      return owner.Bends;
    }
  }
}
