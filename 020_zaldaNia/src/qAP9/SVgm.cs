/*
 * Collects layout constraints on graph nodes as deferred command objects, then replays them onto a
 * newly built XV51 model. The public constraint methods only append a cVgr command to TVgp. No
 * model exists until HjoZ creates one from the registered items, gives it the interrupt handler,
 * and runs each queued command in order through vjWO, followed by the stored horizontal and
 * vertical values and the tuqA hook. Items must be registered through d(lqaY) before that, because
 * every command resolves its nodes to items through nodeMap only at replay time. d(lqaY) also
 * walks the node hierarchy, updating per-item flags and enqueuing spacing commands for groups.
 */
using System;

namespace qAP9
{
	internal abstract class SVgm : RVdK
	{
		/// <summary>
		/// Queue of cVgr commands, replayed in insertion order by HjoZ; filled by the public
		/// constraint methods and by ConstrainGroupChildren.
		/// </summary>
		protected lqaY TVgp;

		/// <summary>
		/// Maps a node key to its registered mA3b item; filled in a(mA3b) and read by each command
		/// when it is replayed.
		/// </summary>
		private readonly Vqa3 nodeMap;

		/// <summary>
		/// Optional per-node boolean provider; when it is null, every group node gets false in
		/// ProcessNode.
		/// </summary>
		private IDataProvider groupFlagMap;

		/// <summary>
		/// All registered items in registration order; HjoZ prepares each one with kj27 and builds
		/// the model from this list.
		/// </summary>
		protected lqaY NVgF;

		/// <summary>
		/// Supplies the fhpl value per node that KeepSpacingCommand measures distances from.
		/// </summary>
		protected IDataProvider iVg0;

		protected LqyC SVg6;

		private double horizontalValue;

		private double verticalValue;

		/// <summary>
		/// Handed to each model HjoZ creates, so set it before building the model.
		/// </summary>
		private XV51.AV5S interruptHandler;

		/// <summary>
		/// When true, d(lqaY) links each child item to its parent item through ujW3 before
		/// processing roots.
		/// </summary>
		protected bool gVgT = true;

		protected SVgm(LqyC b, IDataProvider e, IDataProvider f)
		{
			TVgp = new lqaY();
			nodeMap = new Vqa3();
			groupFlagMap = null;
			NVgF = new lqaY();
			iVg0 = e;
			SVg6 = b;
			groupFlagMap = f;
		}

		/// <summary>
		/// Passes the graph and this instance to the given object; a null argument is ignored.
		/// </summary>
		public virtual void a(SVJe A_0)
		{
			if (A_0 != null)
			{
				A_0.a(SVg6, this);
			}
		}

		public virtual void pjWu()
		{
			HjoZ().f();
		}

		/// <summary>
		/// Only stored; HjoZ applies these after all commands, so a change affects only models
		/// built afterwards.
		/// </summary>
		public virtual void gjWl(double b, double e)
		{
			horizontalValue = b;
			verticalValue = e;
		}

		public virtual double ab()
		{
			return horizontalValue;
		}

		public virtual double ac()
		{
			return verticalValue;
		}

		/// <summary>
		/// Like every constraint method down to ejWj, this only enqueues a command. Its nodes are
		/// resolved to items when HjoZ replays the queue, not now.
		/// </summary>
		public virtual void h5(Cqsf b)
		{
			TVgp.a(new NodeSetCommand(this, b));
		}

		public virtual void xjWH(rAp6 b, rAp6 e, double f, sbyte g)
		{
			TVgp.a(new NodePairCommand(this, b, e, f, g));
		}

		public virtual void BjWh()
		{
			TVgp.a(new GroupBoundsCommand(SVg6));
		}

		public virtual void KjWR(bool b)
		{
			gVgT = b;
		}

		public virtual void ljoz(Cqsf b, double e, double f)
		{
			TVgp.a(new PositionCommand(this, b, e, f));
		}

		public virtual void Ojo4(Cqsf b, double e, double f, double g, double h)
		{
			TVgp.a(new BoxCommand(this, b, e, f, g, h));
		}

		public virtual void QjoQ(Cqsf b, Cqsf e, sbyte f, double g)
		{
			TVgp.a(new SetPairCommand(this, b, e, f, g));
		}

		public virtual void pjWA(Cqsf b, sbyte e)
		{
			TVgp.a(new AlignCommand(this, b, e));
		}

		public virtual void xjWV(Cqsf b, sbyte e, double f)
		{
			TVgp.a(new AlignWithOffsetCommand(this, b, e, f));
		}

		public virtual void wjWq(Cqsf b, sbyte e)
		{
			TVgp.a(new SpreadCommand(this, b, e));
		}

		public virtual void mjWP(Cqsf b, sbyte e)
		{
			TVgp.a(new KeepSpacingCommand(this, b, e));
		}

		public virtual void ijWG(Phhn b, IDataProvider e)
		{
			TVgp.a(new EdgeDirectionCommand(this, b, e));
		}

		public virtual void AjWY(Cqsf b, sbyte e)
		{
			TVgp.a(new AxisCommand(this, b, e));
		}

		public virtual void ejWj(Cqsf b, sbyte e, double f)
		{
			TVgp.a(new AxisWithValueCommand(this, b, e, f));
		}

		/// <summary>
		/// Every item joins NVgF, but only an item with a non-null iz() key can later be found
		/// through nodeMap.
		/// </summary>
		protected virtual void a(mA3b A_0)
		{
			NVgF.a(A_0);
			if (A_0.iz() != null)
			{
				nodeMap.a(A_0.iz(), A_0);
			}
		}

		/// <summary>
		/// Nodes reached by the hierarchy steps must map to FA3X items, since those steps cast each
		/// lookup. TjeK runs only after all root subtrees are processed.
		/// </summary>
		protected virtual void d(lqaY A_0)
		{
			for (int i = 0; i < A_0.a(); i++)
			{
				mA3b item = (mA3b)A_0.b(i);
				a(item);
			}
			klQi hierarchy = new klQi(SVg6);
			if (gVgT)
			{
				ujW3(hierarchy, SVg6);
			}
			ProcessRootNodes(hierarchy);
			hierarchy.TjeK();
		}

		/// <summary>
		/// Extension point for applying one command; by default the command acts on the model
		/// itself.
		/// </summary>
		protected virtual void vjWO(XV51 b, cVgr e)
		{
			e.UjWm(b);
		}

		/// <summary>
		/// Empty hook, run after the commands and values are applied and just before HjoZ returns
		/// the model.
		/// </summary>
		protected virtual void tuqA(XV51 b)
		{
		}

		/// <summary>
		/// Order matters: items are prepared with kj27 before the model exists, the handler is set
		/// before commands run, and the horizontal and vertical values come last.
		/// </summary>
		protected virtual XV51 HjoZ()
		{
			for (int i = 0; i < NVgF.a(); i++)
			{
				((mA3b)NVgF.b(i)).kj27();
			}
			XV51 model = new XV51(NVgF, khli.shl7(SVg6));
			model.a(interruptHandler);
			for (int i = 0; i < TVgp.a(); i++)
			{
				cVgr command = (cVgr)TVgp.b(i);
				vjWO(model, command);
			}
			model.a(horizontalValue, verticalValue);
			tuqA(model);
			return model;
		}

		/// <summary>
		/// Starts recursion only at nodes for which MYUt returns null; all other nodes are reached
		/// through their ancestors.
		/// </summary>
		private void ProcessRootNodes(klQi A_0)
		{
			gqJh cursor = SVg6.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (A_0.MYUt(node) == null)
				{
					ProcessNode(A_0, node);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Post-order: every child is processed before its parent.
		/// </summary>
		private void ProcessNode(klQi A_0, rAp6 A_1)
		{
			Cqsf children = A_0.aYUs(A_1);
			bool allChildrenFlagged = true;
			if (children != null)
			{
				gqJh cursor = children.iqsw();
				while (cursor.vj5N())
				{
					rAp6 child = cursor.qjnJ;
					ProcessNode(A_0, child);
					FA3X childItem = (FA3X)a(child);
					allChildrenFlagged = allChildrenFlagged && childItem.ja();
					cursor.fj57();
				}
			}
			FA3X item = (FA3X)a(A_1);
			// A node counts as a group only when both vYUD and gYU8 hold.
			bool isGroup = A_0.vYUD(A_1) && A_0.gYU8(A_1);
			bool state = item.@as();
			// Inverts the @as() flag. The second flag becomes set if it already was, or if the
			// node is a group whose original flag was false. Example: a group with @as() false
			// ends with c(true) and d(true).
			item.c(!state);
			item.d(item.at() || (isGroup && !state));
			// ja() overrides the inversion and forces c(true).
			if (item.ja())
			{
				item.c(true);
			}
			if (isGroup)
			{
				item.e(groupFlagMap != null && groupFlagMap.GetBool(A_1));
			}
			if (item.jb())
			{
				ConstrainGroupChildren(item);
			}
		}

		/// <summary>
		/// Recurses into nested FA3X members first, so deeper levels enqueue earlier. Then it
		/// enqueues one KeepSpacingCommand per axis, 0 and 1, for this level's member keys. Members
		/// that are not FA3X add no key.
		/// </summary>
		private void ConstrainGroupChildren(FA3X A_0)
		{
			lqaY members = A_0.bj2e();
			Cqsf children = new Cqsf();
			for (int i = 0; i < members.a(); i++)
			{
				if (!(members.b(i) is FA3X))
				{
					continue;
				}
				FA3X child = (FA3X)members.b(i);
				ConstrainGroupChildren(child);
				children.Add(child.yA3J);
			}
			mjWP(children, 0);
			mjWP(children, 1);
		}

		/// <summary>
		/// For each node the hierarchy reports as having children, gives each child's item a
		/// reference to the parent's item.
		/// </summary>
		protected virtual void ujW3(klQi b, LqyC e)
		{
			gqJh cursor = e.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (b.vYUD(node))
				{
					Cqsf children = b.aYUs(node);
					FA3X parentItem = (FA3X)a(node);
					gqJh childCursor = children.iqsw();
					while (childCursor.vj5N())
					{
						rAp6 child = childCursor.qjnJ;
						((FA3X)a(child)).a(parentItem);
						childCursor.fj57();
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// True when both items return the very same m() object by reference; two nulls also match.
		/// </summary>
		internal bool c(rAp6 A_0, rAp6 A_1)
		{
			FA3X first = (FA3X)a(A_0);
			FA3X second = (FA3X)a(A_1);
			return (object)first.m() == (object)second.m();
		}

		/// <summary>
		/// Compares the jjg4 values of both nodes' entries in the graph's slza provider. It returns
		/// true if that provider is missing or either entry is null, so only a first value larger
		/// than the second blocks the pair. Example: 2 and 5 give true, 5 and 2 give false.
		/// </summary>
		internal bool d(rAp6 A_0, rAp6 A_1)
		{
			IDataProvider map = A_0.Graph.ijb7(TlzK.slza);
			if (map != null)
			{
				ihHA first = (ihHA)map.Get(A_0);
				ihHA second = (ihHA)map.Get(A_1);
				if (first == null)
				{
					return true;
				}
				if (second == null)
				{
					return true;
				}
				return first.Bj5G.jjg4() <= second.Bj5G.jjg4();
			}
			return true;
		}

		/// <summary>
		/// One result entry per node in cursor order, so positions match the input set.
		/// </summary>
		protected internal virtual lqaY d(Cqsf A_0)
		{
			lqaY items = new lqaY();
			gqJh cursor = A_0.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				items.a(nodeMap.b(node));
				cursor.fj57();
			}
			return items;
		}

		protected internal virtual mA3b a(object A_0)
		{
			return (mA3b)nodeMap.b(A_0);
		}

		/// <summary>
		/// Union of all item bounds, each widened by its own margins. Example: an item at x 10,
		/// width 20, Uj2i 2 and Dj2b 3 spans 8 to 33, giving width 25. With no items the extremes
		/// keep their start values, so width and height come out negative.
		/// </summary>
		protected virtual vAxE djW1(lqaY b)
		{
			double num = double.MaxValue;
			double num2 = double.MinValue;
			double num3 = double.MaxValue;
			double num4 = double.MinValue;
			for (int i = 0; i < b.a(); i++)
			{
				mA3b item = (mA3b)b.b(i);
				vAxE bounds = item.Hj2B();
				num = Math.Min(bounds.BAxN - item.Uj2i(), num);
				num2 = Math.Max(bounds.BAxN + bounds.Width + item.Dj2b(), num2);
				num3 = Math.Min(bounds.cAx7 - item.Xj2N(), num3);
				num4 = Math.Max(bounds.cAx7 + bounds.Height + item.aj2M(), num4);
			}
			double width = num2 - num;
			double height = num4 - num3;
			return new vAxE(num, num3, width, height);
		}

		/// <summary>
		/// Scales by A_1, applies gqw7.d, and divides back; for example, A_0 1.234 and A_1 100 pass
		/// 123.4 to gqw7.d.
		/// </summary>
		protected internal static double a(double A_0, double A_1)
		{
			return gqw7.d(A_0 * A_1) / A_1;
		}

		public virtual XV51.AV5S ae()
		{
			return interruptHandler;
		}

		public virtual void a(XV51.AV5S A_0)
		{
			interruptHandler = A_0;
		}

		private sealed class AxisCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly sbyte axis;

			private readonly SVgm owner;

			public AxisCommand(SVgm b, Cqsf e, sbyte f)
			{
				owner = b;
				nodes = e;
				axis = f;
			}

			public void UjWm(XV51 b)
			{
				b.c(owner.d(nodes), axis);
			}

			public int @in()
			{
				return 11;
			}
		}

		private sealed class AxisWithValueCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly sbyte axis;

			private readonly double value;

			private readonly SVgm owner;

			public AxisWithValueCommand(SVgm b, Cqsf e, sbyte f, double g)
			{
				owner = b;
				nodes = e;
				axis = f;
				value = g;
			}

			public void UjWm(XV51 b)
			{
				b.b(owner.d(nodes), axis, value);
			}

			public int @in()
			{
				return 11;
			}
		}

		private class AlignCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly sbyte axis;

			private readonly SVgm owner;

			internal AlignCommand(SVgm b, Cqsf e, sbyte f)
			{
				owner = b;
				nodes = e;
				axis = f;
			}

			public virtual void UjWm(XV51 b)
			{
				b.a(owner.d(nodes), axis);
			}

			public virtual int @in()
			{
				return 3;
			}
		}

		private class AlignWithOffsetCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly sbyte axis;

			private readonly double offset;

			private readonly SVgm owner;

			internal AlignWithOffsetCommand(SVgm b, Cqsf e, sbyte f, double g)
			{
				owner = b;
				nodes = e;
				axis = f;
				offset = g;
			}

			public virtual void UjWm(XV51 b)
			{
				b.a(owner.d(nodes), axis, offset);
			}

			public virtual int @in()
			{
				return 3;
			}
		}

		private class SpreadCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly sbyte axis;

			private readonly SVgm owner;

			internal SpreadCommand(SVgm b, Cqsf e, sbyte f)
			{
				owner = b;
				nodes = e;
				axis = f;
			}

			public virtual void UjWm(XV51 b)
			{
				b.b(owner.d(nodes), axis);
			}

			public virtual int @in()
			{
				return 4;
			}
		}

		private class KeepSpacingCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly sbyte axis;

			private readonly SVgm owner;

			internal KeepSpacingCommand(SVgm b, Cqsf e, sbyte f)
			{
				owner = b;
				nodes = e;
				axis = f;
			}

			/// <summary>
			/// The reference is the last non-null node, searched backwards from the end but never
			/// at index 0. With fewer than two nodes, or only nulls after the first, nothing is
			/// added. Example: nodes A, B, C give reference C, distances from C to A and to B, and
			/// items A and B.
			/// </summary>
			public virtual void UjWm(XV51 b)
			{
				int skipped = 0;
				rAp6 reference = null;
				while (reference == null && skipped < nodes.Count - 1)
				{
					skipped++;
					reference = (rAp6)nodes[nodes.Count - skipped];
				}
				if (reference == null)
				{
					return;
				}
				double[] distances = new double[nodes.Count - skipped];
				gqJh cursor = nodes.iqsw();
				for (int j = 0; j < distances.Length; j++)
				{
					rAp6 node = cursor.qjnJ;
					// A null node keeps distance 0 but still takes its slot, so distances stay
					// aligned with items.
					if (node != null)
					{
						distances[j] = Distance(reference, node, axis);
					}
					cursor.fj57();
				}
				lqaY items = owner.d(nodes);
				// Drops one trailing item per skipped entry, the reference included, so items and
				// distances have equal length.
				for (int l = 1; l <= skipped; l++)
				{
					items.a(items.a() - 1);
				}
				b.a((oVK7)owner.a(reference), items, distances, axis);
			}

			public virtual int @in()
			{
				return 6;
			}

			/// <summary>
			/// Signed offset of A_1 from A_0: rhp3 on axis 0, LhpO on any other axis.
			/// </summary>
			private double Distance(rAp6 A_0, rAp6 A_1, sbyte A_2)
			{
				fhpl target = (fhpl)owner.iVg0.Get(A_1);
				fhpl source = (fhpl)owner.iVg0.Get(A_0);
				if (A_2 != 0)
				{
					return target.LhpO - source.LhpO;
				}
				return target.rhp3 - source.rhp3;
			}
		}

		private class EdgeDirectionCommand : cVgr
		{
			private readonly Phhn edges;

			private readonly IDataProvider directionMap;

			private readonly SVgm owner;

			internal EdgeDirectionCommand(SVgm b, Phhn e, IDataProvider f)
			{
				owner = b;
				edges = e;
				directionMap = f;
			}

			/// <summary>
			/// Handles only edges whose end items share one m() object. A positive direction puts
			/// source before target on axis 1 with 0.01, and a negative one reverses them. Zero
			/// adds nothing, and d can veto the pair.
			/// </summary>
			public virtual void UjWm(XV51 b)
			{
				fqJR cursor = edges.thhs();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					double direction = directionMap.GetDouble(edge);
					rAp6 target = edge.Target;
					rAp6 source = edge.Source;
					if (owner.c(source, target))
					{
						if (direction > 0d)
						{
							if (owner.d(source, target))
							{
								b.a(owner.d(new Cqsf(source)), owner.d(new Cqsf(target)), (sbyte)1, 0.01);
							}
						}
						else if (direction < 0d)
						{
							if (owner.d(target, source))
							{
								b.a(owner.d(new Cqsf(target)), owner.d(new Cqsf(source)), (sbyte)1, 0.01);
							}
						}
					}
					cursor.fj57();
				}
			}

			public virtual int @in()
			{
				return 7;
			}
		}

		private class SetPairCommand : cVgr
		{
			private readonly Cqsf firstNodes;

			private readonly Cqsf secondNodes;

			private readonly sbyte axis;

			private readonly double distance;

			private readonly SVgm owner;

			internal SetPairCommand(SVgm b, Cqsf e, Cqsf f, sbyte g, double h)
			{
				owner = b;
				firstNodes = e;
				secondNodes = f;
				axis = g;
				distance = h;
			}

			public virtual void UjWm(XV51 b)
			{
				b.a(owner.d(firstNodes), owner.d(secondNodes), axis, distance);
			}

			public virtual int @in()
			{
				return 2;
			}
		}

		private class BoxCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly double first;

			private readonly double second;

			private readonly double third;

			private readonly double fourth;

			private readonly SVgm owner;

			internal BoxCommand(SVgm b, Cqsf e, double f, double g, double h, double i)
			{
				owner = b;
				nodes = e;
				first = f;
				second = g;
				third = h;
				fourth = i;
			}

			public virtual void UjWm(XV51 b)
			{
				b.a(owner.d(nodes), first, second, third, fourth);
			}

			public virtual int @in()
			{
				return 10;
			}
		}

		private class PositionCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly double first;

			private readonly double second;

			private readonly SVgm owner;

			internal PositionCommand(SVgm b, Cqsf e, double f, double g)
			{
				owner = b;
				nodes = e;
				first = f;
				second = g;
			}

			public virtual void UjWm(XV51 b)
			{
				b.a(owner.d(nodes), first, second);
			}

			public virtual int @in()
			{
				return 1;
			}
		}

		private class GroupBoundsCommand : cVgr
		{
			internal LqyC graph;

			internal GroupBoundsCommand(LqyC b)
			{
				graph = b;
			}

			/// <summary>
			/// Adds nothing unless the graph holds both a TlzK under Mlzs and a provider under
			/// slza.
			/// </summary>
			public virtual void UjWm(XV51 b)
			{
				TlzK hierarchy = (TlzK)graph.ijb7(TlzK.Mlzs).Get(graph);
				IDataProvider map = graph.ijb7(TlzK.slza);
				if (hierarchy != null && map != null)
				{
					b.a(hierarchy, new GroupLookup(map));
				}
			}

			public virtual int @in()
			{
				return 9;
			}

			/// <summary>
			/// Lets the model query the slza provider by item, looking up each item's i() value.
			/// </summary>
			private sealed class GroupLookup : DataProviderBase
			{
				private readonly IDataProvider map;

				public GroupLookup(IDataProvider b)
				{
					map = b;
				}

				public override object Get(object b)
				{
					FA3X item = (FA3X)b;
					return map.Get(item.i());
				}
			}
		}

		private class NodeSetCommand : cVgr
		{
			private readonly Cqsf nodes;

			private readonly SVgm owner;

			internal NodeSetCommand(SVgm b, Cqsf e)
			{
				owner = b;
				nodes = e;
			}

			public virtual void UjWm(XV51 b)
			{
				b.i(owner.d(nodes));
			}

			public virtual int @in()
			{
				return 8;
			}
		}

		private class NodePairCommand : cVgr
		{
			private readonly rAp6 firstNode;

			private readonly rAp6 secondNode;

			private readonly double distance;

			private readonly sbyte axis;

			private readonly SVgm owner;

			public NodePairCommand(SVgm b, rAp6 e, rAp6 f, double g, sbyte h)
			{
				owner = b;
				firstNode = e;
				secondNode = f;
				distance = g;
				axis = h;
			}

			/// <summary>
			/// Both looked-up items are cast to oVK7, so both nodes must be registered with items
			/// of that type.
			/// </summary>
			public virtual void UjWm(XV51 b)
			{
				b.a((oVK7)owner.a(firstNode), (oVK7)owner.a(secondNode), distance, axis);
			}

			public virtual int @in()
			{
				return 12;
			}
		}
	}
}
