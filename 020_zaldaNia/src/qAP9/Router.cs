/*
 * Orders graph nodes and edges for a pass, computes cached subtree weights during that pass, and
 * drives a layered layout over a graph whose edges carry group ids. KVmg yields nodes and each
 * node's edges in the order the graph stores them. WVmc can instead replay a node array sorted by
 * the largest group touching each node's outgoing edges. PVmX runs its base pass first with a KVmg
 * ordering and then, if that succeeds, with a WVmc ordering, and its walk in Vjop relies on the
 * weight cache that Ojo1 resets. PVms wires layering, sequencing, placement and routing stages
 * around temporary node and group maps, runs them, then frees those maps and restores the graph's
 * orientation. iVpx holds five settings and the two keys used to look up source and target group
 * ids.
 */
namespace qAP9
{
	using System;
	using zaldaNia.Algorithms;
	/// <summary>
	/// Ordering that replays wVmx when it has been built and otherwise falls back to the KVmg node
	/// cursor.
	/// </summary>
	internal class WVmc : KVmg
	{
		internal XV3n yVmd;

		/// <summary>
		/// Node order replayed by ArrayCursor; it stays null unless the XV3n constructor runs with
		/// vAmy() above zero.
		/// </summary>
		internal rAp6[] wVmx;

		public WVmc()
		{
			this.wVmx = null;
		}

		/// <summary>
		/// Builds wVmx with a counting sort so that nodes come out in descending order of level. A
		/// node's level is the largest lj5o of any group edge cursor that contains one of the
		/// node's outgoing edges, and 0 for a node that is the source of no group edge.
		/// </summary>
		public WVmc(XV3n copy) : base(copy.j())
		{
			this.wVmx = null;
			if (TV1o.vAmy() > 0)
			{
				// levels is indexed here by each source's mApJ() value and later by position in
				// the DAmL() array, so position i must hold the node whose mApJ() is i.
				int[] levels = new int[TV1o.yAmf()];
				FVuA groups = copy.Kj26();
				while (groups.vj5N())
				{
					VVY4 group = groups.eu();
					int size = group.b().lj5o;
					fqJR edges = group.b();
					while (edges.vj5N())
					{
						Edge edge = edges.SjnK;
						// Taking the maximum means a node whose edges fall in groups of sizes 2
						// and 5 gets level 5.
						levels[edge.Source.mApJ()] = Math.Max(levels[edge.Source.mApJ()], size);
						edges.fj57();
					}
					groups.fj57();
				}
				this.wVmx = TV1o.DAmL();
				// Bucket indices are level values, so every level must be below twice vAmy() or
				// the indexing fails.
				qqOh[] buckets = new qqOh[TV1o.vAmy() * 2];
				for (int i = 0; i < levels.Length; i++)
				{
					if (buckets[levels[i]] == null)
					{
						buckets[levels[i]] = new qqOh();
					}
					buckets[levels[i]].Add(this.wVmx[i]);
				}
				// Filling from the last slot while scanning buckets upward puts the highest levels
				// first and reverses the order inside a bucket. Example: levels A=3, B=0, C=3 give
				// buckets[0]={B} and buckets[3]={A,C}, and if bucket 3 yields A then C, wVmx
				// becomes [C, A, B].
				int position = this.wVmx.Length - 1;
				for (int j = 0; j < buckets.Length; j++)
				{
					if (buckets[j] != null)
					{
						IIterator cursor = buckets[j].b();
						while (cursor.HasNext())
						{
							this.wVmx[position] = (rAp6)cursor.Next();
							position--;
						}
					}
				}
			}
		}

		public WVmc(Graph graph) : base(graph)
		{
			this.wVmx = null;
		}

		protected override void CjoV()
		{
		}

		/// <summary>
		/// wVmx is null after the default or Graph constructor, or when vAmy() is zero, and in
		/// those cases the KVmg node cursor is used.
		/// </summary>
		internal override IIterator ajol()
		{
			if (this.wVmx == null)
			{
				return base.ajol();
			}
			return new WVmc.ArrayCursor(this);
		}

		private sealed class ArrayCursor : IIterator
		{
			internal int position;

			private readonly WVmc owner;

			public ArrayCursor(WVmc owner)
			{
				this.owner = owner;
				this.position = 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return this.position < this.owner.wVmx.Length;
			}

			public object Next()
			{
				// position is advanced before the read, so each call returns the slot HasNext just
				// checked.
				this.position++;
				return this.owner.wVmx[this.position - 1];
			}

			public void Remove()
			{
			}
		}
	}
	/// <summary>
	/// Default ordering. Nodes come in the order of TV1o.Vjbm() and a node's edges in the order of
	/// QApv(), and both cursors throw on Remove.
	/// </summary>
	internal class KVmg : hV15
	{
		internal KVmg()
		{
		}

		internal KVmg(Graph graph) : base(graph)
		{
		}

		protected override void CjoV()
		{
		}

		internal override IIterator Mjoq(rAp6 node)
		{
			return new KVmg.EdgeCursor(node);
		}

		internal override IIterator ajol()
		{
			return new KVmg.NodeCursor(this);
		}

		private sealed class EdgeCursor : IIterator
		{
			internal fqJR edges;

			private readonly rAp6 node;

			public EdgeCursor(rAp6 node)
			{
				this.node = node;
				this.edges = node.QApv();
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return this.edges.vj5N();
			}

			public object Next()
			{
				// The current edge is read before fj57 advances, so the first Next returns the
				// first edge.
				Edge result = this.edges.SjnK;
				this.edges.fj57();
				return result;
			}

			public void Remove()
			{
				throw new NotSupportedException("You cannot remove an element from a tree ordering!");
			}
		}

		private sealed class NodeCursor : IIterator
		{
			internal gqJh nodes;

			private readonly KVmg owner;

			public NodeCursor(KVmg owner)
			{
				this.owner = owner;
				this.nodes = this.owner.TV1o.Vjbm();
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return this.nodes.vj5N();
			}

			public object Next()
			{
				rAp6 result = this.nodes.qjnJ;
				this.nodes.fj57();
				return result;
			}

			public void Remove()
			{
				throw new NotSupportedException("You cannot remove an element from a tree ordering!");
			}
		}
	}
	/// <summary>
	/// Pass that adds cached subtree weights to the walk in Vjop and runs the base pass with two
	/// orderings in turn.
	/// </summary>
	internal class PVmX : dVmE
	{
		/// <summary>
		/// Cache of a(), indexed by vjoR(), where -1 means the value has not been computed yet.
		/// </summary>
		internal int[] lVmJ;

		public PVmX()
		{
		}

		internal PVmX(hV15 ordering) : base(ordering)
		{
		}

		/// <summary>
		/// Must run before a() is called, because the cache is only allocated here. Its length
		/// follows uVmb.Length, and every entry is reset to -1 after the base setup.
		/// </summary>
		internal override bool Ojo1()
		{
			bool result = base.Ojo1();
			this.lVmJ = new int[this.uVmb.Length];
			for (int i = 0; i < this.lVmJ.Length; i++)
			{
				this.lVmJ[i] = -1;
			}
			return result;
		}

		/// <summary>
		/// Sums the weight below node. For each child junction it follows the cycle of edges that
		/// starts at DjeX, adding each edge's Djou() and, recursively, a() of each node it meets,
		/// until it is back at the junction. Example: junction-e1-n-e2-junction with weights 2 and
		/// 3 and a(n)=4 gives 9. A node whose d() is null totals 0, and the result is stored so
		/// later calls return it directly.
		/// </summary>
		internal virtual int a(vV1Q node)
		{
			int total;
			if (this.lVmJ[node.vjoR()] == -1)
			{
				total = 0;
				if (node.d() != null)
				{
					IIterator children = node.d().b();
					while (children.HasNext())
					{
						JVmj junction = (JVmj)children.Next();
						jV1J edge = junction.DjeX();
						bV1W current = edge.a((bV1W)junction);
						total += edge.Djou();
						while ((object)current != (object)junction)
						{
							total += this.a((vV1Q)(object)current);
							edge = current.c(edge);
							total += edge.Djou();
							current = edge.a(current);
						}
					}
				}
				this.lVmJ[node.vjoR()] = total;
			}
			return this.lVmJ[node.vjoR()];
		}

		protected override void Djom(vV1Q node, int side, int targetId)
		{
			// Loops while node still satisfies d(targetId), and each pass hands 2 plus node's
			// cached weight to the object returned by node.a(...). The loop therefore ends only
			// once that call changes what d(targetId) reports.
			while (node.d(targetId))
			{
				((wVmv)(object)node.a(node.a().BjeZ(), side ^ 1, side)).a(2 + this.a(node));
			}
		}

		/// <summary>
		/// Walks from start in up to two directions per round. It sums edge weights and cached node
		/// weights into lengths[0] and lengths[1], and splices in new edges where a node satisfies
		/// e(targetId). hits counts how often the target was reached, and a round ending with hits
		/// at 2 leaves the loop and returns false. Otherwise that round's new edges on one side are
		/// moved into wVmM. The walk then moves on from the last junction, or, if that junction is
		/// the target, reattaches all gathered edges to it and returns true.
		/// </summary>
		protected override bool Vjop(vV1Q target, vV1Q start, jV1J startEdge)
		{
			int targetId = target.vjoR();
			bool finished = false;
			int hits = 0;
			int[] lengths = new int[2];
			bool[] closed = new bool[2];
			vV1Q current = start;
			JVmj previous = null;
			int previousSide = 0;
			bV1W anchor = current;
			int anchorSide = 0;
			this.kVmi[0].b();
			this.kVmi[1].b();
			this.wVmM.b();
			this.wVmM.a(startEdge);
			int side = 0;
			bool direct = false;
			bool touched = false;
			while (!finished && hits < 2)
			{
				// direct never goes back to false. Once current carries the target id, or an
				// earlier round touched the target, junctions are handled by comparing the two
				// lengths.
				direct = (direct | touched) || current.c(targetId);
				// When current.dj5b() is false, direction 0 starts closed and only direction 1 is
				// walked.
				closed[0] = !current.dj5b();
				closed[1] = false;
				lengths[0] = 0;
				lengths[1] = 0;
				bV1W element = null;
				jV1J edge = null;
				JVmj lastJunction = null;
				int lastSide = 0;
				if (!direct && current.d(targetId))
				{
					this.Djom(current, 1, targetId);
				}
				for (int dir = 0; dir < 2; dir++)
				{
					if (closed[dir])
					{
						continue;
					}
					anchor = current;
					anchorSide = dir;
					// After the first round, direction 1 starts at current on the opposite edge
					// without adding that edge's weight or current's cached weight.
					if (dir == 1 && !direct && previous != null)
					{
						element = current;
						side = dir;
						edge = current.Vjew(dir ^ 1);
					}
					else
					{
						edge = current.Vjew(dir);
						element = edge.a((bV1W)current);
						lengths[dir] += edge.Djou();
						lengths[dir] += this.a(current);
					}
					bool stop = false;
					while (!stop && !closed[dir])
					{
						if ((object)element is JVmj)
						{
							JVmj junction = (JVmj)(object)element;
							stop = true;
							if (direct)
							{
								if (dir == 1 && !closed[0])
								{
									// Both sides reached a junction, and the longer side is the
									// one closed and recorded with its length. Example: lengths 3
									// and 8 close direction 1 and link anchor to lastJunction with
									// 8, while lengths 7 and 4 link current to lastJunction with 7
									// and close direction 0. A tie closes direction 0.
									if (lengths[0] < lengths[1])
									{
										edge = lastJunction.c(dVmE.b(anchor, (bV1W)lastJunction, anchorSide, lastSide ^ 1, lengths[1]));
										closed[1] = true;
									}
									else
									{
										dVmE.b((bV1W)current, (bV1W)lastJunction, 0, lastSide, lengths[0]);
										closed[0] = true;
									}
								}
							}
							else if (dir != 1)
							{
								// Outside direct mode, direction 0 always links anchor to the
								// junction it reached. Direction 1 then closes itself if direction
								// 0 was shorter and otherwise closes direction 0.
								edge = dVmE.b(anchor, (bV1W)junction, anchorSide, junction.a(edge, dir ^ 1), lengths[0]);
							}
							else if (!closed[0] && lengths[0] < lengths[1])
							{
								closed[1] = true;
								edge = lastJunction.c(dVmE.b(anchor, (bV1W)lastJunction, anchorSide, lastSide ^ 1, lengths[1]));
							}
							else
							{
								closed[0] = true;
							}
							lastJunction = junction;
							lastSide = junction.a(edge, dir ^ 1);
						}
						else if ((object)element is vV1Q)
						{
							vV1Q node = (vV1Q)(object)element;
							lengths[dir] += this.a(node);
							if (node.c(targetId))
							{
								// Reaching the target counts a hit, closes this direction and
								// links anchor to the node with the accumulated length. It also
								// sets touched, so later rounds run in direct mode.
								hits++;
								closed[dir] = true;
								dVmE.b(anchor, element, anchorSide, node.a(edge, 1 ^ side), lengths[dir]);
								lengths[dir] = 0;
								touched = true;
								stop = !closed[0];
							}
							else
							{
								if (node.e(targetId))
								{
									side = node.a(edge, side ^ 1) ^ 1;
									if (node.d(targetId))
									{
										this.Djom(node, side, targetId);
									}
									// A new edge is spliced in only when node.i().kqOp() is false.
									// The node becomes the new anchor, lengths restart at 0, and
									// the edge is attached with e for side 1 or d for side 0. It
									// is also kept in kVmi[dir] so it can be moved into wVmM.
									if (!node.i().kqOp())
									{
										jV1J newEdge = node.GjMK();
										anchorSide = side;
										anchor = node;
										lengths[dir] = 0;
										if (anchorSide == 1)
										{
											node.e(newEdge);
										}
										else
										{
											node.d(newEdge);
										}
										edge = newEdge;
										this.kVmi[dir].a(newEdge);
										// In direct mode a spliced edge closes the opposite
										// direction, and that counts as a hit only if the
										// direction was still open.
										if (direct)
										{
											if (dir == 1 && !closed[0])
											{
												dVmE.b((bV1W)current, (bV1W)lastJunction, 0, lastSide, lengths[0]);
											}
											if (!closed[dir ^ 1])
											{
												hits++;
											}
											closed[dir ^ 1] = true;
										}
									}
								}
								// Steps past the node: c gives the next edge out of element, a
								// gives the element at that edge's other end, and the edge's
								// weight is added.
								edge = element.c(edge);
								element = edge.a(element);
								lengths[dir] += edge.Djou();
							}
						}
					}
				}
				if (hits >= 2)
				{
					continue;
				}
				// chosen is 1 when direction 0 ended closed and 0 otherwise, and selects whose
				// kVmi edges join wVmM.
				int chosen = closed[0] ? 1 : 0;
				if (previous == null)
				{
					// On the first round startEdge goes on the side opposite chosen, using the
					// same d/e convention as the spliced edges.
					if (chosen != 0)
					{
						current.d(startEdge);
					}
					else
					{
						current.e(startEdge);
					}
					current.GjMK();
				}
				else
				{
					if (previousSide == chosen)
					{
						previous.b();
					}
					if (chosen != 0)
					{
						current.NjeW().a(previous.NjeW());
					}
					else
					{
						current.NjeW().b(previous.NjeW());
					}
				}
				this.wVmM.a(this.kVmi[chosen]);
				if (!direct)
				{
					this.wVmM.d(this.kVmi[chosen ^ 1]);
				}
				// This needs lastJunction set, so every round must have reached at least one
				// junction.
				if (lastJunction.vjoR() != targetId)
				{
					lastJunction.c();
					previous = lastJunction;
					previousSide = lastSide;
					current = lastJunction.qjoP();
					hits = 0;
				}
				else
				{
					finished = true;
					// On finishing, each gathered edge is rebound to lastJunction and appended to
					// its NjeW() list on side lastSide, and wVmM is then emptied for the next
					// call.
					IIterator cursor = this.wVmM.d();
					while (cursor.HasNext())
					{
						jV1J item = (jV1J)cursor.Next();
						item.b((bV1W)lastJunction);
						item.BjeZ();
					}
					if (lastSide == 0)
					{
						lastJunction.NjeW().b(this.wVmM);
					}
					else
					{
						lastJunction.NjeW().c(this.wVmM);
					}
					this.wVmM.b();
				}
				this.kVmi[0].b();
				this.kVmi[1].b();
			}
			return finished;
		}

		public override bool qjoU(XV3n graph)
		{
			// The first base run uses KVmg. Only if it succeeds is the pass rerun with a WVmc
			// ordering built from the groups in graph, and the result of the second run is
			// returned.
			this.HVm7 = new KVmg();
			if (base.qjoU(graph))
			{
				this.HVm7 = new WVmc(graph);
				return base.qjoU(graph);
			}
			return false;
		}

		/// <summary>
		/// Runs the first pass on an XV3n copy of graph. On failure it falls back to the base gjoF
		/// on the original; on success it switches to a WVmc ordering and resets the weight cache
		/// through Ojo1.
		/// </summary>
		internal override void gjoF(Graph graph)
		{
			this.kVm2 = graph;
			this.HVm7 = new KVmg();
			XV3n copy = new XV3n(graph);
			if (!base.qjoU(copy))
			{
				base.gjoF(graph);
			}
			else
			{
				this.HVm7 = new WVmc(copy);
				this.Ojo1();
			}
			// Called on both branches once the copy's groups have been read.
			copy.Yj5E();
		}
	}
	/// <summary>
	/// Layout driver whose getters and setters store options that ApplyLayout reads when it
	/// assembles the pipeline.
	/// </summary>
	internal class PVms : jAYF
	{
		private IDataProvider sourceGroupIds;

		private IDataProvider targetGroupIds;

		private bool compactMode;

		protected short YVmS;

		protected short FVmQ;

		protected cVTp rVpH;

		private bool reservedOption;

		private bool sequencerOption;

		private bool layoutOption;

		private bool firstOption;

		private Tlcn defaultDescriptor;

		private zAM9 orientation;

		private bool sequenceOption;

		private bool routingOption;

		private CVEw preStage;

		private IVeO hintStage;

		private OVeX postStage;

		private jVb7 monitor;

		/// <summary>
		/// Graph key for the orientation, which ApplyLayout replaces for the run and restores
		/// afterwards.
		/// </summary>
		private static readonly mhh5<zAM9> orientationKey = zAM9.FAMd;

		private int minimumDistance = 25;

		private bool balancing = true;

		private int weight = 50;

		protected short lVmy = 1;

		protected short CVm4 = 1;

		private short layerMode = 2;

		private bool restoreGroups = true;

		/// <summary>
		/// Defaults to long.MaxValue and is passed unchanged to the layout.
		/// </summary>
		private long maximumDuration = 9223372036854775807L;

		public PVms(zAM9 orientation)
		{
			this.rVpH = new aVFw();
			this.orientation = orientation;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual long a()
		{
			return this.maximumDuration;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(long value)
		{
			this.maximumDuration = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Tlcn b()
		{
			return this.defaultDescriptor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(Tlcn value)
		{
			this.defaultDescriptor = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool c()
		{
			return this.firstOption;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(bool value)
		{
			this.firstOption = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool d()
		{
			return this.layoutOption;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(bool value)
		{
			this.layoutOption = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool e()
		{
			return this.routingOption;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(bool value)
		{
			this.routingOption = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool f()
		{
			return this.sequenceOption;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(bool value)
		{
			this.sequenceOption = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int g()
		{
			return this.minimumDistance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int value)
		{
			this.minimumDistance = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool h()
		{
			return this.compactMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void e(bool value)
		{
			this.compactMode = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short i()
		{
			return this.lVmy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(short value)
		{
			this.lVmy = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short j()
		{
			return this.YVmS;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(short value)
		{
			this.YVmS = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short k()
		{
			return this.CVm4;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(short value)
		{
			this.CVm4 = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short l()
		{
			return this.FVmQ;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(short value)
		{
			this.FVmQ = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short m()
		{
			return this.layerMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void e(short value)
		{
			this.layerMode = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool n()
		{
			return this.balancing;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void f(bool value)
		{
			this.balancing = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int o()
		{
			return this.weight;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(int value)
		{
			this.weight = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual cVTp p()
		{
			return this.rVpH;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(cVTp value)
		{
			this.rVpH = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void g(bool value)
		{
			this.reservedOption = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void h(bool value)
		{
			this.restoreGroups = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void i(bool value)
		{
			this.sequencerOption = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual CVEw q()
		{
			return this.preStage;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(CVEw value)
		{
			this.preStage = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual IVeO r()
		{
			return this.hintStage;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(IVeO value)
		{
			this.hintStage = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual OVeX s()
		{
			return this.postStage;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(OVeX value)
		{
			this.postStage = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual jVb7 t()
		{
			return this.monitor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(jVb7 value)
		{
			this.monitor = value;
		}

		/// <summary>
		/// Steps are: swap in this orientation, run the optional stages, mark every node, split
		/// edges into groups, build the layerer and sequencer for the chosen mode, add placer and
		/// router, run the layout, then undo every temporary change in reverse order.
		/// </summary>
		public virtual void ApplyLayout(LqyC graph)
		{
			// The previous orientation is read first so the last step can put it back.
			zAM9 previousOrientation = (zAM9)graph.ijb7(orientationKey).Get(graph);
			graph.ujeh(orientationKey, Jh3E.oh3x(this.orientation));
			if (this.preStage != null)
			{
				this.preStage.wjoC(graph);
			}
			if (this.hintStage != null)
			{
				this.hintStage.d();
			}
			if (this.postStage != null)
			{
				this.postStage.b();
			}
			// nodeMarks is registered under zV6O.RV61 for the run and removed again during
			// cleanup.
			NqCc nodeMarks = graph.IjbT();
			graph.ujeh(zV6O.RV61, nodeMarks);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				nodeMarks.SetInt(nodes.qjnJ, 5);
				nodes.fj57();
			}
			// The listener is attached before grouping runs, so edges split during grouping carry
			// the original's descriptor values.
			zVpf grouping = new zVpf();
			XqXT descriptors = (XqXT)(object)graph.ijb7(TVRI.XVRf);
			grouping.a((QVjJ)new PVms.SplitListener(this, graph, descriptors));
			grouping.a(this.compactMode);
			this.sourceGroupIds = graph.ijb7(iVpx.nVpg);
			this.targetGroupIds = graph.ijb7(iVpx.AVp5);
			NqCc groupMarks = graph.IjbT();
			grouping.a(graph, groupMarks, this.sourceGroupIds, this.targetGroupIds, nodeMarks);
			UVi2 layout = new UVi2();
			layout.a(this.minimumDistance);
			layout.b(this.e());
			layout.a(this.defaultDescriptor);
			layout.a(this.monitor);
			layout.a(this.preStage);
			layout.a(this.hintStage);
			layout.a(this.postStage);
			layout.a(this.maximumDuration);
			kVFp edgeCache = null;
			XqXT portData = null;
			XqXT simpleData = null;
			XqXT sourceData = null;
			XqXT targetData = null;
			rVPE sequencer;
			xVYl layerer;
			// Compact mode needs one data map. The other mode needs an edge cache and three maps,
			// which grouping.a fills before the group layerer and sequencer read them.
			if (this.compactMode)
			{
				simpleData = graph.Cjb0();
				JVYj simpleLayerer = new JVYj();
				simpleLayerer.a(true);
				simpleLayerer.a(simpleData);
				layerer = simpleLayerer;
				bV03 simpleSequencer = new bV03();
				simpleSequencer.b(simpleData);
				simpleSequencer.a(100);
				simpleSequencer.b(20);
				sequencer = simpleSequencer;
			}
			else
			{
				edgeCache = new kVFp((Graph)graph);
				portData = graph.Cjb0();
				sourceData = graph.Cjb0();
				targetData = graph.Cjb0();
				grouping.a(graph, edgeCache, sourceData, groupMarks, targetData);
				eVU1 groupLayerer = new eVU1();
				groupLayerer.fz(edgeCache);
				groupLayerer.a(sourceData);
				groupLayerer.b(true);
				groupLayerer.a(groupMarks);
				groupLayerer.b(portData);
				groupLayerer.c(targetData);
				groupLayerer.a(this.balancing);
				groupLayerer.d(grouping.a());
				groupLayerer.b(this.weight);
				layerer = groupLayerer;
				qV9c groupSequencer = new qV9c();
				groupSequencer.b(this.sequencerOption);
				groupSequencer.a(edgeCache);
				groupSequencer.c(sourceData);
				groupSequencer.a(this.sequenceOption);
				groupSequencer.a((IDataProvider)portData);
				groupSequencer.a(groupMarks);
				groupSequencer.d(targetData);
				groupSequencer.e(grouping.a());
				groupSequencer.a(this.rVpH);
				sequencer = groupSequencer;
			}
			zV6O placer = new zV6O();
			placer.d2(this.g());
			placer.a(this.YVmS);
			placer.b(this.FVmQ);
			placer.a((int)this.layerMode);
			placer.b(true);
			placer.a(this.monitor);
			layout.a(layerer);
			layout.a(sequencer);
			layout.a((eVGC)placer);
			IV6Z router = new IV6Z();
			layout.a((BV6y)router);
			if (this.monitor != null)
			{
				router.a(this.monitor.a());
			}
			// The layout flag is true exactly when the graph has a provider under DlAc.flAd.
			layout.d(graph.ijb7(DlAc.flAd) != null);
			layout.e(this.layoutOption);
			layout.qjMh();
			layout.ApplyLayout(graph);
			// Groups are restored while groupMarks still exists. Each map from Cjb0 is then freed
			// with Fjbv in the same mode branch, and each map from IjbT with Djb6.
			if (this.restoreGroups)
			{
				grouping.a(graph, groupMarks);
			}
			if (this.compactMode)
			{
				graph.Fjbv(simpleData);
			}
			else
			{
				edgeCache.b();
				graph.Fjbv(portData);
				graph.Fjbv(sourceData);
				graph.Fjbv(targetData);
			}
			graph.Djb6(groupMarks);
			grouping.a((Graph)graph);
			graph.Ijbk(zV6O.RV61);
			graph.Djb6(nodeMarks);
			// Puts back the orientation saved at the start, so the graph's setting is unchanged
			// after the call.
			graph.ujeh(orientationKey, Jh3E.oh3x(previousOrientation));
			if (this.monitor != null)
			{
				this.monitor.b(graph);
			}
		}

		/// <summary>
		/// Grouping callback that only acts on edge splits, passing descriptor values on to the
		/// parts.
		/// </summary>
		private class SplitListener : QVjJ
		{
			private readonly LqyC graph;

			private readonly XqXT descriptors;

			private readonly PVms owner;

			internal SplitListener(PVms owner, LqyC graph, XqXT descriptors)
			{
				this.owner = owner;
				this.graph = graph;
				this.descriptors = descriptors;
			}

			public virtual void Aj5m(Edge edge, VVY4[] sources, VVY4[] targets)
			{
			}

			/// <summary>
			/// When original has no descriptor, nothing changes. A part without one gets the result
			/// of YjbH on the original's descriptor. A part with one keeps the larger value of each
			/// setting: xYRt for every part, ljNy only for the first part and ajN4 only for the
			/// last.
			/// </summary>
			public virtual void lj5O(Edge original, Edge[] parts)
			{
				Tlcn descriptor = (Tlcn)this.descriptors.Get(original);
				if (descriptor != null)
				{
					for (int i = 0; i < parts.Length; i++)
					{
						Edge part = parts[i];
						Tlcn partDescriptor = (Tlcn)this.descriptors.Get(part);
						if (partDescriptor == null)
						{
							this.descriptors.Set(part, descriptor.YjbH());
						}
						else
						{
							// Example: original xYRt 10 and part xYRt 5 leave the part at 10,
							// while a part already at 12 keeps 12.
							double length = Math.Max(partDescriptor.xYRt(), descriptor.xYRt());
							partDescriptor.vYRL(length);
							if (i == 0)
							{
								double firstLength = Math.Max(partDescriptor.ljNy(), descriptor.ljNy());
								partDescriptor.OjNS(firstLength);
							}
							if (i == parts.Length - 1)
							{
								double lastLength = Math.Max(partDescriptor.ajN4(), descriptor.ajN4());
								partDescriptor.IjNQ(lastLength);
							}
						}
					}
				}
			}

			public virtual void lj51(Edge[] parts, Edge merged)
			{
			}

			public virtual void jj5p(Edge edge, VVY4[] sources, VVY4[] targets)
			{
			}
		}
	}
	/// <summary>
	/// Immutable holder of five settings and the two keys PVms uses to fetch source and target
	/// group ids from the graph.
	/// </summary>
	internal class iVpx
	{
		private short typeValue;

		private short sideValue;

		private short modeValue;

		private bool flagValue;

		private short extraValue;

		/// <summary>
		/// Looked up by ApplyLayout as the source group id provider, with AVp5 as its target
		/// counterpart.
		/// </summary>
		public static readonly phhg<iVpx> nVpg = new phhg<iVpx>(typeof(iVpx), "Group", "SourceGroupDpKey");

		public static readonly phhg<iVpx> AVp5 = new phhg<iVpx>(typeof(iVpx), "Group", "TargetGroupDpKey");

		public iVpx(short type, short side, short mode, bool flag, short extra)
		{
			this.typeValue = type;
			this.sideValue = side;
			this.modeValue = mode;
			this.flagValue = flag;
			this.extraValue = extra;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short a()
		{
			return this.typeValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short b()
		{
			return this.sideValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short c()
		{
			return this.modeValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool d()
		{
			return this.flagValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual short e()
		{
			return this.extraValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool f()
		{
			// True for every side value except 2.
			return this.sideValue != 2;
		}

		public virtual bool Vjew()
		{
			return this.typeValue == 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool h()
		{
			return this.modeValue == 2;
		}
	}
}
