using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// The quick force-directed pass of <see cref="SmartOrganicLayouter"/>, run in rounds: in each round every node is
	/// pushed away from every other node (k²/d) and pulled towards its neighbours (d²/k), k being the preferred edge
	/// length, and moves at most the current temperature, which falls from the initial temperature (times k / 10) to
	/// zero over the rounds and the final rounds. With node sizes considered the distance is taken between the nodes'
	/// borders (their half diagonals off). Without smart initial placement the nodes start at random places in a square
	/// of k times the square root of the node count; deterministic runs use a fixed seed. Written from its caller.
	/// </summary>
	public class RoundBasedLayouter : MultiStageLayouter
	{
		private bool deterministic;
		private bool smartInitialPlacement = true;
		private int preferredEdgeLength = 40;
		private bool nodeSizeAware = true;
		private int finalRounds = 2;
		private int rounds = 8;
		private int initialTemperature = 15;

		public virtual bool Deterministic
		{
			get { return deterministic; }
			set { deterministic = value; }
		}

		public virtual bool SmartInitialPlacement
		{
			get { return smartInitialPlacement; }
			set { smartInitialPlacement = value; }
		}

		public virtual int PreferredEdgeLength
		{
			get { return preferredEdgeLength; }
			set { preferredEdgeLength = value; }
		}

		public virtual bool NodeSizeAware
		{
			get { return nodeSizeAware; }
			set { nodeSizeAware = value; }
		}

		public virtual int FinalRounds
		{
			get { return finalRounds; }
			set { finalRounds = value; }
		}

		public virtual int Rounds
		{
			get { return rounds; }
			set { rounds = value; }
		}

		public virtual int InitialTemperature
		{
			get { return initialTemperature; }
			set { initialTemperature = value; }
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return true;
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			Node[] nodes = graph.GetNodeArray();
			int n = nodes.Length;
			if (n == 0)
			{
				return;
			}
			double k = Math.Max(1d, preferredEdgeLength);
			double[] x = new double[n];
			double[] y = new double[n];
			double[] radius = new double[n];
			System.Collections.Generic.Dictionary<Node, int> index = new System.Collections.Generic.Dictionary<Node, int>();
			ExtendedRandom random = deterministic ? new ExtendedRandom(42L) : new ExtendedRandom();
			double side = k * Math.Sqrt(n);
			for (int i = 0; i < n; i++)
			{
				index[nodes[i]] = i;
				x[i] = smartInitialPlacement ? graph.GetCenterX(nodes[i]) : random.NextDoubleInRange(0d, side);
				y[i] = smartInitialPlacement ? graph.GetCenterY(nodes[i]) : random.NextDoubleInRange(0d, side);
				radius[i] = nodeSizeAware ? Math.Sqrt(graph.GetWidth(nodes[i]) * graph.GetWidth(nodes[i]) + graph.GetHeight(nodes[i]) * graph.GetHeight(nodes[i])) / 2d : 0d;
			}
			int total = Math.Max(1, rounds + finalRounds);
			for (int round = 0; round < total; round++)
			{
				double temperature = initialTemperature * k / 10d * (total - round) / total;
				double[] dx = new double[n];
				double[] dy = new double[n];
				for (int i = 0; i < n; i++)
				{
					for (int j = i + 1; j < n; j++)
					{
						double ex = x[i] - x[j];
						double ey = y[i] - y[j];
						double length = Math.Sqrt(ex * ex + ey * ey);
						if (length < 0.0001)
						{
							ex = random.NextDoubleInRange(-1d, 1d);
							ey = random.NextDoubleInRange(-1d, 1d);
							length = Math.Sqrt(ex * ex + ey * ey) + 0.0001;
						}
						double distance = Math.Max(0.0001, length - radius[i] - radius[j]);
						double force = k * k / distance;
						dx[i] += ex / length * force;
						dy[i] += ey / length * force;
						dx[j] -= ex / length * force;
						dy[j] -= ey / length * force;
					}
				}
				for (IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
				{
					int s = index[edgeCursor.Edge.Source];
					int t = index[edgeCursor.Edge.Target];
					if (s == t)
					{
						continue;
					}
					double ex = x[s] - x[t];
					double ey = y[s] - y[t];
					double length = Math.Max(0.0001, Math.Sqrt(ex * ex + ey * ey));
					double distance = Math.Max(0d, length - radius[s] - radius[t]);
					double force = distance * distance / k;
					dx[s] -= ex / length * force;
					dy[s] -= ey / length * force;
					dx[t] += ex / length * force;
					dy[t] += ey / length * force;
				}
				for (int i = 0; i < n; i++)
				{
					double length = Math.Sqrt(dx[i] * dx[i] + dy[i] * dy[i]);
					if (length > 0d)
					{
						double step = Math.Min(length, temperature);
						x[i] += dx[i] / length * step;
						y[i] += dy[i] / length * step;
					}
				}
			}
			for (int i = 0; i < n; i++)
			{
				graph.SetCenter(nodes[i], x[i], y[i]);
			}
			for (IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
			{
				LayoutHelper.ResetPath(graph, edgeCursor.Edge);
			}
		}
	}
}
