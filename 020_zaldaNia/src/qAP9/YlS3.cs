/*
 * Assigns a layer to every node one connected component at a time, with GhOA hiding the other
 * components while one is handled. For each component, a first layering comes from the node order
 * of khjP.mhj3. The edges mqP3.a returns for that layering are added to the reversed-edge list.
 * The chosen policy may then refine the layering: push-down moves nodes toward their LApb
 * neighbours, and longest path reruns ohYl.Simple from the current layers. The result is the
 * largest height of any component.
 */
namespace qAP9
{
	using zaldaNia.Algorithms;

	/// <summary>
	/// Assigns layers to the nodes of a digraph, one connected component at a time.
	/// </summary>
	public class YlS3 : MqA5, UqAo
	{
		/// <summary>
		/// OYUP accepts policy values 0 to 2; 0, the field's default, keeps the first layering
		/// unchanged.
		/// </summary>
		private const sbyte PushDownPolicy = 1;
		private const sbyte LongestPathPolicy = 2;

		internal sbyte qlSO;

		public YlS3()
		{
		}

		/// <summary>
		/// Returns the current ranking policy. </summary>
		/// <seealso cref="OYUP"/>
		public virtual ClD8 YYUG()
		{
			return (ClD8)qlSO;
		}

		/// <summary>
		/// Sets the ranking policy. If an unknown policy is passed,
		/// an <c>ArgumentException</c> will be thrown.
		/// </summary>
		/// <seealso cref="YYUG"/>
		public virtual void OYUP(ClD8 b)
		{
			sbyte policy = (sbyte) b;
			if (policy < 0 || policy > LongestPathPolicy)
			{
				throw new System.ArgumentException("Unknown ranking policy: " + policy);
			}
			qlSO = policy;
		}

		internal virtual int njrP(LqyC b, NqCc c, Phhn d)
		{
			if (b.fAm4())
			{
				return 0;
			}
			NqCc componentMap = b.IjbT();
			int componentCount = AhRC.qhRt(b, componentMap);
			GhOA hider = new GhOA(b, componentMap);
			int maxHeight = 0;
			for (int i = 0; i < componentCount; i++)
			{
				hider.OY6v(i);
				// Layers restart at 0 in each component, so components share layer numbers and the
				// overall count is their maximum.
				int height = njrP((zaldaNia.Algorithms.Graph) b, c);
				a((zaldaNia.Algorithms.Graph) b, c, d);
				if (qlSO == PushDownPolicy)
				{
					a((zaldaNia.Algorithms.Graph) b, c, height);
				}
				else if (qlSO == LongestPathPolicy)
				{
					a((zaldaNia.Algorithms.Graph) b, c, height);
					// Push-down keeps the height; longest path may change it, and the new value is
					// used.
					height = a((zaldaNia.Algorithms.Graph) b, c);
				}
				maxHeight = System.Math.Max(maxHeight, height);
			}
			hider.xY6i();
			b.Djb6(componentMap);
			return maxHeight;
		}

		int MqA5.njrP(LqyC b, NqCc c, Phhn d)
		{
			return njrP(b, c, d);
		}

		/// <summary>
		/// Assigns each node the layer following the highest layer of its
		/// predecessors, visiting the nodes in reversed order.
		/// </summary>
		/// <returns> the number of layers </returns>
		internal virtual int njrP(zaldaNia.Algorithms.Graph b, NqCc c)
		{
			Cqsf t = khjP.mhj3(b);
			t.LqOx();
			int ig = 0;
			for (gqJh gq = t.iqsw(); gq.vj5N(); gq.fj57())
			{
				// All nodes start at -1, so a neighbour not yet visited adds nothing: with only
				// such neighbours the maximum stays -1 and the node gets layer 0.
				c.SetInt(gq.qjnJ, -1);
			}
			for (gqJh gq = t.iqsw(); gq.vj5N(); gq.fj57())
			{
				int treeIndegMax = -1;
				rAp6 n = gq.qjnJ;
				for (gqJh it1 = n.cAp2(); it1.vj5N(); it1.fj57())
				{
					treeIndegMax = System.Math.Max(treeIndegMax, c.GetInt(it1.qjnJ));
				}
				c.SetInt(n, treeIndegMax + 1);
				ig = System.Math.Max(ig, treeIndegMax + 1);
			}
			// ig is the highest layer, so ig + 1 is the count; a chain visited as a, b, c gets 0,
			// 1, 2 and returns 3.
			return ig + 1;
		}

		private void a(zaldaNia.Algorithms.Graph graph, NqCc layers, Phhn reversedEdges)
		{
			reversedEdges.sqOo(mqP3.a(graph, layers));
		}

		private void a(zaldaNia.Algorithms.Graph graph, NqCc layers, int maxLayer)
		{
			qqOh[] buckets = new qqOh[maxLayer + 1];
			for (int idx = 0; idx <= maxLayer; idx++)
			{
				buckets[idx] = new qqOh();
			}
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				buckets[layers.GetInt(nit.qjnJ)].XqOG(nit.qjnJ);
			}
			// Layers are handled from the top down, so neighbours above have already moved when a
			// node is checked. A node at layer 1 with LApb neighbours at 4 and 6 moves to 3 if its
			// XApW count is not below its YAp5 count. Buckets are filled once, so a moved node is
			// not visited again.
			for (int currLayer = maxLayer - 1; currLayer >= 0; currLayer--)
			{
				for (WVYw cursor = buckets[currLayer].Cursor(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 n = (rAp6) cursor.sj55;
					if (n.XApW() == 0)
					{
						continue;
					}
					int assign = maxLayer;
					for (gqJh eit = n.LApb(); eit.vj5N(); eit.fj57())
					{
						assign = System.Math.Min(assign, layers.GetInt(eit.qjnJ));
					}
					if (assign <= layers.GetInt(n) + 1)
					{
						continue;
					}
					if (n.XApW() >= n.YAp5())
					{
						layers.SetInt(n, assign - 1);
					}
				}
			}
		}

		private int a(zaldaNia.Algorithms.Graph graph, NqCc layers)
		{
			int[] dist = new int[graph.qAm8()];
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				rAp6 n = nit.qjnJ;
				dist[n.mApJ()] = layers.GetInt(n);
			}
			int[] weights = new int[graph.E];
			Mqfm.b(weights, 1);
			// Every edge weighs 1, and the current layers are the starting distances; the updated
			// distances become the layers.
			int height = ohYl.Simple(graph, dist, weights, long.MaxValue);
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				rAp6 n = nit.qjnJ;
				layers.SetInt(n, dist[n.mApJ()]);
			}

			return height;
		}

		/// <summary>
		/// computes the layering </summary>
		public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp)
		{
			new NqUY(this).qjrj(graph, layers, ldp);
		}

	}
}
