/*
 * Bucket priority queue for the nodes of a graph with integer priorities. Gqsa holds one Qqs8
 * bucket per priority, ordered by key, with consecutive keys from first to last. Each node has two
 * map entries: sqsL points at its cell inside its bucket, and dqsn at its bucket's cell in Gqsa.
 * Priority changes move a node one bucket at a time through b and c. Insertion extends the bucket
 * range at either end as needed, and pops first discard empty buckets at their end.
 */
namespace qAP9
{
	class cqst : lqnD
	{
		/// <summary>
		/// cell for each node points to the corresponding int-item
		/// </summary>
		internal NqCc sqsL;

		/// <summary>
		/// cell for each node points to its int-list
		/// </summary>
		internal NqCc dqsn;

		internal zaldaNia.Algorithms.Graph fqss;

		/// <summary>
		/// used to implement bucket-structure, int-lists or "real" buckets
		/// </summary>
		internal qqOh Gqsa;

		/// <summary>
		/// number of queued nodes
		/// </summary>
		internal int yqsD;

		/// <summary>
		/// create an empty queue for the nodes of the graph
		/// </summary>
		public cqst(zaldaNia.Algorithms.Graph graph)
		{
			fqss = graph;
			sqsL = graph.IjbT();
			dqsn = graph.IjbT();
			Gqsa = new qqOh();
			yqsD = 0;
		}

		/// <summary>
		/// create a queue filled with the nodes of the graph, using the
		/// priorities of the given map
		/// </summary>
		public cqst(zaldaNia.Algorithms.Graph graph, IDataProvider nodeMap, int minlevel, int maxlevel) : this
			(graph, nodeMap, minlevel, maxlevel, null)
		{
		}

		public cqst(zaldaNia.Algorithms.Graph graph, IDataProvider nodeMap, int minlevel, int maxlevel, IDataProvider
			preMap) : this(graph)
		{
			a(nodeMap, minlevel, maxlevel, preMap);
		}

		internal virtual void a(IDataProvider map, int minlevel, int maxlevel, IDataProvider preMap)
		{
			int i;
			// One bucket is created per level from minlevel to maxlevel: levels 2 to 5 give four
			// buckets, and a node with priority 4 goes into array[2]. Every included node's
			// priority must lie in that range, or the index fails.
			Qqs8[] array = new Qqs8[maxlevel - minlevel + 1];
			for (i = minlevel; i <= maxlevel; i++)
			{
				array[i - minlevel] = new Qqs8(i);
			}
			rAp6 value;
			gqJh nodes = fqss.Vjbm();
			while (nodes.vj5N())
			{
				value = nodes.qjnJ;
				if (preMap == null || preMap.GetBool(value))
				{
					sqsL.Set(value, array[map.GetInt(value) - minlevel].bqOR(value));
					yqsD++;
				}
				nodes.fj57();
			}
			gqJh bucketNodes;
			for (i = 0; i < array.Length; i++)
			{
				Qqs8 bucket = array[i];
				// Buckets are attached only after all nodes are placed, so each node's bucket cell
				// can be recorded in one pass per bucket, in ascending key order.
				HhGx bucketCell = Gqsa.XqOG(bucket);
				bucketNodes = bucket.iqsw();
				while (bucketNodes.vj5N())
				{
					value = bucketNodes.qjnJ;
					dqsn.Set(value, bucketCell);
					bucketNodes.fj57();
				}
			}
		}

		public virtual void fjny()
		{
			fqss.Djb6(dqsn);
			fqss.Djb6(sqsL);
		}

		/// <summary>
		/// check if there exists no element in the priority queue
		/// </summary>
		public virtual bool dr
		{
			get
			{
				return yqsD == 0;
			}
		}

		public virtual bool vjn8(rAp6 v)
		{
			return null != dqsn.Get(v);
		}

		public virtual int a()
		{
			return yqsD;
		}

		public virtual void BjnI(rAp6 v, int updatedPriority)
		{
			yqsD++;
			if (Gqsa.kqOp())
			{
				Qqs8 first = new Qqs8(updatedPriority);
				a(Gqsa.bqOR(first), first.XqOG(v), v);
				return;
			}
			Qqs8 bucket = (Qqs8)Gqsa.HqOL;
			// Below the lowest key, new buckets are added in front one key apart until the
			// priority is reached. With a first key of 5 and a priority of 3, buckets 4 and 3 are
			// added, and the node goes into the front one.
			if (bucket.a() > updatedPriority)
			{
				while (bucket.a() > updatedPriority)
				{
					bucket = new Qqs8(bucket.a() - 1);
					Gqsa.bqOR(bucket);
				}
				a(Gqsa.kqOD, bucket.XqOG(v), v);
				return;
			}
			bucket = (Qqs8)Gqsa.AqOs;
			if (bucket.a() < updatedPriority)
			{
				while (bucket.a() < updatedPriority)
				{
					bucket = new Qqs8(bucket.a() + 1);
					Gqsa.XqOG(bucket);
				}
				a(Gqsa.TqOI, bucket.XqOG(v), v);
				return;
			}
			// Otherwise the priority lies within the existing range, and the scan relies on keys
			// being consecutive to find a bucket with exactly this key.
			HhGx cell = Gqsa.kqOD;
			while (cell != null)
			{
				bucket = (Qqs8)cell.AhGX;
				if (bucket.a() == updatedPriority)
				{
					break;
				}
				cell = cell.ShGg();
			}
			a(cell, bucket.XqOG(v), v);
		}

		/// <summary>
		/// internal method to insert into int-lists or buckets
		/// </summary>
		private void a(HhGx bucketController, HhGx elementController, rAp6 node)
		{
			sqsL.Set(node, elementController);
			dqsn.Set(node, bucketController);
		}

		public virtual void Yjnf(rAp6 node, int updatedPriority)
		{
			int currentPriority = ((Qqs8)((HhGx)dqsn.Get(node)).AhGX).a();
			// The node moves one bucket down per step, so lowering 7 to 4 calls c three times; a
			// value that is not lower changes nothing.
			while (updatedPriority < currentPriority)
			{
				c(node);
				currentPriority--;
			}
		}

		public virtual int BjnZ(rAp6 node)
		{
			return ((Qqs8)((HhGx)dqsn.Get(node)).AhGX).a();
		}

		public virtual void a(rAp6 node, int updatedPriority)
		{
			int currentPriority = ((Qqs8)((HhGx)dqsn
				.Get(node)).AhGX).a();
			while (updatedPriority > currentPriority)
			{
				b(node);
				currentPriority++;
			}
		}

		/// <summary>
		/// returns next element in priority queue
		/// </summary>
		public virtual rAp6 du
		{
			get
			{
				// Empty buckets left behind by removals and moves are dropped from the front
				// before the first node is read.
				while (((Cqsf)Gqsa.HqOL).kqOp())
				{
					Gqsa.WqO9();
				}
				return ((Cqsf)Gqsa.HqOL).CqsZ();
			}
		}

		public virtual void ljnD()
		{
			Gqsa.Clear();
			yqsD = 0;
		}

		public virtual void a(rAp6 node)
		{
			HhGx elementCell = (HhGx)sqsL.Get(node);
			HhGx bucketCell = (HhGx)dqsn.Get(node);
			sqsL.Set(node, null);
			dqsn.Set(node, null);
			((Cqsf)bucketCell.AhGX).WqOM(elementCell);
			yqsD--;
		}

		public virtual rAp6 ojnw()
		{
			return b();
		}

		public virtual rAp6 b()
		{
			while (((Cqsf)Gqsa.HqOL).kqOp())
			{
				Gqsa.WqO9();
			}
			yqsD--;
			rAp6 node = (rAp6)((Cqsf)Gqsa.HqOL)
				.GqsS();
			dqsn.Set(node, null);
			sqsL.Set(node, null);
			return node;
		}

		public virtual rAp6 c()
		{
			while (((Cqsf)Gqsa.AqOs).kqOp())
			{
				Gqsa.NqOT();
			}
			yqsD--;
			rAp6 node = (rAp6)((Cqsf)Gqsa.AqOs).GqsS();
			dqsn.Set(node, null);
			sqsL.Set(node, null);
			return node;
		}

		public virtual void b(rAp6 node)
		{
			HhGx elementCell = (HhGx)sqsL.Get(node);
			HhGx bucketCell = (HhGx)dqsn.Get(node);
			Qqs8 bucket = (Qqs8)bucketCell.AhGX;
			Cqsf target;
			HhGx nextCell = bucketCell.ShGg();
			// Without a next bucket, a new one with key + 1 is appended. Otherwise the next bucket
			// becomes the target, and it has that key because neighbouring keys differ by one.
			if (nextCell == null)
			{
				target = new Qqs8(bucket.a() + 1);
				dqsn.Set(node, Gqsa.XqOG(target));
			}
			else
			{
				target = (Cqsf)nextCell.AhGX;
				dqsn.Set(node, nextCell);
			}
			bucket.WqOM(elementCell);
			sqsL.Set(node, target.bqOR(node));
		}

		public virtual void c(rAp6 node)
		{
			HhGx elementCell = (HhGx)sqsL.Get(node);
			HhGx bucketCell = (HhGx)dqsn.Get(node);
			Qqs8 bucket = (Qqs8)bucketCell.AhGX;
			Cqsf target;
			HhGx previousCell = bucketCell.dhG5();
			if (previousCell == null)
			{
				// This mirrors b(node): when no bucket precedes, a new bucket with key - 1 goes in
				// front.
				target = new Qqs8(bucket.a() - 1);
				dqsn.Set(node, Gqsa.bqOR(target));
			}
			else
			{
				target = (Cqsf)previousCell.AhGX;
				dqsn.Set(node, previousCell);
			}
			bucket.WqOM(elementCell);
			sqsL.Set(node, target.bqOR(node));
		}

		/// <summary>
		/// bucket of nodes sharing one priority
		/// </summary>
		internal class Qqs8 : Cqsf
		{
			internal int JqsI;

			internal Qqs8(int key) : base()
			{
				JqsI = key;
			}

			internal virtual int a()
			{
				return JqsI;
			}
		}
	}
}
