/*
 * Orders edges by a rank given to the key of each edge's target node, combined with an optional
 * base comparer that decides either before or after that rank depending on keyFirst. The
 * constructor counts how many graph nodes carry each key and numbers the keys from 1 in the order
 * left by sorting them with DescendingCountComparer over those counts. PropagateKeys can later
 * give keyless inner nodes a key collected from their children, and such assigned keys take
 * precedence over the provider in GetKey.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class NodeKeyEdgeComparer : IComparer<object>
	{
		private readonly IDataProvider keyProvider;

		private NqCc assignedKeys;

		private CAMh keyOrder;

		private int nextKeyIndex;

		private bool keyFirst;

		private IComparer<object> baseComparer;

		/// <summary>
		/// Returned by GetKey in place of a null key, so all keyless nodes share one count, one
		/// rank and one map entry.
		/// </summary>
		private static readonly object NoKey = new object();

		internal NodeKeyEdgeComparer(LqyC graph, IDataProvider keyProvider, IComparer<object> baseComparer)
		{
			this.keyProvider = keyProvider;
			this.baseComparer = baseComparer;
			this.InitializeKeyOrder(graph);
		}

		internal virtual IComparer<object> GetBaseComparer()
		{
			return this.baseComparer;
		}

		internal virtual void SetBaseComparer(IComparer<object> comparer)
		{
			this.baseComparer = comparer;
		}

		internal virtual void SetKeyFirst(bool value)
		{
			this.keyFirst = value;
		}

		public virtual int Compare(object x, object y)
		{
			int result = 0;
			if (this.baseComparer != null)
			{
				result = this.baseComparer.Compare(x, y);
			}
			// With keyFirst false the base result wins and key ranks only break ties; with it true
			// the key ranks decide and the base result only breaks ties. A null base comparer
			// counts as a tie.
			if (!this.keyFirst)
			{
				if (result != 0)
				{
					return result;
				}
				object firstKey = this.GetKey(((Edge)x).Target);
				object secondKey = this.GetKey(((Edge)y).Target);
				return aA0I.a(this.GetKeyIndex(firstKey), this.GetKeyIndex(secondKey));
			}
			object key1 = this.GetKey(((Edge)x).Target);
			object key2 = this.GetKey(((Edge)y).Target);
			int keyResult = aA0I.a(this.GetKeyIndex(key1), this.GetKeyIndex(key2));
			if (keyResult != 0)
			{
				return keyResult;
			}
			return result;
		}

		internal virtual object GetKey(rAp6 node)
		{
			object key;
			// Keys stored by SetKey override the provider's key; during the constructor none are
			// stored yet, so the counting sees provider keys only.
			if (this.assignedKeys == null || this.assignedKeys.Get(node) == null)
			{
				key = this.keyProvider.Get(node);
			}
			else
			{
				key = this.assignedKeys.Get(node);
			}
			if (key == null)
			{
				return NodeKeyEdgeComparer.NoKey;
			}
			return key;
		}

		private void SetKey(rAp6 node, object key)
		{
			if (this.assignedKeys == null)
			{
				this.assignedKeys = uhOT.chOk();
			}
			this.assignedKeys.Set(node, key);
		}

		private int GetKeyIndex(object key)
		{
			if (this.keyOrder == null)
			{
				return 0;
			}
			// A key the constructor did not count gets the next free number on first use, so its
			// rank depends on the order in which comparisons meet it.
			if (this.keyOrder.Get(key) == null)
			{
				this.keyOrder.SetInt(key, this.nextKeyIndex++);
			}
			return this.keyOrder.GetInt(key);
		}

		private void InitializeKeyOrder(LqyC graph)
		{
			Lqf3 keys = new Lqf3();
			CAMh counts = uhOT.ehOg();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				object key = this.GetKey(node);
				if (counts.Get(key) != null)
				{
					counts.SetInt(key, counts.GetInt(key) + 1);
				}
				else
				{
					keys.Add(key);
					counts.SetInt(key, 1);
				}
				nodes.fj57();
			}
			Eqfc.a((IList<object>)keys, new NodeKeyEdgeComparer.DescendingCountComparer(counts));
			this.keyOrder = uhOT.ehOg();
			this.nextKeyIndex = 1;
			IIterator iterator = keys.ri();
			while (iterator.HasNext())
			{
				object key = iterator.Next();
				this.keyOrder.SetInt(key, this.nextKeyIndex++);
			}
		}

		internal virtual void PropagateKeys(rAp6 root)
		{
			Cqsf nodes = hA0t.a(root);
			Bqwq childKeys = new Bqwq();
			gqJh iterator = nodes.iqsw();
			while (iterator.vj5N())
			{
				rAp6 node = iterator.qjnJ;
				object key = this.GetKey(node);
				if (key == NodeKeyEdgeComparer.NoKey)
				{
					// A keyless node takes a key only if XApW() is above 0 and exactly one entry
					// was collected for it from its children by the time hA0t.a's list reaches it;
					// it then reports that key to its own parent, so a key can climb further only
					// if children come before parents in that list.
					if (node.XApW() > 0 && childKeys.ContainsKey(node))
					{
						oqwb keys = (oqwb)childKeys[node];
						if (keys.Count == 1)
						{
							object commonKey = keys.ri().Next();
							this.SetKey(node, commonKey);
							this.AddKeyToParent(node, commonKey, childKeys);
						}
					}
				}
				else
				{
					this.AddKeyToParent(node, key, childKeys);
				}
				iterator.fj57();
			}
		}

		private void AddKeyToParent(rAp6 node, object key, Bqwq childKeys)
		{
			// A node with YAp5() of 0, which RootedTree treats as a root, has no parent here, so
			// its key is not passed on.
			rAp6 parent = node.YAp5() > 0 ? node.CApn.Source : null;
			if (parent != null)
			{
				if (!childKeys.ContainsKey(parent))
				{
					childKeys[parent] = new oqwb();
				}
				((oqwb)childKeys[parent]).Add(key);
			}
		}

		private sealed class DescendingCountComparer : IComparer<object>
		{
			private readonly CAMh counts;

			public DescendingCountComparer(CAMh counts)
			{
				this.counts = counts;
			}

			public int Compare(object x, object y)
			{
				return -aA0I.a(this.counts.GetInt(x), this.counts.GetInt(y));
			}
		}
	}
}
