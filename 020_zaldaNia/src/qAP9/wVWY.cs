/*
 * Computes a multi-level stress layout for a graph and writes the resulting coordinates back into
 * it. BuildHierarchy nests node sets so that each level is a prefix of orderedNodes, with the
 * smallest set at the top. Yji9 places that top core on a circle and then refines it. It then
 * walks down the levels: each batch of newly appearing nodes is placed from three higher-level
 * anchors (PlacementTask → e), and every node of the level is then moved by temperature-scaled
 * forces (DisplacementTask → ComputeDisplacement). All per-node state sits in arrays indexed by
 * mApJ() that Initialize fills and ReleaseData drops, so Initialize must run before any placement
 * or refinement.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class wVWY : bAT6
	{
		/// <summary>
		/// Per-node, per-level list of nearby nodes, filled breadth-first by CollectNeighborhoods;
		/// nodes and distances are parallel arrays of length neighborhoodSizes[level].
		/// </summary>
		internal sealed class Neighborhood
		{
			internal rAp6[] nodes;

			/// <summary>
			/// Hop counts from the owning node, so entry i is the hop distance of nodes[i].
			/// </summary>
			internal int[] distances;
		}

		/// <summary>
		/// Result of BuildHierarchy: orderedNodes[0..levelSizes[L]) holds exactly the nodes whose
		/// level is L or higher, so every level is a prefix of the one below.
		/// </summary>
		internal sealed class Hierarchy
		{
			internal int levelCount;

			internal int[] levelSizes;

			internal rAp6[] orderedNodes;

			/// <summary>
			/// Highest level each node reaches, indexed by mApJ().
			/// </summary>
			internal int[] nodeLevels;
		}

		/// <summary>
		/// Work item for one node in RefineLevel; its NodeContext is built at construction, on the
		/// calling thread, before any task runs.
		/// </summary>
		private class DisplacementTask : UVXA
		{
			private bool useSpringForces;

			private NodeContext context;

			private readonly wVWY owner;

			internal DisplacementTask(wVWY owner, int level, bool useSpringForces, int index) : base()
			{
				this.owner = owner;
				this.useSpringForces = useSpringForces;
				// The context draws its seed from owner.seedRandom here, so tasks that run on
				// different threads never share one generator.
				this.context = new NodeContext(this.owner, this.owner.orderedNodes[index], level);
			}

			public virtual void TjWg()
			{
				this.owner.ComputeDisplacement(this.useSpringForces, this.context);
			}
		}

		/// <summary>
		/// Work item that places one newly appearing node, at position index in orderedNodes, via
		/// e.
		/// </summary>
		private class PlacementTask : UVXA
		{
			private int index;

			private readonly wVWY owner;

			internal PlacementTask(wVWY owner, int index) : base()
			{
				this.owner = owner;
				this.index = index;
			}

			public virtual void TjWg()
			{
				this.owner.e(this.index);
			}
		}

		/// <summary>
		/// Bundles a node, its level and a private generator, used only when two positions
		/// coincide.
		/// </summary>
		private class NodeContext
		{
			private rAp6 node;

			private int level;

			private hqDO random;

			private readonly wVWY owner;

			internal NodeContext(wVWY owner, rAp6 node, int level) : base()
			{
				this.owner = owner;
				this.node = node;
				this.level = level;
				this.random = new hqDO((long)this.owner.seedRandom.a());
			}

			public virtual hqDO GetRandom()
			{
				return this.random;
			}

			public virtual rAp6 GetNode()
			{
				return this.node;
			}

			public virtual int GetLevel()
			{
				return this.level;
			}
		}

		/// <summary>
		/// Gets the tasks when a batch holds 10 or more; equals sequentialExecutor unless
		/// multiThreaded is set.
		/// </summary>
		private Lqsr parallelExecutor;

		private Lqsr sequentialExecutor;

		private int nodeCount;

		/// <summary>
		/// Per-node step length; a displacement is rescaled to exactly this length.
		/// </summary>
		private double[] temperatures;

		/// <summary>
		/// Force length from the node's previous step, compared in UpdateTemperature.
		/// </summary>
		private double[] previousForceLengths;

		private double[] forceLengths;

		/// <summary>
		/// Holds the raw force right after a force method runs, then the temperature-scaled step
		/// that RefineLevel adds to posX.
		/// </summary>
		private double[] dispX;

		private double[] dispY;

		/// <summary>
		/// Previous raw force; it is saved before scaling, so UpdateTemperature compares force
		/// directions, not steps.
		/// </summary>
		private double[] previousDispX;

		private double[] previousDispY;

		/// <summary>
		/// Last cosine between successive forces, seeded with 1.0, so the first comparison counts a
		/// positive cosine as continuing the trend.
		/// </summary>
		private double[] lastCosines;

		private double[] posX;

		private double[] posY;

		private double squaredEdgeLength;

		private int levelCount;

		private int[] levelSizes;

		private rAp6[] orderedNodes;

		private Hierarchy hierarchy;

		private int[] nodeLevels;

		private LqyC graph;

		private rAp6[] nodes;

		private double averageNodeSize;

		/// <summary>
		/// Capacity of each node's neighborhood at each level, set by ComputeNeighborhoodSizes.
		/// </summary>
		private int[] neighborhoodSizes;

		/// <summary>
		/// Indexed [nodeIndex][level]; only levels 0..nodeLevels[nodeIndex] are allocated, by
		/// CollectNeighborhoods.
		/// </summary>
		private Neighborhood[][] neighborhoods;

		private hqDO seedRandom;

		private bool multiThreaded;

		private double repulsionFactor;

		private double attractionFactor;

		private bool deterministic;

		private bool considerNodeSizes;

		private int preferredEdgeLength = 40;

		private int initialTemperature = 15;

		private int coreSize = 3;

		private int rounds = 10;

		private int finalRounds = 25;

		/// <summary>
		/// Divides both force factors in Initialize; the setter rejects values at or below zero.
		/// </summary>
		private double laxity = 2.0;

		private bool intersectionPlacement = true;

		public wVWY() : base()
		{
			// Initialize recomputes this value, because preferredEdgeLength can change after
			// construction.
			this.squaredEdgeLength = (double)(this.preferredEdgeLength * this.preferredEdgeLength);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool d()
		{
			return this.multiThreaded;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(bool value)
		{
			this.multiThreaded = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int e()
		{
			return this.rounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int value)
		{
			this.rounds = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int f()
		{
			return this.finalRounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(int value)
		{
			this.finalRounds = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int g()
		{
			return this.preferredEdgeLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(int value)
		{
			// Zero is accepted; only negative lengths throw.
			if (value < 0)
			{
				throw new System.ArgumentException("The preferred edge length is negative: " + value.ToString());
			}
			this.preferredEdgeLength = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int h()
		{
			return this.initialTemperature;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(int value)
		{
			this.initialTemperature = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void RjiQ(bool value)
		{
			base.RjiQ(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void sjiy(bool value)
		{
			base.sjiy(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void hjir(bool value)
		{
			base.hjir(value);
		}

		public override void Yji9(LqyC graph)
		{
			// With fewer than two nodes, nothing is positioned beyond the VlAI.blAz call.
			if (graph == null || graph.qAm8() < 2)
			{
				if (graph != null)
				{
					VlAI.blAz(graph, true);
				}
				return;
			}
			// Two nodes need no hierarchy: the first goes to (0, 0) and the second goes straight
			// below it at the preferred length, widened by half of each node's Cjap when node
			// sizes count.
			if (graph.qAm8() == 2)
			{
				VlAI.blAz(graph, true);
				gqJh nodeCursor = graph.Vjbm();
				rAp6 first = nodeCursor.qjnJ;
				graph.djKu(first, 0.0, 0.0);
				nodeCursor.fj57();
				if (this.considerNodeSizes)
				{
					graph.djKu(nodeCursor.qjnJ, 0.0, (double)this.preferredEdgeLength + graph.Cjap(nodeCursor.qjnJ) / 2.0 + graph.Cjap(first) / 2.0);
				}
				else
				{
					graph.djKu(nodeCursor.qjnJ, 0.0, (double)this.preferredEdgeLength);
				}
				return;
			}
			this.nodes = graph.DAmL();
			// Adds twice the average of (rjam + Cjap) / 4 to the edge length. Example: both values
			// 20 for every node gives an average of 10, so 40 becomes 60. The same amount is
			// subtracted again after the layout.
			if (this.considerNodeSizes)
			{
				this.averageNodeSize = 0.0;
				int i = this.nodes.Length - 1;
				while (i >= 0)
				{
					rAp6 node = this.nodes[i];
					this.averageNodeSize += (graph.rjam(node) + graph.Cjap(node)) / 4.0;
					i--;
				}
				this.averageNodeSize /= (double)this.nodes.Length;
				this.preferredEdgeLength = (int)((double)this.preferredEdgeLength + 2.0 * this.averageNodeSize);
			}
			this.Initialize(graph);
			this.sequentialExecutor = rqag.vqa5.njsl();
			Lqsr executor;
			if (this.multiThreaded)
			{
				executor = rqag.a().njsl();
			}
			else
			{
				executor = this.sequentialExecutor;
			}
			this.parallelExecutor = executor;
			// The top level holds the core nodes; they are placed and then refined rounds − 1
			// times with stress forces before any lower level exists.
			int level = this.levelCount - 1;
			this.PlaceCore();
			for (int round = this.rounds - 1; round > 0; round--)
			{
				this.RefineLevel(level, false);
			}
			IList<object> tasks = new Lqf3();
			// Descends from the level just below the core down to level 0; each pass first places
			// that level's new nodes and then refines the whole level.
			for (level = this.levelCount - 2; level >= 0; level--)
			{
				int levelSize = this.levelSizes[level];
				double temperature;
				// The shift binds after the multiplication, so level L > 0 gets initialTemperature
				// · 4^(L−1). Example with 15 and edge length 40 (40/80 is 0 in integer division):
				// level 2 gives 60, level 1 gives 15, and level 0 gives 15 · 0.5 = 7.5.
				if (level <= 0)
				{
					temperature = (double)this.initialTemperature * 0.5 * (double)(1 + this.preferredEdgeLength / 80);
				}
				else
				{
					temperature = (double)(this.initialTemperature * (1 << (level - 1) * 2)) * (double)(1 + this.preferredEdgeLength / 80);
				}
				for (int k = levelSize - 1; k >= 0; k--)
				{
					// Resets the temperature of every node in this level's prefix, including nodes
					// already placed higher up.
					this.temperatures[this.orderedNodes[k].mApJ()] = temperature;
				}
				// Slots between the upper level's size and this level's size hold exactly the
				// nodes that first appear here; each reads only higher-level anchors, so the batch
				// can run in parallel.
				for (int k = this.levelSizes[level + 1]; k < levelSize; k++)
				{
					tasks.Add(new PlacementTask(this, k));
				}
				if (tasks.Count < 10)
				{
					this.sequentialExecutor.ljsV(tasks);
				}
				else
				{
					this.parallelExecutor.ljsV(tasks);
				}
				tasks.Clear();
				if (level >= 1)
				{
					// Coarser levels get more rounds: with rounds = 10, level 2 gets 9 · (1 + 4) =
					// 45 and level 1 gets 18.
					int roundCount = (this.rounds - 1) * (1 + level * level);
					while (roundCount > 0)
					{
						this.RefineLevel(level, false);
						roundCount--;
					}
				}
				else
				{
					// Only level 0 uses spring forces, for finalRounds − 1 rounds.
					int roundCount = this.finalRounds - 1;
					while (roundCount > 0)
					{
						this.RefineLevel(level, true);
						roundCount--;
					}
				}
			}
			// Undoes the enlargement made before Initialize, so the stored setting returns to the
			// caller's value.
			if (this.considerNodeSizes)
			{
				this.preferredEdgeLength = (int)((double)this.preferredEdgeLength - 2.0 * this.averageNodeSize);
			}
			// Coordinates are written back only after all levels are done, then the working arrays
			// are dropped.
			for (int index = this.nodeCount - 1; index >= 0; index--)
			{
				graph.djKu(this.nodes[index], this.posX[index], this.posY[index]);
			}
			this.ReleaseData();
		}

		/// <summary>
		/// Places one new node: it collects the node's neighborhoods and three anchors, sets a
		/// start position from them, then runs two damped steps against the anchors alone.
		/// </summary>
		internal void e(int index)
		{
			rAp6 node = this.orderedNodes[index];
			int nodeIndex = node.mApJ();
			rAp6[] anchors = new rAp6[3];
			int[] anchorDistances = new int[3];
			this.CollectNeighborhoods(node, anchors, anchorDistances);
			int first = anchors[0].mApJ();
			int second = anchors[1].mApJ();
			int third = anchors[2].mApJ();
			// Intersection mode builds six candidate points, two from each anchor pair, and keeps
			// the centroid of the tightest triple.
			if (this.intersectionPlacement)
			{
				double[][] candidates = new double[][]
				{
					new double[2],
					new double[2],
					new double[2],
					new double[2],
					new double[2],
					new double[2]
				};
				this.IntersectCircles(0, 1, 0, anchors, anchorDistances, candidates);
				this.IntersectCircles(0, 2, 2, anchors, anchorDistances, candidates);
				this.IntersectCircles(1, 2, 4, anchors, anchorDistances, candidates);
				this.PlaceAtBestIntersection(nodeIndex, candidates);
			}
			else
			{
				// Otherwise the node starts at the plain centroid of its three anchors.
				this.posX[nodeIndex] = (this.posX[first] + this.posX[second] + this.posX[third]) / 3.0;
				this.posY[nodeIndex] = (this.posY[first] + this.posY[second] + this.posY[third]) / 3.0;
			}
			// Runs twice; each pass uses the same temperature bookkeeping as ComputeDisplacement,
			// but applies the step at once rather than in a later pass.
			for (int i = 2; i > 0; i--)
			{
				this.ComputeNeighborForce(node, 3, anchors, anchorDistances);
				this.UpdateTemperature(node);
				this.previousDispX[nodeIndex] = this.dispX[nodeIndex];
				this.previousDispY[nodeIndex] = this.dispY[nodeIndex];
				this.previousForceLengths[nodeIndex] = this.forceLengths[nodeIndex];
				this.dispX[nodeIndex] *= this.temperatures[nodeIndex];
				this.dispY[nodeIndex] *= this.temperatures[nodeIndex];
				if (this.forceLengths[nodeIndex] != 0.0)
				{
					this.dispX[nodeIndex] /= this.forceLengths[nodeIndex];
					this.dispY[nodeIndex] /= this.forceLengths[nodeIndex];
				}
				this.posX[nodeIndex] += this.dispX[nodeIndex];
				this.posY[nodeIndex] += this.dispY[nodeIndex];
			}
		}

		/// <summary>
		/// Clears all per-run arrays and both executors, so a later Yji9 call starts again from
		/// Initialize.
		/// </summary>
		private void ReleaseData()
		{
			this.nodes = null;
			this.dispX = null;
			this.dispY = null;
			this.temperatures = null;
			this.previousForceLengths = null;
			this.forceLengths = null;
			this.previousDispX = null;
			this.previousDispY = null;
			this.lastCosines = null;
			this.posX = null;
			this.posY = null;
			this.neighborhoodSizes = null;
			this.neighborhoods = null;
			this.levelSizes = null;
			this.orderedNodes = null;
			this.nodeLevels = null;
			this.parallelExecutor.qjsq();
			this.parallelExecutor = null;
			this.sequentialExecutor.qjsq();
			this.sequentialExecutor = null;
		}

		/// <summary>
		/// Computes all 15 pairwise distances among the six candidates and tries all 20 triples;
		/// the triple with the smallest perimeter wins, and on a tie the first one found stays
		/// because the test is strict.
		/// </summary>
		private void PlaceAtBestIntersection(int nodeIndex, double[][] candidates)
		{
			double[][] distances = new double[][]
			{
				new double[6],
				new double[6],
				new double[6],
				new double[6],
				new double[6],
				new double[6]
			};
			int[] best = new int[3];
			for (int i = 0; i < 6; i++)
			{
				for (int j = i + 1; j < 6; j++)
				{
					double dx = candidates[i][0] - candidates[j][0];
					double dy = candidates[i][1] - candidates[j][1];
					distances[i][j] = distances[j][i] = System.Math.Sqrt(dx * dx + dy * dy);
				}
			}
			double minSum = double.MaxValue;
			for (int i = 0; i < 6; i++)
			{
				for (int j = i + 1; j < 6; j++)
				{
					for (int k = j + 1; k < 6; k++)
					{
						double sum = distances[i][j] + distances[i][k] + distances[j][k];
						if (sum < minSum)
						{
							minSum = sum;
							best[0] = i;
							best[1] = j;
							best[2] = k;
						}
					}
				}
			}
			this.posX[nodeIndex] = (candidates[best[0]][0] + candidates[best[1]][0] + candidates[best[2]][0]) / 3.0;
			this.posY[nodeIndex] = (candidates[best[0]][1] + candidates[best[1]][1] + candidates[best[2]][1]) / 3.0;
		}

		/// <summary>
		/// Writes two candidates into slots target and target + 1, from circles around two anchors
		/// whose radii are hop distance · preferredEdgeLength · 0.5.
		/// </summary>
		private void IntersectCircles(int firstAnchor, int secondAnchor, int target, rAp6[] anchors, int[] anchorDistances, double[][] candidates)
		{
			int first = anchors[firstAnchor].mApJ();
			int second = anchors[secondAnchor].mApJ();
			double dx = this.posX[second] - this.posX[first];
			double dy = this.posY[second] - this.posY[first];
			double firstRadius = (double)(anchorDistances[firstAnchor] * this.preferredEdgeLength) * 0.5;
			double secondRadius = (double)(anchorDistances[secondAnchor] * this.preferredEdgeLength) * 0.5;
			double distance = System.Math.Sqrt(dx * dx + dy * dy);
			if (distance > 0.0)
			{
				// Distance from the first center, along the center line, to the chord of
				// intersection. Example: centers (0, 0) and (48, 0) with both radii 40 give along
				// = 24, squaredHeight = 1600 − 576 = 1024, height 32, and candidates (24, −32) and
				// (24, 32).
				double along = (secondRadius * secondRadius - firstRadius * firstRadius - distance * distance) / (-2.0 * distance);
				double squaredHeight = firstRadius * firstRadius - along * along;
				if (squaredHeight > 0.0)
				{
					double height = System.Math.Sqrt(squaredHeight);
					candidates[target][0] = this.posX[first] + (dx * along + dy * height) / distance;
					candidates[target][1] = this.posY[first] + (dy * along - dx * height) / distance;
					target = target + 1;
					candidates[target][0] = this.posX[first] + (dx * along - dy * height) / distance;
					candidates[target][1] = this.posY[first] + (dy * along + dx * height) / distance;
					return;
				}
				// The circles do not cross (or only touch), so one point on the center line is
				// written to both slots. It is the midpoint between the facing or enclosing circle
				// edges. Example: centers 100 apart with both radii 20 give ratio (20 + 80) / 200
				// = 0.5, the midpoint.
				double ratio;
				if (firstRadius > secondRadius + distance)
				{
					ratio = (firstRadius + secondRadius + distance) / (2.0 * distance);
				}
				else if (secondRadius > firstRadius + distance)
				{
					ratio = (-firstRadius + (distance - secondRadius)) / (2.0 * distance);
				}
				else
				{
					ratio = (firstRadius + (distance - secondRadius)) / (2.0 * distance);
				}
				candidates[target][0] = (candidates[1 + target][0] = this.posX[first] + dx * ratio);
				candidates[target][1] = (candidates[1 + target][1] = this.posY[first] + dy * ratio);
				return;
			}
			// Coincident anchors give no direction, so both candidates take the first anchor's
			// position.
			candidates[target][0] = (candidates[1 + target][0] = this.posX[first]);
			candidates[target][1] = (candidates[1 + target][1] = this.posY[first]);
		}

		/// <summary>
		/// All displacements of the level are computed first and applied only afterwards. Tasks
		/// therefore read positions that do not move while they run, and each task writes only its
		/// own node's slots.
		/// </summary>
		private void RefineLevel(int level, bool useSpringForces)
		{
			int levelSize = this.levelSizes[level];
			Lqf3 tasks = new Lqf3(levelSize);
			for (int i = 0; i < levelSize; i++)
			{
				tasks.Add(new DisplacementTask(this, level, useSpringForces, i));
			}
			if (tasks.Count < 10)
			{
				this.sequentialExecutor.ljsV(tasks);
			}
			else
			{
				this.parallelExecutor.ljsV(tasks);
			}
			for (int j = 0; j < levelSize; j++)
			{
				int nodeIndex = this.orderedNodes[j].mApJ();
				this.posX[nodeIndex] += this.dispX[nodeIndex];
				this.posY[nodeIndex] += this.dispY[nodeIndex];
			}
		}

		/// <summary>
		/// Turns the raw force into a step: after UpdateTemperature has compared it with the
		/// previous force, it saves the force as the new previous one and rescales it to length
		/// temperature. Example: force (3, 4) with temperature 10 becomes (6, 8). A zero force
		/// stays zero.
		/// </summary>
		private void ComputeDisplacement(bool useSpringForces, NodeContext context)
		{
			if (!useSpringForces)
			{
				this.ComputeStressForce(context);
			}
			else
			{
				this.ComputeSpringForce(context);
			}
			this.UpdateTemperature(context.GetNode());
			int nodeIndex = context.GetNode().mApJ();
			this.previousDispX[nodeIndex] = this.dispX[nodeIndex];
			this.previousDispY[nodeIndex] = this.dispY[nodeIndex];
			this.previousForceLengths[nodeIndex] = this.forceLengths[nodeIndex];
			this.dispX[nodeIndex] *= this.temperatures[nodeIndex];
			this.dispY[nodeIndex] *= this.temperatures[nodeIndex];
			if (this.forceLengths[nodeIndex] != 0.0)
			{
				this.dispX[nodeIndex] /= this.forceLengths[nodeIndex];
				this.dispY[nodeIndex] /= this.forceLengths[nodeIndex];
			}
		}

		/// <summary>
		/// Puts the core nodes evenly on a circle and then centres the top level on the origin.
		/// CollectNeighborhoods is called for each core node so that their neighborhoods exist
		/// before refinement.
		/// </summary>
		private void PlaceCore()
		{
			int topLevel = this.levelCount - 1;
			int topLevelSize = this.levelSizes[topLevel];
			double centerX = 0.0;
			double centerY = 0.0;
			// Example: levelCount 3 and edge length 40 give radius 8 · 10 = 80.
			double radius = (double)((1 << this.levelCount) * (this.preferredEdgeLength / 4));
			rAp6[] anchors = new rAp6[3];
			int[] anchorDistances = new int[3];
			for (int i = 0; i < this.coreSize; i++)
			{
				rAp6 node = this.orderedNodes[i];
				this.posX[node.mApJ()] = System.Math.Sin((double)i * 3.1415926535897931 * 2.0 / (double)this.coreSize) * radius;
				this.posY[node.mApJ()] = System.Math.Cos((double)i * 3.1415926535897931 * 2.0 / (double)this.coreSize) * radius;
				this.CollectNeighborhoods(node, anchors, anchorDistances);
			}
			// BuildHierarchy sets the top level to coreSize nodes, so this centroid is taken over
			// the circle just built.
			for (int i = 0; i < topLevelSize; i++)
			{
				centerX += this.posX[this.orderedNodes[i].mApJ()];
				centerY += this.posY[this.orderedNodes[i].mApJ()];
			}
			centerX /= (double)topLevelSize;
			centerY /= (double)topLevelSize;
			for (int i = 0; i < topLevelSize; i++)
			{
				this.posX[this.orderedNodes[i].mApJ()] = this.posX[this.orderedNodes[i].mApJ()] - centerX;
				this.posY[this.orderedNodes[i].mApJ()] = this.posY[this.orderedNodes[i].mApJ()] - centerY;
			}
		}

		/// <summary>
		/// Sets up the random source, the force constants, the hierarchy and every per-node array;
		/// it must run before PlaceCore, e or RefineLevel.
		/// </summary>
		private void Initialize(LqyC graph)
		{
			this.graph = graph;
			// A fixed seed makes the per-task seeds, and so coincidence jitter, repeatable.
			if (this.deterministic)
			{
				this.seedRandom = new hqDO(42L);
			}
			else
			{
				this.seedRandom = new hqDO();
			}
			VlAI.blAz(graph, true);
			this.nodeCount = graph.yAmf();
			this.squaredEdgeLength = (double)(this.preferredEdgeLength * this.preferredEdgeLength);
			// With length 40 and laxity 2, repulsion is 64000 / 4 = 16000 and attraction 1/160. A
			// lone spring pair then balances where d² / 160 = 16000 / d², at d = 40.
			this.repulsionFactor = this.squaredEdgeLength * (double)this.preferredEdgeLength / (2.0 * this.laxity);
			this.attractionFactor = 1.0 / (2.0 * this.laxity * (double)this.preferredEdgeLength);
			// Stored back into the field, so the clamp carries over to later calls.
			this.coreSize = System.Math.Min(this.nodeCount, this.coreSize);
			this.hierarchy = wVWY.BuildHierarchy(graph, this.coreSize);
			this.levelCount = this.hierarchy.levelCount;
			this.levelSizes = this.hierarchy.levelSizes;
			this.orderedNodes = this.hierarchy.orderedNodes;
			this.nodeLevels = this.hierarchy.nodeLevels;
			this.temperatures = new double[this.nodeCount];
			this.previousForceLengths = new double[this.nodeCount];
			this.forceLengths = new double[this.nodeCount];
			this.dispX = new double[this.nodeCount];
			this.dispY = new double[this.nodeCount];
			this.previousDispX = new double[this.nodeCount];
			this.previousDispY = new double[this.nodeCount];
			this.lastCosines = new double[this.nodeCount];
			this.posX = new double[this.nodeCount];
			this.posY = new double[this.nodeCount];
			this.ComputeNeighborhoodSizes();
			// Only the outer array is sized here; the inner Neighborhood objects are created per
			// node by CollectNeighborhoods.
			this.neighborhoods = (Neighborhood[][])gqw7.a(typeof(Neighborhood), this.nodeCount, this.levelCount);
			for (int i = 0; i < this.nodeCount; i++)
			{
				this.temperatures[i] = (double)this.initialTemperature;
				this.lastCosines[i] = 1.0;
				this.previousDispX[i] = 0.0;
				this.previousDispY[i] = 0.0;
				this.dispX[i] = 0.0;
				this.dispY[i] = 0.0;
				this.posX[i] = graph.ajKU(this.nodes[i]);
				this.posY[i] = graph.EjKF(this.nodes[i]);
			}
		}

		/// <summary>
		/// Stress force from an explicit neighbor list. The factor is positive when a neighbor is
		/// farther than its hop distance times the edge length, and pulls toward it; when the
		/// neighbor is nearer, the factor is negative and pushes away. Coincident pairs are
		/// skipped.
		/// </summary>
		private void ComputeNeighborForce(rAp6 node, int count, rAp6[] neighbors, int[] distances)
		{
			int nodeIndex = node.mApJ();
			double x = this.posX[nodeIndex];
			double y = this.posY[nodeIndex];
			double forceX = 0.0;
			double forceY = 0.0;
			for (int i = count - 1; i >= 0; i--)
			{
				int neighborIndex = neighbors[i].mApJ();
				double dx = this.posX[neighborIndex] - x;
				double dy = this.posY[neighborIndex] - y;
				double squaredLength = dx * dx + dy * dy;
				if (squaredLength > 0.0)
				{
					int distance = distances[i];
					double squaredDistance = (double)(distance * distance);
					// Example with hop distance 1 and length 40: at 80 apart the factor is
					// (6400/1600 − 1) / 80 = 3/80, a pull of 3. At 20 apart it is −0.0375, a push
					// of 0.75.
					double factor = (squaredLength / (squaredDistance * this.squaredEdgeLength) - 1.0) / (System.Math.Sqrt(squaredLength) * (double)distance);
					forceX += dx * factor;
					forceY += dy * factor;
				}
			}
			this.dispX[nodeIndex] = forceX;
			this.dispY[nodeIndex] = forceY;
			this.forceLengths[nodeIndex] = System.Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Same stress formula as ComputeNeighborForce, taken over the node's stored neighborhood
		/// for its current level.
		/// </summary>
		private void ComputeStressForce(NodeContext context)
		{
			int nodeIndex = context.GetNode().mApJ();
			int level = context.GetLevel();
			Neighborhood neighborhood = this.neighborhoods[nodeIndex][level];
			rAp6[] neighbors = neighborhood.nodes;
			int[] distances = neighborhood.distances;
			double forceX = 0.0;
			double forceY = 0.0;
			for (int i = this.neighborhoodSizes[level] - 1; i >= 0; i--)
			{
				int neighborIndex = neighbors[i].mApJ();
				int distance = distances[i];
				// Entries with hop distance 0 add no force.
				if (distance != 0)
				{
					double dx = this.posX[neighborIndex] - this.posX[nodeIndex];
					double dy = this.posY[neighborIndex] - this.posY[nodeIndex];
					double squaredLength = dx * dx + dy * dy;
					// Coincident positions get a small offset from the context's generator, and
					// squaredLength is fixed at 0.01, so the division below stays finite.
					if (squaredLength == 0.0)
					{
						hqDO random = context.GetRandom();
						dx = random.a(-0.5, 0.5);
						dy = random.a(-0.5, 0.5);
						squaredLength = 0.01;
					}
					double squaredDistance = (double)(distance * distance);
					double factor = (squaredLength / (squaredDistance * this.squaredEdgeLength) - 1.0) / (System.Math.Sqrt(squaredLength) * (double)distance);
					forceX += dx * factor;
					forceY += dy * factor;
				}
			}
			this.dispX[nodeIndex] = forceX;
			this.dispY[nodeIndex] = forceY;
			this.forceLengths[nodeIndex] = System.Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Spring model for level 0: attraction along each edge, over both the CApn list (Source
		/// ends) and the GApt list (Target ends), plus repulsion from the level's neighborhood.
		/// </summary>
		private void ComputeSpringForce(NodeContext context)
		{
			rAp6 node = context.GetNode();
			int nodeIndex = node.mApJ();
			rAp6[] neighbors = this.neighborhoods[nodeIndex][context.GetLevel()].nodes;
			double forceX = 0.0;
			double forceY = 0.0;
			Edge edge = node.CApn;
			while (edge != null)
			{
				int otherIndex = edge.Source.mApJ();
				double dx = this.posX[otherIndex] - this.posX[nodeIndex];
				double dy = this.posY[otherIndex] - this.posY[nodeIndex];
				// The factor grows with distance, so the pull has magnitude d² · attractionFactor.
				double factor = System.Math.Sqrt(dx * dx + dy * dy) * this.attractionFactor;
				forceX += dx * factor;
				forceY += dy * factor;
				edge = edge.cAyg;
			}
			edge = node.GApt;
			while (edge != null)
			{
				int otherIndex = edge.Target.mApJ();
				double dx = this.posX[otherIndex] - this.posX[nodeIndex];
				double dy = this.posY[otherIndex] - this.posY[nodeIndex];
				double factor = System.Math.Sqrt(dx * dx + dy * dy) * this.attractionFactor;
				forceX += dx * factor;
				forceY += dy * factor;
				edge = edge.gAyd;
			}
			int i = this.neighborhoodSizes[context.GetLevel()] - 1;
			while (i >= 0)
			{
				int otherIndex = neighbors[i].mApJ();
				double dx = this.posX[nodeIndex] - this.posX[otherIndex];
				double dy = this.posY[nodeIndex] - this.posY[otherIndex];
				double squaredLength = dx * dx + dy * dy;
				if (squaredLength == 0.0)
				{
					dx = context.GetRandom().a(-0.5, 0.5);
					dy = context.GetRandom().a(-0.5, 0.5);
					squaredLength = 0.01;
				}
				// Dividing by d³ yields a push of repulsionFactor / d² along the unit direction.
				double factor = this.repulsionFactor / (squaredLength * System.Math.Sqrt(squaredLength));
				forceX += dx * factor;
				forceY += dy * factor;
				i--;
			}
			this.dispX[nodeIndex] = forceX;
			this.dispY[nodeIndex] = forceY;
			this.forceLengths[nodeIndex] = System.Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Adapts the step length from the cosine between the current and previous raw force. If
		/// the cosine keeps the sign of the last one, it moves temperature by 0.45 · cosine,
		/// otherwise by 0.15 · cosine. Example: temperature 10, a last cosine of 1 and a reversal
		/// (cosine −1) give 9.85. Nothing changes when either force length is zero.
		/// </summary>
		private void UpdateTemperature(rAp6 node)
		{
			int nodeIndex = node.mApJ();
			double temperature = this.temperatures[nodeIndex];
			double previousLength = this.previousForceLengths[nodeIndex];
			double length = this.forceLengths[nodeIndex];
			if (length != 0.0)
			{
				if (previousLength != 0.0)
				{
					double cosine = (this.dispX[nodeIndex] * this.previousDispX[nodeIndex] + this.dispY[nodeIndex] * this.previousDispY[nodeIndex]) / (length * previousLength);
					if (this.lastCosines[nodeIndex] * cosine > 0.0)
					{
						temperature += cosine * 0.45;
					}
					else
					{
						temperature += cosine * 0.15;
					}
					this.lastCosines[nodeIndex] = cosine;
					this.temperatures[nodeIndex] = temperature;
				}
			}
		}

		/// <summary>
		/// Sets how many neighbors each level keeps.
		/// </summary>
		private void ComputeNeighborhoodSizes()
		{
			double maxPairs = 10000.0;
			int limitedLevels = 0;
			double scale = this.graph.E * 2.0;
			if (scale < maxPairs)
			{
				scale = maxPairs;
			}
			for (int level = 0; level < this.levelCount; level++)
			{
				// limitedLevels becomes the first level with at most 100 nodes; if no level
				// qualifies, it stays 0 and every level keeps all its other nodes.
				if ((double)this.levelSizes[level] * (double)this.levelSizes[level] - maxPairs <= 0.0)
				{
					limitedLevels = level;
					break;
				}
			}
			this.neighborhoodSizes = new int[this.levelCount];
			for (int i = 0; i < this.levelCount; i++)
			{
				// Levels below that bound get a budget near Interpolate(...) · scale / levelSize,
				// kept between coreSize − 1 and levelSize − 1. Example: 1000 nodes with scale
				// 10000 pass 2 · 10000 / 1000 = 20 to gqw7.a.
				if (i < limitedLevels)
				{
					this.neighborhoodSizes[i] = System.Math.Max(this.coreSize - 1, System.Math.Min(gqw7.a(wVWY.Interpolate(i, 0, 2, 10000, 1) * scale / (double)this.levelSizes[i]), this.levelSizes[i] - 1));
				}
				else
				{
					this.neighborhoodSizes[i] = System.Math.Max(this.levelSizes[i] - 1, this.coreSize - 1);
				}
			}
			// Level 0 doubles its budget but never exceeds the other nodes.
			this.neighborhoodSizes[0] = System.Math.Min(2 * this.neighborhoodSizes[0], this.nodeCount - 1);
		}

		/// <summary>
		/// Linear interpolation between (lowerBound, lowerResult) and (upperBound, upperResult),
		/// held at the end values outside that range; with (0, 2) to (10000, 1), level 0 gives 2.
		/// </summary>
		private static double Interpolate(int value, int lowerBound, int lowerResult, int upperBound, int upperResult)
		{
			if (value <= lowerBound)
			{
				return (double)lowerResult;
			}
			if (value <= upperBound)
			{
				return (double)(upperResult - lowerResult) / (double)(upperBound - lowerBound) * (double)(value - lowerBound) + (double)lowerResult;
			}
			return (double)upperResult;
		}

		/// <summary>
		/// Walks the graph breadth-first from source, over edges in both lists. Each newly reached
		/// node is appended to every unfilled neighborhood of the levels it shares with source, and
		/// the first three nodes of a strictly higher level become anchors. Nodes are marked
		/// visited when discovered, so each node is recorded once at its smallest hop distance.
		/// </summary>
		private void CollectNeighborhoods(rAp6 source, rAp6[] anchors, int[] anchorDistances)
		{
			pqnz queue = new pqnz(this.nodeCount + 1);
			bool[] visited = new bool[this.nodeCount];
			int[] distances = new int[this.nodeCount];
			int sourceIndex = source.mApJ();
			bool anchorsComplete = false;
			int anchorCount = 0;
			int wantedAnchors = 3;
			int firstOpenLevel = 0;
			// One fill counter per level the source belongs to; higher levels are never touched
			// because maxLevel is clamped to the source's level.
			int[] fillCounts = new int[this.nodeLevels[sourceIndex] + 1];
			for (int level = this.nodeLevels[sourceIndex]; level >= 0; level--)
			{
				Neighborhood neighborhood = this.neighborhoods[sourceIndex][level] = new Neighborhood();
				neighborhood.nodes = new rAp6[this.neighborhoodSizes[level]];
				neighborhood.distances = new int[this.neighborhoodSizes[level]];
			}
			int distance = 1;
			rAp6 current = source;
			while (true)
			{
				visited[current.mApJ()] = true;
				// The CApn list (Source ends) is scanned first, then the GApt list (Target ends);
				// a node without CApn edges starts directly on GApt.
				bool incoming = true;
				Edge edge = current.CApn;
				if (edge == null)
				{
					edge = current.GApt;
					incoming = false;
				}
				while (edge != null)
				{
					rAp6 neighbor = incoming ? edge.Source : edge.Target;
					int neighborIndex = neighbor.mApJ();
					if (!visited[neighborIndex])
					{
						visited[neighborIndex] = true;
						queue.b(neighbor);
						distances[neighborIndex] = distance;
						// A node at level L belongs to levels 0..L, so it joins neighborhoods only
						// up to the lower of the two levels.
						int maxLevel = System.Math.Min(this.nodeLevels[neighborIndex], this.nodeLevels[sourceIndex]);
						for (int level = firstOpenLevel; level <= maxLevel; level++)
						{
							// firstOpenLevel moves only past a full level at its current value, so
							// a later level that fills first is still visited and skipped.
							if (fillCounts[level] >= this.neighborhoodSizes[level])
							{
								if (level == firstOpenLevel)
								{
									firstOpenLevel++;
								}
							}
							else
							{
								this.neighborhoods[sourceIndex][level].nodes[fillCounts[level]] = neighbor;
								this.neighborhoods[sourceIndex][level].distances[fillCounts[level]++] = distance;
							}
						}
						// Anchors must sit on a higher level, so they are already placed when e
						// uses them. A core node has no higher level, so its walk goes on until
						// the queue is empty.
						if (!anchorsComplete && anchorCount < wantedAnchors && this.nodeLevels[neighborIndex] > this.nodeLevels[sourceIndex])
						{
							anchorDistances[anchorCount] = distance;
							anchors[anchorCount++] = neighbor;
							if (anchorCount == wantedAnchors)
							{
								anchorsComplete = true;
							}
						}
					}
					if (incoming)
					{
						edge = edge.cAyg;
						if (edge == null)
						{
							incoming = false;
							edge = current.GApt;
						}
					}
					else
					{
						edge = edge.gAyd;
					}
				}
				if (queue.g())
				{
					return;
				}
				current = (rAp6)queue.b();
				distance = distances[current.mApJ()] + 1;
				// Stops early once all three anchors are found and every neighborhood of the
				// source's levels is full.
				if (anchorsComplete && firstOpenLevel > this.nodeLevels[sourceIndex])
				{
					return;
				}
				if (queue.e() < 0)
				{
					return;
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool i()
		{
			return this.intersectionPlacement;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(bool value)
		{
			this.intersectionPlacement = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool j()
		{
			return this.deterministic;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(bool value)
		{
			this.deterministic = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual double k()
		{
			return this.laxity;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual void a(double value)
		{
			// Zero or negative laxity would break the divisions in Initialize.
			if (value <= 0.0)
			{
				throw new System.ArgumentException("Laxity value needs to be > 0.");
			}
			this.laxity = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool l()
		{
			return this.considerNodeSizes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(bool value)
		{
			this.considerNodeSizes = value;
		}

		/// <summary>
		/// Greedy spread-out selection over the first count nodes. result[0] holds how many were
		/// chosen, and result[i + 1] is 1 for chosen, 0 for excluded and −1 for undecided. Each
		/// undecided node is chosen, and the nodes its walk reaches are excluded.
		/// </summary>
		internal static int[] a(LqyC graph, rAp6[] nodes, int count, int depth)
		{
			int radius = 1 << depth;
			int selectedCount = 0;
			int[] result = new int[count + 1];
			Mqfm.b(result, -1);
			pqnz reached = new pqnz(graph.qAm8());
			pqnz queue = new pqnz(graph.qAm8() + radius + 1);
			int[] positions = new int[graph.qAm8()];
			for (int j = 0; j < nodes.Length; j++)
			{
				positions[nodes[j].mApJ()] = j;
			}
			int[] marks = new int[graph.qAm8()];
			for (int i = 0; i < count; i++)
			{
				if (result[i + 1] != -1)
				{
					continue;
				}
				// Using i + 1 as the mark keeps it nonzero and unique per walk, so marks never
				// needs clearing between walks.
				wVWY.a(nodes[i], radius, i + 1, queue, marks, reached);
				selectedCount++;
				result[i + 1] = 1;
				reached.b();
				while (!reached.g())
				{
					int position = positions[((rAp6)reached.b()).mApJ()];
					if (position < count)
					{
						result[position + 1] = 0;
					}
				}
			}
			result[0] = selectedCount;
			return result;
		}

		/// <summary>
		/// Bounded walk from start over both edge lists. Null entries split it into rings: each
		/// null lowers radius, and the walk ends at 0. A node is set to mark once reached and to
		/// −mark once queued, so no node is queued twice in the same walk.
		/// </summary>
		internal static void a(rAp6 start, int radius, int mark, pqnz queue, int[] marks, pqnz reached)
		{
			queue.d();
			queue.a((object)start);
			queue.a((object)null);
			while (!queue.g())
			{
				rAp6 node = (rAp6)queue.b();
				if (node == null)
				{
					radius--;
					if (radius == 0 || queue.g())
					{
						return;
					}
					queue.a((object)null);
					node = (rAp6)queue.b();
					if (node == null)
					{
						return;
					}
				}
				reached.a((object)node);
				marks[node.mApJ()] = mark;
				Edge edge = node.GApt;
				while (edge != null)
				{
					rAp6 target = edge.Target;
					int targetIndex = target.mApJ();
					if (marks[targetIndex] != mark && marks[targetIndex] != -mark)
					{
						queue.a((object)target);
						marks[targetIndex] = -mark;
					}
					edge = edge.gAyd;
				}
				edge = node.CApn;
				while (edge != null)
				{
					rAp6 source = edge.Source;
					int sourceIndex = source.mApJ();
					if (marks[sourceIndex] != mark && marks[sourceIndex] != -mark)
					{
						queue.a((object)source);
						marks[sourceIndex] = -mark;
					}
					edge = edge.cAyg;
				}
			}
		}

		/// <summary>
		/// Builds nested levels: level 0 is every node, and each higher level is a spread-out
		/// subset of the level below, picked with radius 2^level. Levels stop as soon as one
		/// shrinks to coreSize or fewer, and the top level always ends with exactly coreSize nodes.
		/// </summary>
		private static Hierarchy BuildHierarchy(LqyC graph, int coreSize)
		{
			int nodeCount = graph.yAmf();
			int levelCount = gqw7.a(System.Math.Log((double)nodeCount) / System.Math.Log(10.0)) + 2;
			int[] levelSizes = new int[levelCount];
			int[] nodeLevels = new int[nodeCount];
			Hierarchy hierarchy = new Hierarchy();
			rAp6[] orderedNodes = hhYd.xhYx(graph);
			for (int i = 0; i < nodeCount; i++)
			{
				nodeLevels[i] = 0;
			}
			levelSizes[0] = nodeCount;
			for (int level = 1; level < levelCount; level++)
			{
				int previousSize = levelSizes[level - 1];
				int[] selection = wVWY.a(graph, orderedNodes, previousSize, level);
				levelSizes[level] = selection[0];
				int nextSlot = 0;
				for (int i = 1; i <= levelSizes[level - 1]; i++)
				{
					if (selection[i] == 1)
					{
						nodeLevels[orderedNodes[i - 1].mApJ()] = level;
						// Selected nodes are swapped to the front in the order found. Swaps only
						// touch slots already scanned, so positions still to be read keep the
						// indices in selection.
						wVWY.Swap(orderedNodes, nextSlot++, i - 1);
					}
				}
				// A level at or below coreSize is padded with the next nodes of the previous
				// prefix up to coreSize and becomes the top; resetting levelCount also ends the
				// loop.
				if (levelSizes[level] < coreSize + 1)
				{
					for (int i = levelSizes[level]; i < coreSize; i++)
					{
						nodeLevels[orderedNodes[i].mApJ()] = level;
					}
					levelSizes[level] = coreSize;
					levelCount = level + 1;
				}
			}
			// If no level ever shrank that far, only the first coreSize nodes stay on top, and the
			// rest drop back to the level below.
			if (levelSizes[levelCount - 1] > coreSize)
			{
				for (int i = coreSize; i < levelSizes[levelCount - 1]; i++)
				{
					nodeLevels[orderedNodes[i].mApJ()] = levelCount - 2;
				}
				levelSizes[levelCount - 1] = coreSize;
			}
			hierarchy.levelCount = levelCount;
			hierarchy.levelSizes = levelSizes;
			hierarchy.orderedNodes = orderedNodes;
			hierarchy.nodeLevels = nodeLevels;
			return hierarchy;
		}

		private static void Swap(rAp6[] nodes, int first, int second)
		{
			rAp6 node = nodes[first];
			nodes[first] = nodes[second];
			nodes[second] = node;
		}
	}
}
