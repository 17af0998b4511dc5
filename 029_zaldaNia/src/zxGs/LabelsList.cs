/*
 * Flattens the Labels of every owner, of any zxZu subtype, into one list of sxyv items.
 */
using zaldaNia.Graph;

namespace zxGs {
  internal class LabelsList<TOwner> : FlattenedList<sxyv, TOwner> where TOwner : zxZu {
    public LabelsList(zaldaNia.Utils.IListEnumerable<TOwner> owners) : base(owners) {
    }

    protected override zaldaNia.Utils.IListEnumerable<sxyv> GetItems(TOwner owner) {
      return owner.Labels;
    }
  }
}
