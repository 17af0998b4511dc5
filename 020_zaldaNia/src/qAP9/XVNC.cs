/*
 * Splits every edge whose two ends sit on one branch of the tree: when the node returned by uV7n.a
 * for the two ends is one of those ends, a zero-size node is inserted under that end's hj() node
 * and the edge is replaced by two edges, source to new node and new node to target. Edge weights
 * and bend info of the removed edge are then carried over to the new pair. SplitEdges reads the
 * tree, graph, graphInfo and defaultInfo fields, so they must describe the same graph before it
 * runs. The rest of the class is option getters and setters.
 */
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// A layout stage that splits edges between nested nodes and carries over their edge weights and bend information.
	/// </summary>
	internal class XVNC : bAT6
	{
		private QV7c tree = null;
		private uVcl graphInfo = null;

		private LqyC graph = null;
		private int limit = 0;
		private Phhn edgeList = null;

		private Cqsf nodeSet = null;
		private Tlcn defaultInfo = null;

		private int multiplicity = 1;
		private bool fifthOption = true;
		private bool sixthOption = true;
		private long maximumDuration = long.MaxValue;

		private bool fourthOption = false;
		private bool firstOption = false;
		private bool secondOption = false;
		private bool thirdOption = true;


		/// <summary>
		/// Default constructor
		/// </summary>
		public XVNC()
		{
		  tree = null;
		  sjiy(false);
		  VjMA(false);
		  zjiN = new XlQL(null);
		  RjiQ(true);
	    
		  defaultInfo = new Tlcn();
		  // The int literal selects the a(int) overload, so this sets limit to 25, not
		  // maximumDuration.
		  this.a(25);
		}

		public virtual long a()
		{
		  return maximumDuration;
		}

		public virtual void a(long value)
		{
		  maximumDuration = value;
		}

		public virtual bool b()
		{
		  return firstOption;
		}

		public virtual void a(bool value)
		{
		  firstOption = value;
		}

		public virtual bool c()
		{
		  return secondOption;
		}

		public virtual void b(bool value)
		{
		  secondOption = value;
		}

		public virtual bool d()
		{
		  return thirdOption;
		}

		public virtual void c(bool value)
		{
		  thirdOption = value;
		}

		public virtual bool e()
		{
		  return fourthOption;
		}

		public virtual void d(bool value)
		{
		  fourthOption = value;
		}

		public virtual void a(QV7c value)
		{
		  tree = value;
		}

		public virtual Tlcn f()
		{
		  return defaultInfo;
		}

		public virtual void a(Tlcn value)
		{
		  defaultInfo = value;
		}

		public virtual int g()
		{
		  return limit;
		}
	    
		public virtual void a(int value)
		{
		  limit = value;
		}

		public virtual int h()
		{
		  return multiplicity;
		}

		public virtual void b(int value)
		{
		  multiplicity = value;
		}

		public virtual bool i()
		{
		  return fifthOption;
		}

		public virtual void e(bool value)
		{
		  fifthOption = value;
		}

		public virtual bool j()
		{
		  return sixthOption;
		}

		public virtual void f(bool value)
		{
		  sixthOption = value;
		}

		/// <summary>
		/// Creates a collection of the given objects.
		/// </summary>
		private static Lqf3 CreateCollection(object[] items)
		{
		  // The capacity matches the array length; an empty array yields an empty collection.
		  Lqf3 l = new Lqf3(items.Length);
		  for (int m = 0; m < items.Length; m++)
		  {
		l.Add(items[m]);
		  }
		  return l;
		}

		internal virtual void k()
		{
		  fqJR edgeEnum = graph.Cjbp();
		  while (edgeEnum.vj5N())
		  {
			zaldaNia.Algorithms.Edge edge = edgeEnum.SjnK;
			Phhn tokenAndKeyN2 = graphInfo.Cjof(edge);
			// Edges without a replacement list are left alone.
			if (tokenAndKeyN2 != null)
			{
			  graph.ejbq(tokenAndKeyN2.Vhha().Target);
			}
			edgeEnum.fj57();
		  }
		}

		/// <summary>
		/// Splits each edge whose end node is an ancestor of the other end in the tree:
		/// a new node is inserted below the parent of that ancestor and the edge is replaced by a path of length 2.
		/// </summary>
		private void SplitEdges(XqXT edgeWeights, XqXT bendInfos)
		{
		  fqJR edgeEnum = graph.Cjbp();
		  // The cursor starts at the last edge (wj5d also reaches the last element in other
		  // enumerations here) and moves with pj5k instead of fj57.
		  edgeEnum.wj5d();
		  while (edgeEnum.vj5N())
		  {
			zaldaNia.Algorithms.Edge edge = edgeEnum.SjnK;
			// Self-loops are never split.
			if (edge.Source != edge.Target)
			{
		nV7W gridNodeA = tree.a(edge.Source);
		nV7W gridNodeB = tree.a(edge.Target);
		nV7W ancestor = (nV7W) uV7n.a(gridNodeA, gridNodeB);

		nV7W oldNode = null;
		bool split = true;
		if (ancestor == gridNodeA)
		{
		  oldNode = (nV7W) gridNodeA.hj();
		}
		else if (ancestor == gridNodeB)
		{
		  oldNode = (nV7W) gridNodeB.hj();
		}
		else
		{
		  // Ends on separate branches keep their edge unchanged.
		  split = false;
		}

		if (split)
		{
		  rAp6 newRoundImage = graph.tjbA();
		  // The inserted node has zero width and height.
		  graph.Mjem(newRoundImage, 0, 0);
		  nV7W s = tree.a(oldNode, newRoundImage);
		  oldNode.b((WV7J) s);
				    
		  zaldaNia.Algorithms.Edge e1 = graph.fjbV(edge.Source, newRoundImage);
		  zaldaNia.Algorithms.Edge e2 = graph.fjbV(newRoundImage, edge.Target);
				    
		  // Order matters: e1 is read as the first edge (Vhha) and e2 as the last (RhhD) by both
		  // remap methods.
		  Phhn edgeKeyList = new Phhn();
		  edgeKeyList.XqOG(e1);
		  edgeKeyList.XqOG(e2);
		  this.RemapEdgeWeights(edge, edgeKeyList, edgeWeights, false);
		  this.RemapBendInfo(edge, edgeKeyList, bendInfos);
		  graphInfo.b(edge, edgeKeyList);
		  // Removed only after remapping, because both remap methods look up the old edge's data.
		  graph.xjbP(edge);
		}
			}
			edgeEnum.pj5k();
		  }
		}

		/// <summary>
		/// Distributes the edge weights of the replaced edge to the first and the last new edge.
		/// </summary>
		private void RemapEdgeWeights(zaldaNia.Algorithms.Edge oldEdge, Phhn newEdges, XqXT edgeWeightMap, bool alternativeRule)
		{
		  Lqf3 edgeWeights = (Lqf3) edgeWeightMap.Get(oldEdge);
		  // With no weights, or when rr() is true, the new edges get no weight entries.
		  if (edgeWeights == null)
		  {
		return;
		  }
		  if (edgeWeights.rr())
		  {
		return;
		  }
		  Lqf3 originalEdgeWeights = new Lqf3();
		  Lqf3 mappedEdgeWeights = new Lqf3();

		  IIterator eit = edgeWeights.ri();
		  while (eit.HasNext())
		  {
		YlAN edgeWeight = (YlAN) eit.Next();
		  YlRY edgeWeightPriority = edgeWeight.mj2H;
		  // Alternative rule: sjfe or Sjfb weights go to the last edge and all others to the
		  // first. Default rule: KjfB or sjfe weights go to the first edge and all others to the
		  // last, so sjfe weights land on opposite sides under the two rules.
		  if (alternativeRule)
		  {
			if (edgeWeightPriority.sjfe() || edgeWeightPriority.Sjfb())
			{
			  mappedEdgeWeights.Add(edgeWeight);
			}
			else
			{
			  originalEdgeWeights.Add(edgeWeight);
			}
		  }
		  else
		  {
			if (edgeWeightPriority.KjfB() || edgeWeightPriority.sjfe())
			{
			  originalEdgeWeights.Add(edgeWeight);
			}
			else
			{
			  mappedEdgeWeights.Add(edgeWeight);
			}
		  }
		  }
		  // Both lists are stored even when one is empty; the old edge's entry is left in the map.
		  edgeWeightMap.Set(newEdges.Vhha(), originalEdgeWeights);
		  edgeWeightMap.Set(newEdges.RhhD(), mappedEdgeWeights);
		}

		/// <summary>
		/// Unified access to the optional bend info and the default bend info. 
		/// </summary>
		private Tlcn GetBendInfo(zaldaNia.Algorithms.Edge edge, IDataProvider bendInfos)
		{
		  if (bendInfos != null && bendInfos.Get(edge) != null)
		  {
		return (Tlcn) bendInfos.Get(edge);
		  }
		  return defaultInfo;
		}

		/// <summary>
		/// Remaps the bend info of the replaced edge to the new edges.
		/// </summary>
		private void RemapBendInfo(zaldaNia.Algorithms.Edge oldEdge, Phhn newEdges, XqXT bendInfos)
		{
		  Tlcn topleftDeco = (Tlcn) bendInfos.Get(oldEdge);
		  // Without bend info on the old edge, the new edges are left untouched.
		  if (topleftDeco != null)
		  {
		int i = 0;
		fqJR newEdgeEnum = newEdges.thhs();
		while (newEdgeEnum.vj5N())
		{
		  zaldaNia.Algorithms.Edge newEdge = newEdgeEnum.SjnK;
		  Tlcn chemin = (Tlcn) bendInfos.Get(newEdge);
		  if (chemin == null)
		  {
			// For the two edges from SplitEdges, e1 (i = 0) gets IjNQ(0) and e2 (i = 1) gets
			// OjNS(0), so only the values at the inserted node are zeroed while the outer ends
			// keep the copied values.
			chemin = topleftDeco.YjbH();
			if (i > 0)
			{
			  chemin.OjNS(0);
			}
			if (i < newEdges.Count - 1)
			{
			  chemin.IjNQ(0);
			}
			bendInfos.Set(newEdge, chemin);
		  }
		  else
		  {
			// Existing info is merged by taking the larger value; the first edge also merges ljNy
			// and the last edge ajN4.
			double x = System.Math.Max(chemin.xYRt(), topleftDeco.xYRt());
			chemin.vYRL(x);
			if (i == 0)
			{
			  double y = System.Math.Max(chemin.ljNy(), topleftDeco.ljNy());
			  chemin.OjNS(y);
			}
			if (i == newEdges.Count - 1)
			{
			  double z = System.Math.Max(chemin.ajN4(), topleftDeco.ajN4());
			  chemin.IjNQ(z);
			}
		  }
		  newEdgeEnum.fj57();
		  i++;
		}
		  }
		}

		/// <summary>
		/// A comparator that orders edge weights based on their priority. 
		/// </summary>
		internal class EdgeWeightComparer : IComparer<object>
		{
		  public virtual int Compare(object first, object second)
		  {
		YlAN originalEdgeWeight = (YlAN) first;
		YlAN mappedEdgeWeight = (YlAN) second;
		YlRY originalEdgePriority = originalEdgeWeight.mj2H;
		YlRY mappedEdgePriority = mappedEdgeWeight.mj2H;
		// Ascending order puts KjfB weights (0) before sjfe weights (1), and all others (2) last.
		int originalWeightOrder = GetOrder(originalEdgePriority);
		int mappedWeightOrder = GetOrder(mappedEdgePriority);
		if (originalWeightOrder < mappedWeightOrder)
		{
		  return -1;
		}
		if (originalWeightOrder > mappedWeightOrder)
		{
		  return 1;
		}
		return 0;
		  }

		  /// <summary>
		  /// Maps a priority to its sort order.
		  /// </summary>
		  private int GetOrder(YlRY priority)
		  {
		// sjfe is tested first, so a priority for which both sjfe and KjfB hold gets order 1.
		if (priority.sjfe())
		{
		  return 1;
		}
		if (priority.KjfB())
		{
		  return 0;
		}
		return 2;
		  }
		}

		/// <summary>
		/// Adjusts the direction computed by the base implementation.
		/// </summary>
		private class PortDirectionStage : NAB6 
		{
		  protected override YlRY RjMg(YlRY value) 
		  {
		YlRY direction = base.RjMg(value);
		// The object returned by the base call is changed in place: pjfl gets 1 if AjfM holds,
		// else 2 if sjf7 holds, otherwise nothing changes.
		if (direction.AjfM()) 
		{
		  direction.pjfl((DqQL) 1);
		} 
		else if (direction.sjf7()) 
		{
		  direction.pjfl((DqQL) 2);
		}
		return direction;
		  }
		}
	}
}
