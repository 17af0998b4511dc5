/*
 * Writes a value into the M3Xo that PxaH.ixa1 obtains from the resolve context, under the key
 * fixed at construction; the item argument is ignored, so every item shares that one entry.
 */
using System;

namespace zxGs
{
  internal class DictionaryValueSetter<TItem, TValue> : S3tM<TItem, TValue> where TItem : class
  {
    private readonly object key;

    public DictionaryValueSetter(P3pr owner, object key) : this(owner, key, (EventHandler<E3tC>) null)
    {
    }

    public DictionaryValueSetter(P3pr owner, object key, EventHandler<E3tC> handler) : base(handler, (Type) null)
    {
      this.key = key;
      this.e3pe(owner);
    }

    protected override void SetValue(YxaD context, TItem item, TValue value)
    {
      PxaH.ixa1<M3Xo>(context)[this.key] = (object) value;
    }
  }
}
