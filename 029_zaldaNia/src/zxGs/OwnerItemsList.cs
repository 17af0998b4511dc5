/*
 * Flattens the S0yk items of every Lx9w owner into one list of YxZ2 items, in owner order.
 */
using zaldaNia.Graph;

namespace zxGs {
  internal class OwnerItemsList<TOwner> : FlattenedList<YxZ2, TOwner> where TOwner : Lx9w {
    public OwnerItemsList(zaldaNia.Utils.IListEnumerable<TOwner> owners) : base(owners) {
    }

    protected override zaldaNia.Utils.IListEnumerable<YxZ2> GetItems(TOwner owner) {
      return owner.S0yk;
    }
  }
}
