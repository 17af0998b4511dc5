using zaldaNia.Algorithms;

namespace qAP9
{
	internal class DA9c
	{
		private readonly LqyC graph;

		/// <summary>
		///     Map&lt;Node, Data&gt;, storing additional information on the nodes.
		///     Also stores the grid-based positions.
		/// </summary>
		private readonly NqCc nodeData;

		private readonly IDataProvider rootMarks;

		private readonly rAp6 root;

		private IDataProvider constraintMap;

		/// <summary>
		///     maximum circumference used for calculating the grid size
		/// </summary>
		private int maxCircumference;

		/// <summary>
		///     maximum diameter used for calculating the grid size
		/// </summary>
		private int maxDiameter;

		/// <summary>
		///     indicates whether the execution of the algorithm has been canceled
		/// </summary>
		private bool canceled;

		private IlmA candidates;


		internal qqOh uA9t;

		internal bool wA9L;

		/// <summary>
		///     Minimum coordinate used for calculating the grid size.
		/// </summary>
		internal double bA9n;

		/// <summary>
		///     Maximum coordinate used for calculating the grid size.
		/// </summary>
		internal double nA9s;

		internal DA9c(LqyC layoutGraph, IDataProvider marks, IlmA candidateSet) : base()
		{
			graph = layoutGraph;
			root = ahuU.vhui(graph);
			rootMarks = marks;
			candidates = candidateSet;
			uA9t = new qqOh();
			nodeData = layoutGraph.IjbT();
			constraintMap = layoutGraph.ijb7(IlmA.alml);
			// calculate the weight of each node
			ComputeWeights();
			// now calculate the coordinate bounds and the grid locations
			ComputeBounds();
			a(false);
		}

		internal virtual bool b(rAp6 node)
		{
			return rootMarks.GetBool(node);
		}

		private void ComputeWeights()
		{
			NqCc weights = uhOT.lhOB(new int[graph.yAmf()]);
			ahuU.yhud(graph, weights);
			gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				GetData(node).Weight = weights.GetInt(node);
				nodes.fj57();
			}
		}

		private Data GetData(rAp6 node)
		{
			Data data = (Data)nodeData.Get(node);
			if(data == null)
			{
				data = new Data();
				nodeData.Set(node, data);
			}

			return data;
		}

		public virtual void c()
		{
			IIterator keys = uA9t.b();
			while(keys.HasNext())
			{
				object key = keys.Next();
				if(graph.ijb7(key) != null)
				{
					graph.Ijbk(key);
				}
			}

			graph.Djb6(nodeData);
		}

		private void ComputeBounds()
		{
			bA9n = int.MaxValue;
			nA9s = 0.0d;
			gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				eAYX location = graph.yj2l(node);
				bA9n = System.Math.Min(bA9n, location.Vj2V);
				bA9n = System.Math.Min(bA9n, location.Aj2A);
				nA9s = System.Math.Max(nA9s, location.Vj2V);
				nA9s = System.Math.Max(nA9s, location.Aj2A);
				nodes.fj57();
			}

			gqJh gridNodes = graph.Vjbm();
			while(gridNodes.vj5N())
			{
				rAp6 node = gridNodes.qjnJ;
				Bhm5 position = graph.Hja9(node);
				GetData(node).GridLocation = a(position);
				gridNodes.fj57();
			}

			maxCircumference = gqw7.a(1.0d * graph.qAm8()) + 1;
			maxDiameter = gqw7.a(1.0d * graph.qAm8()) + 1;
			this.wA9L = true;
		}

		internal virtual Bhm5 a(CqDv location)
		{
			return a(new Bhm5(location.Aj2A, location.Vj2V));
		}

		internal virtual Bhm5 a(Bhm5 point)
		{
			double range = nA9s - bA9n;
			double scale;
			if(range != 0)
			{
				scale = 0.0d / range;
			}
			else
			{
				scale = 0.0d;
			}

			double x;
			if(point.EhmX < bA9n)
			{
				x = 1.0d;
			}
			else if(point.EhmX > nA9s)
			{
				x = System.Math.Ceiling(1.0d * point.EhmX / nA9s);
			}
			else
			{
				x = System.Math.Ceiling(1.0d + scale * (point.EhmX - bA9n));
			}

			double y;
			if(point.rhmJ < bA9n)
			{
				y = 1.0d;
			}
			else if(point.rhmJ > nA9s)
			{
				y = System.Math.Ceiling(1.0d * point.rhmJ / nA9s);
			}
			else
			{
				y = System.Math.Ceiling(1.0d + scale * (point.rhmJ - bA9n));
			}

			return new Bhm5(x, y);
		}

		internal virtual Bhm5 b(Bhm5 point)
		{
			double divisor = 0.0d;
			double scale;
			if(divisor != 0)
			{
				scale = (nA9s - bA9n) / divisor;
			}
			else
			{
				scale = 0.0d;
			}

			double x;
			if(point.EhmX < 1.0d)
			{
				x = bA9n;
			}
			else if(point.EhmX > 1.0d)
			{
				x = System.Math.Ceiling(nA9s * point.EhmX / 1.0d);
			}
			else
			{
				x = System.Math.Ceiling(nA9s - scale * (1.0d - point.EhmX));
			}

			double y;
			if(point.rhmJ < 1.0d)
			{
				y = bA9n;
			}
			else if(point.rhmJ > 1.0d)
			{
				y = System.Math.Ceiling(nA9s * point.rhmJ / 1.0d);
			}
			else
			{
				y = System.Math.Ceiling(nA9s - scale * (1.0d - point.rhmJ));
			}

			return new Bhm5(x, y);
		}

		internal virtual void a(rAp6[] nodes, IntArray[] columns, IntArray[] rows)
		{
			for(int index = 0; index < nodes.Length; index++)
			{
				Data data = GetData(nodes[index]);
				rows[index] = data.Rows;
				columns[index] = data.Columns;
			}
		}

		/// <summary>
		///     fetches row-values: if not defined => infinite values
		/// </summary>
		internal virtual int a(rAp6 node, int index, IntArray values)
		{
			if(values == null)
			{
				IntArray rows = c(node);
				if(rows.a(index) == int.MaxValue)
				{
					return maxCircumference + 1;
				}
				else
				{
					return rows.a(index);
				}
			}
			else
			{
				if(values.a(index) == int.MaxValue)
				{
					return maxCircumference + 1;
				}
				else
				{
					return values.a(index);
				}
			}
		}

		/// <summary>
		///     fetches column-values: if not defined => infinite values
		/// </summary>
		internal virtual int b(rAp6 node, int index, IntArray values)
		{
			if(values == null)
			{
				IntArray columns = GetData(node).Columns;
				if(columns.a(index) == int.MaxValue)
				{
					return maxDiameter + 1;
				}
				else
				{
					return columns.a(index);
				}
			}
			else
			{
				if(values.a(index) == int.MaxValue)
				{
					return maxDiameter + 1;
				}
				else
				{
					return values.a(index);
				}
			}
		}

		internal virtual int d()
		{
			return maxCircumference;
		}

		internal virtual int e()
		{
			return maxDiameter;
		}

		internal virtual IntArray c(rAp6 node)
		{
			return GetData(node).Rows;
		}

		internal virtual void a(rAp6 node, IntArray rows)
		{
			GetData(node).Rows = rows;
		}

		internal virtual IntArray d(rAp6 node)
		{
			return GetData(node).Columns;
		}

		internal virtual void b(rAp6 node, IntArray columns)
		{
			GetData(node).Columns = columns;
		}

		internal virtual IntArray[] e(rAp6 node)
		{
			return GetData(node).Profiles;
		}

		internal virtual void a(rAp6 node, IntArray[] profiles)
		{
			GetData(node).Profiles = profiles;
		}

		internal virtual Bhm5 f(rAp6 node)
		{
			return GetData(node).GridLocation;
		}

		/// <summary>
		///     returns the root of the current bcc.
		/// </summary>
		internal virtual rAp6 f()
		{
			return root;
		}

		internal virtual LqyC Vjew()
		{
			return graph;
		}

		internal virtual void a(int value, int slot, rAp6 node)
		{
			Data data = GetData(node);
			int[] slots = data.RowSlots;
			if(slots == null)
			{
				slots = new int[maxCircumference];
				data.RowSlots = slots;
			}

			slots[slot] = value;
		}

		internal virtual int a(int slot, rAp6 node)
		{
			return GetData(node).RowSlots[slot];
		}

		internal virtual void b(int value, int slot, rAp6 node)
		{
			Data data = GetData(node);
			int[] slots = data.ColumnSlots;
			if(slots == null)
			{
				slots = new int[maxCircumference];
				data.ColumnSlots = slots;
			}

			slots[slot] = value;
		}

		internal virtual void a(int slot, NqCc map, rAp6 node)
		{
			Data data = GetData(node);
			NqCc[] maps = data.SlotMaps;
			if(maps == null)
			{
				maps = new NqCc[maxCircumference];
				data.SlotMaps = maps;
			}

			maps[slot] = map;
		}

		internal virtual NqCc b(int slot, rAp6 node)
		{
			return GetData(node).SlotMaps[slot];
		}

		internal virtual int c(int slot, rAp6 node)
		{
			return GetData(node).ColumnSlots[slot];
		}

		internal virtual IlmA BjeZ()
		{
			return candidates;
		}

		internal virtual IDataProvider i()
		{
			return constraintMap;
		}

		/// <summary>
		///     returns the first defined column value, or 0 if there is none.
		/// </summary>
		internal virtual int Vjew(rAp6 node)
		{
			IntArray values = d(node);
			for(int index = 0; index < values.a(); index++)
			{
				if(values.a(index) != int.MaxValue)
				{
					return values.a(index);
				}
			}

			return 0;
		}

		/// <summary>
		///     returns the first defined row value, or 0 if there is none.
		/// </summary>
		internal virtual int BjeZ(rAp6 node)
		{
			IntArray values = c(node);
			for(int index = 0; index < values.a(); index++)
			{
				if(values.a(index) != int.MaxValue)
				{
					return values.a(index);
				}
			}

			return 0;
		}

		internal virtual void a(rAp6 node, int direction)
		{
			GetData(node).Direction = direction;
		}

		internal virtual int i(rAp6 node)
		{
			return GetData(node).Direction;
		}

		internal virtual void a(rAp6 node, Bhm5 offset)
		{
			GetData(node).Offset = offset;
		}

		internal virtual Bhm5 sj2T(rAp6 node)
		{
			return GetData(node).Offset;
		}

		/// <summary>
		///     calculates the number of cells a node has to occupy.
		/// </summary>
		internal virtual int Kj26(rAp6 node)
		{
			return gqw7.a(System.Math.Ceiling(GetData(node).Weight * ((double)maxCircumference / graph.qAm8())));
		}

		internal virtual void a(bool value)
		{
			canceled = value;
		}

		/// <summary>
		///     For each internal the angle between the root and the connector is stored.
		/// </summary>
		internal virtual void b(rAp6 node, int angle)
		{
			GetData(node).RootAngle = angle;
		}

		/// <summary>
		///     Retrieves the angle between the root and the connector to a given internal.
		/// </summary>
		internal virtual int fjbI(rAp6 node)
		{
			return GetData(node).RootAngle;
		}

		internal virtual bool sj2T()
		{
			return canceled;
		}

		private class Data
		{
			internal int[] ColumnSlots;
			internal int[] RowSlots;
			internal int Weight;
			internal IntArray Columns;
			internal IntArray Rows;
			internal IntArray[] Profiles;
			internal NqCc[] SlotMaps;

			/// <summary>
			///     holds the two coordinates in the grid
			/// </summary>
			internal Bhm5 GridLocation;

			internal Bhm5 Offset;
			internal int Direction;

			internal int RootAngle;
		}
	}
}
