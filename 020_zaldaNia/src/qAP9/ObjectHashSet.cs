/*
 * Set of objects kept as the keys of an ObjectHashMap, each mapped to one shared sentinel value,
 * with add, remove and lookup delegated to the map.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class ObjectHashSet : Hqfh, System.ICloneable
	{
		public ObjectHashSet() {
		  map = new ObjectHashMap();
		}

		public ObjectHashSet(System.Collections.Generic.ICollection<object> b) {
		  map = new ObjectHashMap();
		  ro(b);
		}

		public ObjectHashSet(int b) {
		  map = new ObjectHashMap(b);
		}

		public ObjectHashSet(int b, float c)
		{
		  map = new ObjectHashMap(b, c);
		}

		public override bool Add(object o) {
		  // The previous value equals Present only when the key was already stored, so a duplicate
		  // yields false.
		  return !(map.r4(o, Present) == Present);
		}

		public override void Clear() {
		  map.Clear();
		}

		public override bool Contains(object b) {
		  return map.ContainsKey(b);
		}

		public override bool rr()
		{
			return map.r1();
		}

		public override IIterator ri()
		{
			return CollectionUtil.GetIterator<object>(map.Keys);
		}

		public override bool Remove(object o) {
		  // Add stores the non-null Present, so a non-null result means a key was removed.
		  return map.r5(o) != null;
		}

		public override int Count
		{
			get
			{
				return map.Count;
			}
		}

		public virtual object Clone() {
		  ObjectHashSet copy = (ObjectHashSet)MemberwiseClone();
		  // The map is cloned too, so the copy does not share buckets.
		  copy.map = (ObjectHashMap)map.Clone();
		  return copy;
		}

		private static readonly object Present = new object();

		private ObjectHashMap map;
	}
}
