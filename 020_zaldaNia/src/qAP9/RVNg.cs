namespace qAP9
{
	/// <summary>
	/// Stage that assigns each edge its ranking value and moves the edges collected from the tree
	/// behind all other edges before running the base implementation.
	/// </summary>
	internal class RVNg : mVTb
	{
	  private uVcl graphInfo;
	  private QV7c tree;

	  public virtual void a(uVcl value)
	  {
		graphInfo = value;
	  }

	  public virtual void a(QV7c value)
	  {
		tree = value;
	  }

	  public override void Oj5u() 
	  {
		XqXT edgeValues = lVTn.a().Cjb0();
		XV3n ranking = (XV3n)(object)lVTn.b();
		int maxValue = 0;
		XqXT markedEdges;

		fqJR edgeEnum = lVTn.a().Cjbp();
		while (edgeEnum.vj5N())
		{
		  zaldaNia.Algorithms.Edge edge = edgeEnum.SjnK;
		  int value = ranking.e(edge);
		  maxValue = System.Math.Max(maxValue, value);
		  edgeValues.SetInt(edge, value);
		  edgeEnum.fj57();
		}

		markedEdges = uhOT.ahOd();
		fqJR collectedEnum = CollectEdges().thhs();
		while (collectedEnum.vj5N())
		{
		  zaldaNia.Algorithms.Edge edge = collectedEnum.SjnK;
		  edgeValues.SetInt(lVTn.c(edge), 50000 + maxValue);
		  markedEdges.SetBool(edge, true);
		  collectedEnum.fj57();
		}

		((mVTb)this).a((IDataProvider)edgeValues);
		WVTL.ujeh(TV6R.TV6G, markedEdges);
		base.Oj5u();
		WVTL.Ijbk(TV6R.TV6G);

		lVTn.a().Fjbv(edgeValues);
	  }

	  /// <summary>
	  /// Collects the edges of the graph nodes that belong to the visited tree nodes.
	  /// </summary>
	  private Phhn CollectEdges()
	  {
		EdgeCollector collector = new EdgeCollector(this);
		cVkA.c((IVNK)collector, (FV7t)tree);

		return collector.Edges;
	  }

	  private class EdgeCollector : IVNK 
	  {
		private readonly RVNg owner;
		internal Phhn Edges;

		public virtual void ejoa(lV7L node)
		{
		  if (node.hl())
		  {
			return;
		  }
		  if (node.hk())
		  {
			return;
		  }
		  rAp6 graphNode = ((nV7W)node).a();
		  fqJR edgeEnum = owner.graphInfo.sj2T(graphNode).thhs();
		  while (edgeEnum.vj5N())
		  {
			zaldaNia.Algorithms.Edge edge = edgeEnum.SjnK;
			Edges.Add(edge);
			edgeEnum.fj57();
		  }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">The stage whose graph information is used.</param>
		public EdgeCollector(RVNg owner) 
		{
		  this.owner = owner;
		  this.Edges = new Phhn();
		}
	  }
	}
}
