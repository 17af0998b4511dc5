/*
 * Layout stages that act on a graph. plWg runs an optional core layouter, then moves nodes to
 * lower a model's energy, then repeatedly finds overlapping node pairs, adds them to the model and
 * iterates again until none remain, the handler aborts or time runs out. alWa is a closed set of
 * output restrictions built through validating factory methods, each writing its parameters into
 * an AVsX item on an SVDe. blXm forwards to an inner Qlmf stage whose core defaults to an FlXN.
 * llXU reruns FlXN, spreading the original node centers around their mean until the result stays
 * close to them.
 */
using System;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout;

namespace qAP9
{
	public class plWg : nAvr
	{
		[NotNull]
		public static readonly ThhK<bool> slW5 = new ThhK<bool>(typeof(plWg), "OrganicRemoveOverlapsStage", "FixedNodeDpKey");

		/// <summary>
		/// ApplyLayout fetches this key's data provider from the graph and hands it to the model it
		/// builds.
		/// </summary>
		internal static readonly ThhK<bool> jlWo = new ThhK<bool>(typeof(plWg), "OrganicRemoveOverlapsStage", "CircularNodeDpKey");

		/// <summary>
		/// Set at the start of each ApplyLayout call and compared with maximumDuration in
		/// RunIterations, using the same gqw7.d() clock.
		/// </summary>
		private long startTime;

		/// <summary>
		/// Counts sweeps across all RunIterations calls of one run and goes back to zero after each
		/// time check, so the clock is read once every maxIterations sweeps.
		/// </summary>
		private int iterationCount;

		/// <summary>
		/// Once set by a time or abort check, it ends both phase loops in ApplyLayout and the sweep
		/// loop in RunIterations.
		/// </summary>
		private bool stopped;

		private double minimumNodeDistance = 10.0;

		private long maximumDuration = long.MaxValue;

		public plWg([CanBeNull] jAYF core = null)
			: base(core)
		{
		}
		[SpecialName]
		public virtual long WjkU()
		{
			return maximumDuration;
		}
		[SpecialName]
		public virtual void wjkF(long b)
		{
			if (b < 0)
			{
				throw new ArgumentException("Maximum duration is negative: " + b.ToString());
			}
			maximumDuration = b;
		}
		[SpecialName]
		public virtual double ojcJ()
		{
			return minimumNodeDistance;
		}
		[SpecialName]
		public virtual void bjcK(double b)
		{
			if (b < 0.0)
			{
				throw new ArgumentException("Negative minimum node distance: " + b.ToString());
			}
			minimumNodeDistance = b;
		}
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			if (fjMc != null)
			{
				fjMc.ApplyLayout(graph);
			}
			startTime = gqw7.d();
			stopped = false;
			iterationCount = 0;
			chOO backup = new chOO(graph);
			backup.xjbP(graph.Cjbp());
			IDataProvider circularNodes = graph.ijb7(jlWo);
			bVXY model = new bVXY(graph, minimumNodeDistance, circularNodes);
			// Starting at MaxValue makes the first phase loop run at least once.
			double energy = double.MaxValue;
			khli abortHandler = khli.shl7(graph);
			// RunIterations returns MinValue when the model energy is already zero, which also
			// ends this loop.
			while (!abortHandler.nYq9() && !stopped && energy > 0.0)
			{
				BVCG.a(model);
				for (int i = 0; i < model.e(); i++)
				{
					model.b(i).f();
				}
				energy = RunIterations(model, abortHandler);
			}
			// Starts true so the overlap phase checks the model at least once.
			bool overlapsFound = true;
			while (!abortHandler.nYq9() && !stopped && overlapsFound)
			{
				BVCG.a(model);
				OverlapCollector collector = new OverlapCollector(model);
				lAu0.MAu6(model.g(), collector);
				overlapsFound = collector.FoundOverlap();
				if (overlapsFound)
				{
					for (int i = 0; i < model.e(); i++)
					{
						model.b(i).f();
					}
					// MinValue means the model energy was zero and no node was moved, so the phase
					// stops instead of repeating with the same positions.
					if (RunIterations(model, abortHandler) == double.MinValue)
					{
						break;
					}
				}
			}
			model.BjeZ();
			backup.xY6i();
		}
		private double RunIterations(bVXY model, khli abortHandler)
		{
			double energy = model.c();
			if (energy == 0.0)
			{
				return double.MinValue;
			}
			// Twice the energy makes the first improvement test pass: the difference equals
			// energy, which exceeds 0.0001 times twice the energy.
			double previousEnergy = 2.0 * energy;
			Lqf3 nodes = model.f();
			// Graphs with more than 5000 nodes check the clock every 500 sweeps instead of 1500.
			int maxIterations = ((nodes.Count > 5000) ? 500 : 1500);
			// Example: previous 1000 and current 999.95 give a gain of 0.05, below the 0.1
			// threshold, so sweeping ends.
			while (!stopped && energy > 0.0 && previousEnergy - energy > 0.0001 * previousEnergy)
			{
				iterationCount++;
				previousEnergy = energy;
				for (int i = 0; i < nodes.Count; i++)
				{
					hVXE node = (hVXE)nodes[i];
					// Nodes whose c() is not positive, NaN included, or whose e() is set keep
					// their place this sweep.
					if (!(node.c() > 0.0) || node.e())
					{
						continue;
					}
					double sumX = 0.0;
					double sumY = 0.0;
					double weightSum = 0.0;
					// Tracks the largest j() among neighbors that have l() set; it is used after
					// the move.
					double maxFixedY = double.MinValue;
					for (int j = 0; j < node.h(); j++)
					{
						iVo6 edge = node.a(j);
						hVXE neighbor = edge.c(node);
						double neighborX = neighbor.k();
						double neighborY = neighbor.j();
						if (neighbor.l() && neighborY > maxFixedY)
						{
							maxFixedY = neighborY;
						}
						double dx = node.k() - neighborX;
						double dy = node.j() - neighborY;
						// The target for each edge lies at distance edge.a() from the neighbor
						// along their current line. Example: node at (3,4), neighbor at (0,0),
						// edge.a() 10 give scale 2 and the point (6,8).
						double scale = edge.a() / Math.Sqrt(dx * dx + dy * dy);
						double weight = edge.c();
						sumX += weight * (neighborX + scale * dx);
						sumY += weight * (neighborY + scale * dy);
						weightSum += weight;
					}
					// The new position is the weighted mean of those per-edge points, weighted by
					// edge.c().
					node.d(sumX / weightSum);
					node.c(sumY / weightSum);
					for (int j = 0; j < node.h(); j++)
					{
						iVo6 edge = node.a(j);
						double oldLength = edge.b();
						double newLength = edge.BjeZ();
						double delta = newLength - oldLength;
						// When the neighbor has l() set and this edge did not get shorter, the
						// node is marked with a(true).
						if (edge.c(node).l() && newLength >= oldLength && newLength > 0.0)
						{
							node.a(true);
						}
						// Each length change is added to the running energy and passed to both end
						// objects of the edge, so their totals match the sweep.
						if (delta != 0.0)
						{
							energy += delta;
							edge.d().a(delta);
							edge.e().a(delta);
						}
					}
					// When c() has reached b() on a node with e() set, b() is set just past the
					// highest such neighbor, 0.1 beyond maxFixedY.
					if (node.c() >= node.b() && node.e())
					{
						node.b(maxFixedY + 0.1);
					}
				}
				if (iterationCount >= maxIterations)
				{
					iterationCount = 0;
					long elapsed = gqw7.d() - startTime;
					// The energy is returned with stopped set, so the caller's loops exit too.
					if (abortHandler.nYq9() || elapsed > maximumDuration)
					{
						stopped = true;
						return energy;
					}
				}
			}
			return energy;
		}

		/// <summary>
		/// Gets candidate pairs from lAu0.MAu6. Each pair that passes hVXE.c and does not have l()
		/// set on both nodes is added to the model. The flag is never cleared, so each round uses a
		/// new collector.
		/// </summary>
		private class OverlapCollector : lAu0.wAuB
		{
			private readonly bVXY model;

			private bool overlapFound;

			internal OverlapCollector(bVXY model)
			{
				this.model = model;
			}

			public virtual bool FoundOverlap()
			{
				return overlapFound;
			}

			public virtual void Ej2q(object first, object second)
			{
				hVXE firstNode = (hVXE)first;
				hVXE secondNode = (hVXE)second;
				if (!hVXE.c(firstNode, secondNode))
				{
					return;
				}
				if (firstNode.l() && secondNode.l())
				{
					return;
				}
				model.a(firstNode, secondNode);
				overlapFound = true;
			}
		}
	}
	/// <summary>
	/// The private constructor means only the nested classes can subclass. qYjL writes the
	/// restriction into the AVsX from JYjn. The cage types also pass their bounds and shape through
	/// Tji1 and ojim, which do nothing by default.
	/// </summary>
	public abstract class alWa
	{
		private sealed class NoneRestriction : alWa
		{
			public NoneRestriction()
			{
			}

			internal override void qYjL(SVDe p0)
			{
				JYjn(p0).a();
			}

			public override string ToString()
			{
				return "OutputRestriction.NONE";
			}
		}

		private sealed class RectangularCageRestriction : alWa
		{
			private readonly double x;

			private readonly double y;

			private readonly double width;

			private readonly double height;

			private BVse bounds;

			public RectangularCageRestriction(double a, double b, double c, double d)
			{
				x = a;
				y = b;
				width = c;
				height = d;
				bounds = new QVyx(new DqDb(a, b, c, d));
			}

			internal override void qYjL(SVDe a)
			{
				JYjn(a).a(x, y, width, height);
			}

			/// <summary>
			/// The rectangle serves as both the bounds and the shape.
			/// </summary>
			internal override void Tji1(SVDe a, LqyC b)
			{
				a.a(bounds);
				a.c(bounds);
			}

			internal override void ojim(SVDe a, LqyC b)
			{
				a.b(bounds);
				a.d(bounds);
			}

			public override string ToString()
			{
				return "Rectangular Cage OutputRestriction x:" + x.ToString() + " y:" + y.ToString() + " w:" + width.ToString() + " h:" + height.ToString();
			}
		}

		private sealed class CircularCageRestriction : alWa
		{
			private readonly double centerX;

			private readonly double radius;

			private readonly double centerY;

			private BVse bounds;

			private BVse shape;

			/// <summary>
			/// Takes centre X, radius, centre Y in that order, which differs from the factory clW8.
			/// Example: clW8(10, 20, 5) gives centre (10,20), radius 5 and bounds (5,15,10,10).
			/// </summary>
			public CircularCageRestriction(double a, double b, double c)
			{
				centerX = a;
				radius = b;
				centerY = c;
				bounds = new QVyx(new DqDb(a - b, c - b, b * 2.0, b * 2.0));
				shape = new JVaS(a, c, b, b);
			}

			internal override void qYjL(SVDe a)
			{
				JYjn(a).a(centerX, centerY, radius);
			}

			internal override void Tji1(SVDe a, LqyC b)
			{
				a.a(bounds);
				a.c(shape);
			}

			internal override void ojim(SVDe a, LqyC b)
			{
				a.b(bounds);
				a.d(shape);
			}

			public override string ToString()
			{
				return "Circular Cage OutputRestriction center x:" + centerX.ToString() + " center y:" + centerY.ToString() + " radius:" + radius.ToString();
			}
		}

		private sealed class EllipticalCageRestriction : alWa
		{
			private readonly double x;

			private readonly double y;

			private readonly double width;

			private readonly double height;

			private BVse bounds;

			private BVse shape;

			public EllipticalCageRestriction(double a, double b, double c, double d)
			{
				x = a;
				y = b;
				width = c;
				height = d;
				bounds = new QVyx(new DqDb(a, b, c, d));
				// The shape is centred in the box. Example: x 0, y 0, width 40, height 20 give
				// centre (20,10) and radii 20 and 10.
				shape = new JVaS(a + c * 0.5, b + d * 0.5, c * 0.5, d * 0.5);
			}

			internal override void qYjL(SVDe a)
			{
				JYjn(a).b(x, y, width, height);
			}

			internal override void Tji1(SVDe a, LqyC b)
			{
				a.a(bounds);
				a.c(shape);
			}

			internal override void ojim(SVDe a, LqyC b)
			{
				a.b(bounds);
				a.d(shape);
			}

			public override string ToString()
			{
				return "Elliptical Cage OutputRestriction x:" + x.ToString() + " y:" + y.ToString() + " width:" + width.ToString() + " height:" + height.ToString();
			}
		}

		private sealed class AspectRatioRestriction : alWa
		{
			private readonly double ratio;

			public AspectRatioRestriction(double a)
			{
				ratio = a;
			}

			internal override void qYjL(SVDe a)
			{
				JYjn(a).a(ratio);
			}

			public override string ToString()
			{
				return "Aspect Ratio OutputRestriction " + ratio.ToString();
			}
		}

		[NotNull]
		public static readonly alWa None = new NoneRestriction();

		internal abstract void qYjL(SVDe p0);

		internal virtual void Tji1(SVDe a, LqyC b)
		{
		}

		internal virtual void ojim(SVDe a, LqyC b)
		{
		}

		internal virtual AVsX JYjn(SVDe a)
		{
			IIterator iterator = mqf8.c<object>(a.ad());
			while (iterator.HasNext())
			{
				XVsv item = (XVsv)iterator.Next();
				if (item is AVsX)
				{
					return (AVsX)item;
				}
			}
			AVsX restriction = new AVsX();
			a.a(restriction);
			return restriction;
		}

		private alWa()
		{
		}

		[NotNull]
		public static alWa QlWD(double a, double b, double c, double d)
		{
			if (c <= 0.0)
			{
				throw new ArgumentException("Width and height of the restriction rectangle need to be > 0.");
			}
			if (d <= 0.0)
			{
				throw new ArgumentException("Width and height of the restriction rectangle need to be > 0.");
			}
			return new RectangularCageRestriction(a, b, c, d);
		}

		[NotNull]
		public static alWa clW8(double a, double b, double c)
		{
			if (c <= 0.0)
			{
				throw new ArgumentException("Radius of restriction circle needs to be > 0.");
			}
			return new CircularCageRestriction(a, c, b);
		}

		[NotNull]
		public static alWa qlWI(double a, double b, double c, double d)
		{
			if (c <= 0.0)
			{
				throw new ArgumentException("Width and height of the restriction ellipse need to be > 0.");
			}
			if (d <= 0.0)
			{
				throw new ArgumentException("Width and height of the restriction ellipse need to be > 0.");
			}
			return new EllipticalCageRestriction(a, b, c, d);
		}

		[NotNull]
		public static alWa GlWf(double a)
		{
			if (a <= 0.0)
			{
				throw new ArgumentException("Aspect ratio needs to be > 0.");
			}
			return new AspectRatioRestriction(a);
		}
	}
	public class blXm : nAvr
	{
		private Qlmf innerStage;

		public blXm([CanBeNull] jAYF core = null)
			: base(null)
		{
			if (core == null)
			{
				core = new FlXN();
			}
			innerStage = new Qlmf((jAYF)null);
			IYjs = core;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			jAYF core = fjMc;
			if (core != null)
			{
				core.ApplyLayout(graph);
			}
			innerStage.ApplyLayout(graph);
		}

		[CanBeNull]
		public virtual Hlxf IjQH
		{
			get
			{
				return innerStage.IjQH;
			}
			set
			{
				innerStage.IjQH = value;
			}
		}

		[CanBeNull]
		public virtual jAYF IYjs
		{
			get
			{
				return innerStage.fjMc;
			}
			set
			{
				innerStage.fjMc = value;
			}
		}
	}
	public class llXU : mqZr, jAYF
	{
		private jAYF coreLayouter;

		internal double[] vlXT;

		internal double[] LlX0;

		internal double[] xlX6;

		internal double[] xlXv;

		internal rAp6[] rlXB;

		private double minimumNodeDistance;

		public llXU(double a)
			: this(new hqDO(42L), a)
		{
		}

		internal llXU(hqDO random, double distance)
		{
			if (distance < 0.0)
			{
				throw new ArgumentException("Minimum node distance is negative: " + distance.ToString());
			}
			minimumNodeDistance = distance;
		}
		[SpecialName]
		public virtual double ojcJ()
		{
			return minimumNodeDistance;
		}
		[SpecialName]
		public virtual void bjcK(double a)
		{
			if (a < 0.0)
			{
				throw new ArgumentException("Minimum node distance is negative: " + a.ToString());
			}
			minimumNodeDistance = a;
		}
		/// <summary>
		/// Keeps the original node centers as targets. After each FlXN run it measures how far
		/// nodes moved. If they moved too far, it spreads the targets about their mean, writes them
		/// back and runs again.
		/// </summary>
		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			if (coreLayouter != null)
			{
				coreLayouter.ApplyLayout(graph);
			}
			if (graph.qAm8() < 1)
			{
				return;
			}
			rlXB = graph.DAmL();
			vlXT = new double[rlXB.Length];
			LlX0 = new double[rlXB.Length];
			xlX6 = new double[rlXB.Length];
			xlXv = new double[rlXB.Length];
			double sumX = 0.0;
			double sumY = 0.0;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			for (int i = rlXB.Length - 1; i >= 0; i--)
			{
				eAYX nodeLayout = graph.yj2l(rlXB[i]);
				if (minimumNodeDistance > 0.0)
				{
					// The stored sizes are enlarged by the minimum distance when it is positive.
					xlX6[i] = nodeLayout.Aj2A + minimumNodeDistance;
					xlXv[i] = nodeLayout.Vj2V + minimumNodeDistance;
				}
				else
				{
					xlX6[i] = nodeLayout.Aj2A;
					xlXv[i] = nodeLayout.Vj2V;
				}
				double centerX = nodeLayout.X + nodeLayout.Aj2A / 2.0;
				double centerY = nodeLayout.Y + nodeLayout.Vj2V / 2.0;
				vlXT[i] = centerX;
				sumX += centerX;
				LlX0[i] = centerY;
				sumY += centerY;
				double halfWidth = 0.5 * nodeLayout.Aj2A;
				double halfHeight = 0.5 * nodeLayout.Vj2V;
				if (centerX + halfWidth > maxX)
				{
					maxX = centerX + halfWidth;
				}
				if (centerY + halfHeight > maxY)
				{
					maxY = centerY + halfHeight;
				}
				if (centerX - halfWidth < minX)
				{
					minX = centerX - halfWidth;
				}
				if (centerY - halfHeight < minY)
				{
					minY = centerY - halfHeight;
				}
			}
			// Bounding-box area of the original nodes, at least 1, so the threshold below is never
			// zero.
			double area = Math.Max((maxX - minX) * (maxY - minY), 1.0);
			FlXN organic = new FlXN();
			organic.bjcK(minimumNodeDistance);
			organic.MYjy(false);
			organic.kYjQ(true);
			organic.oYjf(HlgW.MainlySubset);
			int remainingRounds = 10;
			bool repeat;
			do
			{
				organic.ApplyLayout(graph);
				double squaredSum = 0.0;
				double maxSquared = 0.0;
				for (int i = rlXB.Length - 1; i >= 0; i--)
				{
					double dx = vlXT[i] - graph.ajKU(rlXB[i]);
					double dy = LlX0[i] - graph.EjKF(rlXB[i]);
					squaredSum += dx * dx + dy * dy;
					maxSquared = Math.Max(maxSquared, dx * dx + dy * dy);
				}
				squaredSum /= rlXB.Length;
				// Root-mean-square displacement divided by 2.5 percent of the square root of the
				// area. Values above 1.01 count as too far.
				double ratio = Math.Sqrt(squaredSum) / (Math.Sqrt(area) * 0.025);
				// remainingRounds is decremented only when the ratio test passes, so at most 10
				// rescales and 11 runs happen. The loop also stops once no node moved by the
				// minimum distance or more.
				repeat = ratio > 1.01 && remainingRounds-- > 0 && Math.Sqrt(maxSquared) >= minimumNodeDistance;
				if (repeat)
				{
					double meanX = sumX / rlXB.Length;
					double meanY = sumY / rlXB.Length;
					sumX = (sumY = 0.0);
					// Example: ratio 4 gives 1.05 + 0.1 = 1.15. A ratio of 361 or more hits the
					// cap of 2.
					double factor = Math.Min(2.0, 1.05 + Math.Sqrt(ratio) * 0.05);
					// The area grows by the square of the factor, so the threshold grows as the
					// targets spread.
					area *= factor * factor;
					for (int i = rlXB.Length - 1; i >= 0; i--)
					{
						// Targets are scaled about their mean and the sums are rebuilt for the
						// next round.
						vlXT[i] = meanX + (vlXT[i] - meanX) * factor;
						sumX += vlXT[i];
						LlX0[i] = meanY + (LlX0[i] - meanY) * factor;
						sumY += LlX0[i];
						graph.djKu(rlXB[i], vlXT[i], LlX0[i]);
					}
				}
			}
			while (repeat);
		}

		[CanBeNull]
		public virtual jAYF fjMc
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				coreLayouter = value;
			}
		}
	}
}
