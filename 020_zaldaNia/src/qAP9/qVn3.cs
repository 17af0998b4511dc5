/*
 * Computes a radial layout in which each layer of nodes sits on a circle around one or more center
 * nodes. Yji9 drives a run: it picks the roots, reverses edges so they point away from the roots,
 * and has the rlDQ layerer (or an IlmA tree layerer when the graph is a tree) assign layers.
 * PlaceLayers then builds a tree of layer cells, alternates sector-angle and radius passes,
 * converts each radius and angle into a point, and routes every edge with one of seven FAQJ
 * routers. Data providers on the graph are swapped, removed or added during a run and put back
 * before Yji9 returns. Several fields carry state from one step of a run to a later step of the
 * same run.
 */
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;

	using Dlaz = qAP9.EqyH.Dlaz;

	public class qVn3 : bAT6
	{
	  /// <summary>
	  /// Key looked up in fjXo only when the center node policy is 3; nodes whose GetBool is true
	  /// under this key become the roots. The property setter rejects null.
	  /// </summary>
	  private object centerNodesDpKey;
	  /// <summary>
	  /// The seven routers, looked up by position in GetRouter, so the order set in the constructor
	  /// matters.
	  /// </summary>
	  private FAQJ[] edgeRouters;
	  /// <summary>
	  /// Passed to every jAQx router before it routes an edge in RouteEdges.
	  /// </summary>
	  private bool smoothRouting;
	  /// <summary>
	  /// When greater than zero and the layering is yl76.Ywzk, AssignAngles adds this amount to the
	  /// minimum node distance as extra room beside children on the outermost layer.
	  /// </summary>
	  private double extraSpacing;
	  private bool postProcessBends;
	  /// <summary>
	  /// Shared across runs. Yji9 sets its strategy and its layer field on each call, and the
	  /// constructor passes 150 to its IjXY.
	  /// </summary>
	  private rlDQ layerer;
	  /// <summary>
	  /// Created in PrepareLayering only when a FlHK layer-id provider exists. Yji9 releases it
	  /// with TjeK and clears the field once the run ends.
	  /// </summary>
	  private zqOz layerConstraints;
	  /// <summary>
	  /// Created lazily by AddSequenceConstraints for the first node that has a comparer. It is
	  /// released and cleared at the end of Yji9.
	  /// </summary>
	  private GqPM sequenceConstraints;
	  /// <summary>
	  /// The provider that was registered under rlDZ.KlDy before PrepareLayering or
	  /// AssignDendrogramLayers replaced it. Yji9 puts it back, or removes the key when this is
	  /// null.
	  /// </summary>
	  private IDataProvider savedLayerIds;
	  private bool considerNodeLabels;
	  private bool integratedNodeLabeling;
	  private iq4j edgeSettings;
	  /// <summary>
	  /// Filled by AhRC.qhRt in fjXo. AssignBundleParents reads it so that a closer parent from
	  /// another component does not win.
	  /// </summary>
	  private NqCc componentIds;
	  /// <summary>
	  /// Built in AssignBundleParents and published under lVn4 for the bundling pass. Yji9 disposes
	  /// it afterwards.
	  /// </summary>
	  private NqCc parentMap;
	  /// <summary>
	  /// Set for each run; true only when more than one edge has bundling info whose xjDG is true.
	  /// </summary>
	  private bool bundlingEnabled;
	  /// <summary>
	  /// Set when a run finds a single center node. AddNodeLabelSpace reads it under labeling
	  /// policy 0.
	  /// </summary>
	  private rAp6 centerNode;

	  private double minimumNodeDistance = 10;
	  private double layerSpacing = 25;
	  private double minimumLayerDistance = 100;
	  private double maximumChildSectorAngle = 180;
	  /// <summary>
	  /// Valid values are 0 to 3. In FindCenterNode, 0 uses ahuU.vhui, 1 uses ahuU.Khub and any
	  /// other value uses ahuU.whuM. With 3, fjXo first tries the nodes flagged under RjXT.
	  /// </summary>
	  private sbyte centerNodesPolicy = 2;
	  /// <summary>
	  /// The setter accepts only 1, 4, 6 and 7. A value of 6 needs user layers under wVnv, and 7
	  /// runs as 6 after AssignDendrogramLayers computes the layers.
	  /// </summary>
	  private sbyte layeringStrategy = 4;
	  /// <summary>
	  /// The setter accepts 1 and 5 to 7. GetRouter has no direct slot for 5, so 5 falls to its
	  /// default branch.
	  /// </summary>
	  private sbyte edgeRoutingStrategy = 5;
	  /// <summary>
	  /// Number of AssignAngles/ComputeRadii rounds that PlaceLayers runs after the first radius
	  /// pass.
	  /// </summary>
	  private int iterationCount = 2;
	  private double edgeSpacing = 25;
	  private double minimumBendAngle = 5;
	  private double minimumBendDistance = 50;
	  private double nodeLabelSpacing = 2;
	  /// <summary>
	  /// Valid values are 0 to 2. AddNodeLabelSpace and IsLabelCentered use it to decide whether
	  /// labels sit on the node center.
	  /// </summary>
	  private sbyte nodeLabelingPolicy = 1;

	  public qVn3()
	  {
		centerNodesDpKey = ElHJ.hlHr;
		edgeSettings = new iq4j();
		centerNode = null;
		sjiy(true);
		RjiQ(false);
		layerer = new rlDQ();
		layerer.IjXY(150);
		// GetRouter relies on these positions: 0 to 4 map directly, strategies 6 and 7 map to
		// slots 5 and 6, and the default branch picks slot 3 for same-layer edges and slot 4
		// otherwise.
		edgeRouters = new FAQJ[] {new EAzr(), new IAQ8(), new GAQD(), new dAzX(1), new dAzX(), new jAzo(), new VAQs()};
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double YjXq()
	  {
		return minimumNodeDistance;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void DjXl(double value)
	  {
		// Zero is accepted; only negative values throw.
		if (value >= 0)
		{
		  minimumNodeDistance = value;
		  return;
		}
		throw new System.ArgumentException("Distance may not be negative");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double xjXR()
	  {
		return layerSpacing;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void hjXG(double value)
	  {
		if (value >= 0)
		{
		  layerSpacing = value;
		  return;
		}
		throw new System.ArgumentException("Spacing value may not be negative");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double sjXj()
	  {
		return minimumLayerDistance;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void IjXY(double value)
	  {
		if (value >= 0)
		{
		  minimumLayerDistance = value;
		  return;
		}
		throw new System.ArgumentException("Minimal layer distance may not be negative");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double IjX3()
	  {
		return maximumChildSectorAngle;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void NjXO(double value)
	  {
		// The accepted range is 0 to 360 inclusive. At 360, ComputeRadius switches to the plain
		// circumference formula.
		if (value < 0)
		{
		  throw new System.ArgumentException("Child sector size may not be negative");
		}
		if (value > 360)
		{
		  throw new System.ArgumentException("Child sector size must be less or equal to 360 degrees");
		}
		maximumChildSectorAngle = value;
	  }

	  private double GetEdgeSpacing()
	  {
		return edgeSpacing;
	  }

	  private void SetEdgeSpacing(double value)
	  {
		// Unlike the other distance setters, zero is rejected here as well.
		if (value > 0)
		{
		  edgeSpacing = value;
		  return;
		}
		throw new System.ArgumentException("Spacing must be greater than 0");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double KjXm()
	  {
		return minimumBendAngle;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void QjXp(double value)
	  {
		// The accepted range is 0 to 90 degrees inclusive.
		if (value < 0)
		{
		  throw new System.ArgumentException("Minimum Bend Angle must be positive");
		}
		if (value > 90)
		{
		  throw new System.ArgumentException("Minimum Bend Angle must be less or equal to 90 degrees");
		}
		minimumBendAngle = value;
	  }

	  private bool IsSmoothRouting()
	  {
		return smoothRouting;
	  }

	  private void SetSmoothRouting(bool value)
	  {
		smoothRouting = value;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual gl7U VjXU()
	  {
		return (gl7U)centerNodesPolicy;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void TjXF(gl7U value)
	  {
		sbyte policy = (sbyte)value;
		if (policy >= 0 && policy <= 3)
		{
		  centerNodesPolicy = policy;
		  return;
		}
		throw new System.ArgumentException("No valid center node policy");
	  }

	  [NotNull]
	  public virtual object RjXT
	  {
		get
		{
		  return centerNodesDpKey;
		}
		set
		{
		  // A null key would make graph.ijb7 in fjXo meaningless, so it is refused here and not at
		  // lookup time.
		  if (value == null)
		  {
			throw new System.ArgumentException("Center nodes DataProvider key must not be null!");
		  }
		  centerNodesDpKey = value;
		}
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual yl76 jjXB()
	  {
		return (yl76)layeringStrategy;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void sjXE(yl76 value)
	  {
		// Only these four strategies are supported; 6 and 7 need extra data or preprocessing in
		// Yji9.
		switch ((sbyte)value)
		{
		  case 1:
		  case 4:
		  case 6:
		  case 7:
			layeringStrategy = (sbyte)value;
			return;
		}
		throw new System.ArgumentException("Invalid layering strategy");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual wl72 Rjcy()
	  {
		return (wl72)edgeRoutingStrategy;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void fjcS(wl72 value)
	  {
		sbyte strategy = (sbyte)value;
		// Accepts 1 or the range 5 to 7; any other value throws before the field changes.
		if (strategy == 1 || (strategy >= 5 && strategy <= 7))
		{
		  edgeRoutingStrategy = strategy;
		  return;
		}
		throw new System.ArgumentException("Invalid edge routing strategy");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual bool CjMj()
	  {
		return considerNodeLabels;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void HjMY(bool value)
	  {
		considerNodeLabels = value;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public override void hjir(bool value)
	  {
		base.hjir(value);
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double VjX2()
	  {
		return extraSpacing;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void cjXb(double value)
	  {
		extraSpacing = value;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual bool Wj7u()
	  {
		return postProcessBends;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void Rj73(bool value)
	  {
		postProcessBends = value;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual NodeLabelingPolicy EjXM()
	  {
		return (NodeLabelingPolicy)nodeLabelingPolicy;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void bjXN(NodeLabelingPolicy value)
	  {
		sbyte policy = (sbyte)value;
		if (policy >= 0 && policy <= 2)
		{
		  nodeLabelingPolicy = policy;
		  return;
		}
		throw new System.ArgumentException("Invalid node labeling policy: " + ((sbyte)value).ToString());
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual bool cjXk()
	  {
		return integratedNodeLabeling;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void djXc(bool value)
	  {
		integratedNodeLabeling = value;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double IjXx()
	  {
		return nodeLabelSpacing;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void njXg(double value)
	  {
		if (value >= 0)
		{
		  nodeLabelSpacing = value;
		  return;
		}
		throw new System.ArgumentException("Node label spacing may not be negative");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual double KjNz()
	  {
		return minimumBendDistance;
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  public virtual void wj7H(double value)
	  {
		if (value >= 0)
		{
		  minimumBendDistance = value;
		  return;
		}
		throw new System.ArgumentException("Distance may not be negative");
	  }

	  [System.Runtime.CompilerServices.SpecialName]
	  internal virtual double UjXA()
	  {
		// Floor for the gap between neighbouring layers, added to the layers' half-extents in
		// ComputeRadii and SpreadLayers: 4 for yl76.Ywzk and 50 for every other strategy.
		return jjXB() == yl76.Ywzk ? 4 : 50;
	  }

	  public override void Yji9([NotNull] LqyC graph)
	  {
		// When fAm4 reports true the graph is left untouched and no provider is swapped.
		if (graph.fAm4())
		{
		  return;
		}
		// Strategy 6 copies wVnv into the layerer's layer key in PrepareLayering, so it cannot run
		// without that provider.
		if (layeringStrategy == 6 && graph.ijb7(wVnv) == null)
		{
		  throw new System.ArgumentException("User defined layering information not found!");
		}

		// Both group providers are taken off the graph for the layering and routing phases and put
		// back near the end of this method.
		IDataProvider sourceGroups = graph.ijb7(Ulh1.ylh9);
		graph.Ijbk(Ulh1.ylh9);
		IDataProvider targetGroups = graph.ijb7(Ulh1.qlhU);
		graph.Ijbk(Ulh1.qlhU);
		// A single bundled edge has nothing to bundle with, so at least two are required.
		bundlingEnabled = CountBundledEdges(graph, edgeSettings) > 1;
		componentIds = uhOT.chOk();
		IDataProvider savedDirections = null;
		IDataProvider savedParents = null;
		if (bundlingEnabled)
		{
		  // The previous provider under cAQz is kept in savedParents and restored after the run; a
		  // provider built from WjXX is used meanwhile.
		  savedParents = graph.ijb7(bAQy.cAQz);
		  graph.ujeh(bAQy.cAQz, Jh3E.oh3x(WjXX));
		  // The ElqN direction provider is rewritten only when the base routing is an ElqN; the
		  // original is saved so it can be restored.
		  if (yjMH() && vjib is ElqN)
		  {
			savedDirections = graph.ijb7(ElqN.Elqk);
			MarkEdgeDirections(graph, savedDirections);
		  }
		}

		Phhn reversedEdges = null;
		Cqsf roots = fjXo(graph);
		// With no roots there is nothing to orient from, so layering preparation and edge reversal
		// are skipped and reversedEdges stays null.
		if (!roots.kqOp())
		{
		  PrepareLayering(graph, roots);
		  reversedEdges = OrientSpanningTree(graph, roots);
		}

		sbyte strategy = layeringStrategy;
		// The dendrogram strategy reuses the user-defined path (6) after AssignDendrogramLayers
		// writes its own layer ids, while the field keeps 7 for the checks that follow.
		if (layeringStrategy == 7)
		{
		  strategy = 6;
		  AssignDendrogramLayers(graph);
		}

		// Holds each node's size before EnlargeNodes grows nodes to cover their labels;
		// RestoreNodeSizes reads it back after placement.
		NqCc originalBounds = graph.IjbT();
		NqCc labelInfos = uhOT.chOk();
		EnlargeNodes(graph, originalBounds, labelInfos);
		layerer.KY1Y((vlDV)strategy);
		// The El8O node-type provider is hidden from the layerer during ApplyLayout and put back
		// right after it.
		IDataProvider nodeTypes = graph.ijb7(rlDQ.El8O);
		if (nodeTypes != null)
		{
		  graph.Ijbk(rlDQ.El8O);
		}

		bool isTree = ahuU.Rhuv(graph);
		PAQI layers;
		// Non-trees and user layering go through the layerer's VY1T field with Dlaz.Lqys. Trees
		// under other strategies are layered by AssignTreeLayers and use jY1i with Dlaz.hYfe
		// instead.
		if (!isTree || layeringStrategy == 6)
		{
		  AddSequenceConstraints(graph);
		  // Wraps the layerer's current value so the layers it produces can be read via
		  // layers.a(). The wrapped value pAQf is written back at the end of this method.
		  layers = new PAQI(layerer.VY1T);
		  layerer.VY1T = layers;
		  layerer.CY1c(Dlaz.Lqys);
		}
		else
		{
		  AssignTreeLayers(graph);
		  layers = new PAQI(layerer.jY1i);
		  layerer.jY1i = layers;
		  layerer.CY1c(Dlaz.hYfe);
		}

		// Trees get seed 0 and other graphs long.MaxValue; the value is handed to the layerer's
		// sY1v component.
		long seed = isTree ? 0L : long.MaxValue;
		((NlZP)layerer.sY1v).wjkF(seed);
		layerer.ApplyLayout(graph);

		if (nodeTypes != null)
		{
		  graph.ujeh(rlDQ.El8O, nodeTypes);
		}

		// Placement runs while nodes are still enlarged, so radii and sectors leave room for
		// labels. Sizes are restored before labels are placed so that label offsets use the real
		// node extents.
		PlaceLayers(graph, layers.a(), labelInfos);
		RestoreNodeSizes(graph, originalBounds);
		graph.Djb6(originalBounds);
		PlaceNodeLabels(graph, layers.a(), labelInfos);
		layers.b();

		// Undoes the reversals made by OrientSpanningTree so every edge keeps its original
		// direction, calling VlAI.klAQ on the edge's path first.
		if (reversedEdges != null)
		{
		  while (!reversedEdges.kqOp())
		  {
			Edge edge = reversedEdges.Ohh8();
			VlAI.klAQ(graph.OjLx(edge));
			graph.ReverseEdge(edge);
		  }
		}

		// Removes the keys that PrepareLayering or AssignDendrogramLayers added for this strategy,
		// or restores the saved layer-id provider.
		if (strategy == 4)
		{
		  graph.Ijbk(dlLg.llL5);
		}
		else if (strategy == 6)
		{
		  if (savedLayerIds == null)
		  {
			graph.Ijbk(rlDZ.KlDy);
		  }
		  else
		  {
			graph.ujeh(rlDZ.KlDy, savedLayerIds);
			savedLayerIds = null;
		  }
		}

		if (layerConstraints != null)
		{
		  layerConstraints.TjeK();
		  layerConstraints = null;
		}
		if (sequenceConstraints != null)
		{
		  sequenceConstraints.TjeK();
		  sequenceConstraints = null;
		}

		// Edges without bundling are hidden so that the bAQy pass, which reads the parent map
		// under lVn4, only sees bundled edges. All are unhidden afterwards.
		if (bundlingEnabled)
		{
		  IDataProvider edgeInfos = graph.ijb7(iq4j.Yq4Y);
		  chOO hider = new chOO(graph);
		  fqJR edges = graph.Cjbp();
		  while (edges.vj5N())
		  {
			Edge edge = edges.SjnK;
			if (!GetEdgeInfo(edge, edgeInfos).xjDG())
			{
			  hider.xjbP(edge);
			}
			edges.fj57();
		  }
		  new bAQy().ApplyLayout(graph);
		  hider.xY6i();
		  graph.Djb6(parentMap);
		  graph.Ijbk(lVn4);
		}

		// Wj7u selects smoothing of the routed paths; otherwise only the Ywpz routing gets its
		// paths simplified.
		if (Wj7u())
		{
		  SmoothBends(graph);
		}
		else
		{
		  SimplifyBends(graph);
		}

		if (sourceGroups != null)
		{
		  graph.ujeh(Ulh1.ylh9, sourceGroups);
		}
		if (targetGroups != null)
		{
		  graph.ujeh(Ulh1.qlhU, targetGroups);
		}
		// Drops the temporary providers installed at the start before the saved originals, if any,
		// are written back.
		if (bundlingEnabled)
		{
		  graph.Ijbk(bAQy.cAQz);
		  if (yjMH() && vjib is ElqN)
		  {
			graph.Ijbk(ElqN.Elqk);
		  }
		}
		if (savedParents != null)
		{
		  graph.ujeh(bAQy.cAQz, savedParents);
		}
		if (savedDirections != null)
		{
		  graph.ujeh(ElqN.Elqk, savedDirections);
		}

		// Puts back the value that was wrapped in PAQI earlier, into the same layerer field.
		if (!isTree || layeringStrategy == 6)
		{
		  layerer.VY1T = layers.pAQf;
		}
		else
		{
		  layerer.jY1i = layers.pAQf;
		}
	  }

	  private void AssignTreeLayers(LqyC g)
	  {
		// The per-node comparers under DVn0 are installed under IlmA's key only while the tree
		// layerer runs; afterwards the earlier provider is restored, or the key removed when none
		// existed.
		IDataProvider comparers = g.ijb7(DVn0);
		IDataProvider previous = g.ijb7(IlmA.alml);
		if (comparers != null)
		{
		  g.ujeh(IlmA.alml, comparers);
		}
		IlmA treeLayerer = new IlmA();
		Cl34 policy = new Cl34();
		// Passes a flag to the policy; it is true only for strategy 7. Yji9 calls this method only
		// when layeringStrategy is not 6, so strategy 7 never reaches it there.
		policy.Tjyw(layeringStrategy == 7);
		treeLayerer.zj4d = policy;
		treeLayerer.ApplyLayout(g);
		if (comparers != null)
		{
		  if (previous != null)
		  {
			g.ujeh(IlmA.alml, previous);
		  }
		  else
		  {
			g.Ijbk(IlmA.alml);
		  }
		}
	  }

	  private void SmoothBends(LqyC g)
	  {
		// Each routing strategy gets its own smoothing: 1 adds intermediate points, 6 runs vqSY
		// then extends paths to the node centers, 7 is left as routed, and any other uses vqSY
		// with setting 0.
		sbyte routing = (sbyte)Rjcy();
		switch (routing)
		{
		  case 1:
		  {
			IIterator edges = g.kjac.b();
			while (edges.HasNext())
			{
			  Edge edge = (Edge) edges.Next();
			  qqOh path = g.njav(edge);
			  // A path with two points or fewer has no interior bend to soften.
			  if (path.Count <= 2)
			  {
				continue;
			  }
			  qqOh smoothed = new qqOh();
			  for (HhGx cell = path.kqOD; cell != null; cell = cell.ShGg())
			  {
				fhpl point = (fhpl) cell.AhGX;
				smoothed.Add(point);
				if (cell.ShGg() != null)
				{
				  fhpl next = (fhpl) cell.ShGg().AhGX;
				  // Adds two points at 0.33 and 0.77 of each segment; from (0,0) to (100,0) this
				  // inserts (33,0) and (77,0) before the next original point.
				  smoothed.Add(point.ghpj((next.rhp3 - point.rhp3) * 0.33, (next.LhpO - point.LhpO) * 0.33));
				  smoothed.Add(point.ghpj((next.rhp3 - point.rhp3) * 0.77, (next.LhpO - point.LhpO) * 0.77));
				}
			  }
			  g.HjaB(edge, smoothed);
			}
		  }
			break;
		  case 6:
		  {
			fqJR edges = g.Cjbp();
			while (edges.vj5N())
			{
			  Edge edge = edges.SjnK;
			  // Copies the edge's own bend points back as its path before the smoother runs, but
			  // only for edges that have at least one bend.
			  mhpm bp = g.VjaT(edge);
			  if (bp.EhpF() > 0)
			  {
				g.HjaB(edge, bp);
			  }
			  edges.fj57();
			}
			vqSY smoother = new vqSY(null);
			smoother.sjaJ(3);
			smoother.ApplyLayout(g);
			fqJR allEdges = g.Cjbp();
			while (allEdges.vj5N())
			{
			  Edge edge = allEdges.SjnK;
			  qqOh path = g.njav(edge);
			  fhpl last = (fhpl) path.AqOs;
			  fhpl first = (fhpl) path.HqOL;
			  fhpl source = g.JjK9(edge.Source);
			  fhpl target = g.JjK9(edge.Target);
			  // After smoothing, each path is extended at both ends with points at 0.33 and 0.77
			  // of the way towards the source or target center, followed by that center itself.
			  path.bqOR(first.ghpj((source.rhp3 - first.rhp3) * 0.33, (source.LhpO - first.LhpO) * 0.33));
			  path.bqOR(first.ghpj((source.rhp3 - first.rhp3) * 0.77, (source.LhpO - first.LhpO) * 0.77));
			  path.bqOR(source);
			  path.XqOG(last.ghpj((target.rhp3 - last.rhp3) * 0.33, (target.LhpO - last.LhpO) * 0.33));
			  path.XqOG(last.ghpj((target.rhp3 - last.rhp3) * 0.77, (target.LhpO - last.LhpO) * 0.77));
			  path.XqOG(target);
			  g.HjaB(edge, path);
			  allEdges.fj57();
			}
		  }
			break;
		  case 7:
			break;
		  default:
		  {
			vqSY smoother = new vqSY(null);
			smoother.sjaJ(0);
			smoother.ApplyLayout(g);
		  }
			break;
		}
	  }

	  private void SimplifyBends(LqyC gen)
	  {
		// Only the Ywpz routing is post-processed here; paths of more than two points are replaced
		// by the result of gAOt.a.
		if (Rjcy() == wl72.Ywpz)
		{
		  fqJR ge = gen.Cjbp();
		  while (ge.vj5N())
		  {
			Edge hae = ge.SjnK;
			qqOh b1 = gen.njav(hae);
			if (b1.Count > 2)
			{
			  qqOh rBan = gAOt.a(b1);
			  gen.HjaB(hae, rBan);
			}
			ge.fj57();
		  }
		}
	  }

	  private void AssignDendrogramLayers(LqyC ents)
	  {
		// Depths are the longest distance along successors in the order returned by khjP.HhjY
		// after LqOx is applied to it. A node's depth is raised, never lowered.
		Cqsf orderedNodes = khjP.HhjY(ents);
		orderedNodes.LqOx();
		NqCc depths = uhOT.chOk();
		int maxDepth = 0;
		gqJh entries = orderedNodes.iqsw();
		while (entries.vj5N())
		{
		  rAp6 node = entries.qjnJ;
		  int depth = depths.GetInt(node);
		  gqJh successors = node.cAp2();
		  while (successors.vj5N())
		  {
			rAp6 successor = successors.qjnJ;
			// With edges a→b, b→c and a→c visited in the order a, b, c, node c ends at depth 2 and
			// not 1, because the larger value is kept.
			int newDepth = System.Math.Max(depths.GetInt(successor), depth + 1);
			maxDepth = System.Math.Max(maxDepth, newDepth);
			depths.SetInt(successor, newDepth);
			successors.fj57();
		  }
		  entries.fj57();
		}

		Cqsf topNodes = new Cqsf();
		gqJh nodes = ents.Vjbm();
		while (nodes.vj5N())
		{
		  rAp6 nd = nodes.qjnJ;
		  int layer = 0;
		  // Layers count back from the deepest node: with maxDepth 2, a node of depth 2 gets layer
		  // 0. Nodes whose YAp5() is zero are placed in layer 0 whatever their depth.
		  if (nd.YAp5() > 0)
		  {
			layer = maxDepth - depths.GetInt(nd);
		  }
		  depths.SetInt(nd, layer);
		  if (layer == 0)
		  {
			topNodes.Add(nd);
		  }
		  nodes.fj57();
		}

		// A unique node in layer 0 becomes the center used by labeling policy 0; with several,
		// centerNode is left unchanged.
		if (topNodes.Count == 1)
		{
		  centerNode = topNodes.CqsZ();
		}
		// The previous layer-id provider is kept so Yji9 can restore it; the map of computed
		// layers is then installed in its place.
		savedLayerIds = ents.ijb7(rlDZ.KlDy);
		ents.ujeh(rlDZ.KlDy, depths);
	  }

	  private void AddSequenceConstraints(LqyC bou)
	  {
		// Without per-node comparers no sequence constraints are needed and the constraint object
		// is never created.
		IDataProvider comparerDP = bou.ijb7(DVn0);
		if (comparerDP == null)
		{
		  return;
		}

		IDataProvider layerIdDP = bou.ijb7(ElHJ.FlHK);
		gqJh entries = bou.Vjbm();
		while (entries.vj5N())
		{
		  rAp6 parent = entries.qjnJ;
		  System.Collections.Generic.IComparer<object> comparer = (System.Collections.Generic.IComparer<object>) comparerDP.Get(parent);
		  if (comparer != null)
		  {
			if (sequenceConstraints == null)
			{
			  sequenceConstraints = layerer.fY1m(bou);
			}

			Phhn list = new Phhn();
			fqJR edges = parent.BApE(null);
			while (edges.vj5N())
			{
			  Edge edge = edges.SjnK;
			  // Edges for which gAy7() is true are left out of the ordering.
			  if (!edge.gAy7())
			  {
				list.Add(edge);
			  }
			  edges.fj57();
			}
			// After sorting by the node's comparer, each consecutive pair of targets is chained.
			// Targets x, y and z yield BjeD(x, y) and BjeD(y, z), using layer ids in place of
			// nodes where FlHK provides them.
			list.iqOg(comparer);

			object previous = null;
			fqJR sorted = list.thhs();
			while (sorted.vj5N())
			{
			  object key = GetLayerKey(sorted.SjnK.Target, layerIdDP);
			  if (previous != null)
			  {
				sequenceConstraints.BjeD(previous, key);
			  }
			  previous = key;
			  sorted.fj57();
			}
		  }
		  entries.fj57();
		}
	  }

	  private static object GetLayerKey(rAp6 node, IDataProvider dpm)
	  {
		// Falls back to the node itself when there is no provider or it holds no value for the
		// node, so the caller always gets a non-null key.
		if (dpm == null || dpm.Get(node) == null)
		{
		  return node;
		}
		return dpm.Get(node);
	  }

	  private Lq4h GetEdgeInfo(zaldaNia.Algorithms.Edge y, IDataProvider cdp)
	  {
		// Edges without their own info use the default info of the edge settings.
		if (cdp == null || cdp.Get(y) == null)
		{
		  return WjXX.XjDU;
		}
		return (Lq4h) cdp.Get(y);
	  }

	  private void MarkEdgeDirections(LqyC g, IDataProvider directions)
	  {
		bool handleDirections = directions != null;
		IDataProvider p = g.ijb7(iq4j.Yq4Y);
		Lq4h defaultInfo = edgeSettings.XjDU;
		XqXT edgeMap = uhOT.ahOd();
		fqJR edges = g.Cjbp();
		while (edges.vj5N())
		{
		  Edge e = edges.SjnK;
		  Lq4h info = defaultInfo;
		  if (p != null)
		  {
			object value = p.Get(e);
			if (value != null)
			{
			  info = (Lq4h) value;
			}
		  }

		  // Only edges whose info has xjDG false receive an entry: true, or the previously saved
		  // direction when one exists. Edges with xjDG true keep the map's default.
		  if (!info.xjDG())
		  {
			if (!handleDirections)
			{
			  edgeMap.SetBool(e, true);
			}
			else
			{
			  edgeMap.SetBool(e, directions.GetBool(e));
			}
		  }
		  edges.fj57();
		}
		g.ujeh(ElqN.Elqk, edgeMap);
	  }

	  private bool NeedsNodeBoundsUpdate(LqyC g)
	  {
		// The same test guards EnlargeNodes and RestoreNodeSizes, so sizes are restored exactly
		// when they were stored.
		return considerNodeLabels || integratedNodeLabeling || Wlql.nlqh(g);
	  }

	  private void EnlargeNodes(LqyC g, NqCc originalBounds, NqCc labelInfos)
	  {
		if (!NeedsNodeBoundsUpdate(g))
		{
		  return;
		}
		gqJh iter = g.Vjbm();
		while (iter.vj5N())
		{
		  rAp6 n = iter.qjnJ;
		  vAxE bounds = Wlql.hlqG(g, n);
		  // Integrated labeling takes precedence over plain label consideration; with neither,
		  // only the Wlql bounds are used.
		  if (integratedNodeLabeling)
		  {
			bounds = AddNodeLabelSpace(g, n, labelInfos, bounds);
		  }
		  else if (considerNodeLabels)
		  {
			gAYd[] labels = g.Ej2R(n);
			for (int i = 0; i < labels.Length; i++)
			{
			  vAxE labelBounds = labels[i].hjez.HjEM(labels[i].CjeS.lj5o, g.yj2l(n), labels[i].djeQ).Oje4;
			  bounds = Union(bounds, labelBounds);
			}
		  }

		  // The old size is saved before resizing, because ResizeAroundCenter overwrites it.
		  originalBounds.Set(n, g.Hja9(n));
		  ResizeAroundCenter(n, bounds, g);
		  iter.fj57();
		}
	  }

	  private vAxE AddNodeLabelSpace(LqyC g, rAp6 node, NqCc labelInfos, vAxE bounds)
	  {
		bool centered;
		// Policy 2 centers every node's labels, policy 1 centers them when XApW() is non-zero, and
		// policy 0 centers them only on the center node.
		if (nodeLabelingPolicy == 2)
		{
		  centered = true;
		}
		else if (nodeLabelingPolicy == 1)
		{
		  centered = node.XApW() != 0;
		}
		else
		{
		  centered = node == centerNode;
		}

		double labelHeight = 0;
		double maxLabelWidth = 0;
		gAYd[] labels = g.Ej2R(node);
		// Nodes without labels get no LabelInfo entry, so label distance and label placement skip
		// them later.
		if (labels.Length == 0)
		{
		  return bounds;
		}
		for (int i = 0; i < labels.Length; i++)
		{
		  nhmK label = labels[i].CjeS;
		  // Heights add up with nodeLabelSpacing between labels: labels of height 10 and 12 with
		  // spacing 2 give 24. The width is the widest label.
		  labelHeight += label.Vj2V;
		  if (i > 0)
		  {
			labelHeight += nodeLabelSpacing;
		  }
		  maxLabelWidth = System.Math.Max(maxLabelWidth, label.Aj2A);
		}

		LabelInfo info = new LabelInfo();
		info.centered = centered;
		info.height = labelHeight;
		info.maxWidth = maxLabelWidth;
		labelInfos.Set(node, info);

		vAxE labelBounds = null;
		// Centered labels add a box of the widest label's width, centered on the node. Otherwise a
		// box as wide as the node is added only if XApW() > 0 or the labels are more than twice
		// the node's height.
		if (centered)
		{
		  labelBounds = new vAxE(bounds.X + bounds.Width / 2 - maxLabelWidth / 2, bounds.Y + bounds.Height / 2 - labelHeight / 2, maxLabelWidth, labelHeight);
		}
		else if (node.XApW() > 0 || labelHeight > 2 * bounds.Height)
		{
		  labelBounds = new vAxE(bounds.X, bounds.Y + bounds.Height / 2 - labelHeight / 2, bounds.Width, labelHeight);
		}

		if (labelBounds != null)
		{
		  bounds = Union(bounds, labelBounds);
		}
		return bounds;
	  }

	  private static void ResizeAroundCenter(rAp6 node, vAxE bounds, LqyC g)
	  {
		fhpl p = g.JjK9(node);
		double jx = p.X;
		double jy = p.Y;

		double rx = bounds.X;
		double ry = bounds.Y;

		// The half-extent is the distance from the node's center to the farther bound edge, so the
		// new box stays centered. Center x 50 with bounds from 40 to 70 gives a half-width of 20
		// and a width of 40.
		double halfWidth = System.Math.Ceiling(RoundToThousandth(System.Math.Max(jx - rx, rx + bounds.Width - jx)));
		double halfHeight = System.Math.Ceiling(RoundToThousandth(System.Math.Max(jy - ry, ry + bounds.Height - jy)));

		g.Mjem(node, 2*halfWidth, 2*halfHeight);
		// Setting the size may move the node, so the center read before resizing is written back.
		g.djKu(node, p);
	  }

	  private static double RoundToThousandth(double value)
	  {
		return gqw7.d(value * 1000) / 1000;
	  }

	  private void PlaceNodeLabels(LqyC g, pAQC[] layers, NqCc labelInfos)
	  {
		// Only integrated labeling places labels here; otherwise labels keep their existing model
		// parameters.
		if (!integratedNodeLabeling)
		{
		  return;
		}

		nhpx shiftTN;
		for (int i = 0; i < layers.Length; i++)
		{
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			EAzF cell = (EAzF) it.AhGX;
			if (cell is vAzg)
			{
			  rAp6 n = ((vAzg) cell).a();
			  LabelInfo info = (LabelInfo) labelInfos.Get(n);
			  if (info != null)
			  {
				bool isCentered = IsLabelCentered(cell, layers.Length);
				fhpl lc = g.JjK9(n);

				nhpx shift = null;

				// Centered labels are stacked along (0, 1) around the node center. Non-centered
				// ones use a direction derived from the node's position by nhpx.whpo.
				shiftTN = new nhpx(0, 1);

				if (!isCentered)
				{
				  shift = new nhpx(lc.rhp3, lc.LhpO);
				  shiftTN = nhpx.whpo(shift);
				}

				gAYd[] labels = g.Ej2R(n);

				double remainingLabelsHeight = info.height / 2;
				for (int ii = 0; ii < labels.Length; ii++)
				{
				  gAYd label = labels[ii];
				  nhmK elabels = label.CjeS;

				  elabels.UYve(-shiftTN.X,-shiftTN.Y);

				  if (!isCentered)
				  {
					shift.tYvc();
					// Moves the label outward by half the node diagonal (VjXW minus the node
					// distance), the label spacing and half of this label's width: with maxWidth
					// 40 and a 30-wide label the last two terms give 15.
					double nodeHeadingLabelsShift = (VjXW(g, n) - YjXq()) / 2 + nodeLabelSpacing + info.maxWidth / 2 - (info.maxWidth - elabels.Aj2A) / 2;
					if (nodeHeadingLabelsShift > 0)
					{
					  shift.EjfS(nodeHeadingLabelsShift);
					  // Nodes whose cell has children get the shift negated, so their labels go to
					  // the opposite side of the node.
					  if (cell.AAzN == null || cell.AAzN.Count == 0)
					  {
						lc = nhpx.Add(g.JjK9(n), shift);
					  }
					  else
					  {
						nhpx shiftMovePoint = new nhpx(shift);
						shiftMovePoint.EjfS(-1);
						lc = nhpx.Add(g.JjK9(n), shiftMovePoint);
					  }
					}
				  }

				  nhpx tnshift = new nhpx(shiftTN);
				  // Labels are stacked symmetrically: two labels of height 10 with spacing 2 start
				  // at 11, giving offsets of 6 and -6. A single label gets offset 0 and sits at
				  // lc.
				  double shiftFactor = remainingLabelsHeight - elabels.Vj2V / 2;
				  if (shiftFactor == 0)
				  {
					elabels.NYl1 = lc;
				  }
				  else
				  {
					tnshift.EjfS(shiftFactor);
					elabels.NYl1 = nhpx.Add(lc, tnshift);
				  }
				  remainingLabelsHeight = remainingLabelsHeight - elabels.Vj2V;
				  remainingLabelsHeight = remainingLabelsHeight - nodeLabelSpacing;
				  label.djeQ = label.hjez.GjEb(elabels, g.yj2l(n));
				}
			  }
			}
		  }
		}
	  }

	  private bool IsLabelCentered(EAzF cell, int layerCount)
	  {
		// The cell's layer index is vAz2, the same index used into the layers array elsewhere.
		int l = cell.vAz2;
		if (nodeLabelingPolicy == 2)
		{
		  return true;
		}
		if (nodeLabelingPolicy == 0)
		{
		  return l == 0;
		}
		// Under policy 1 the innermost layer is always centered, cells with a null child list
		// never are, and the rest are centered exactly when they have children.
		if (l == 0)
		{
		  return true;
		}
		if (l == layerCount || cell.AAzN == null)
		{
		  return false;
		}
		return cell.AAzN.Count > 0;
	  }

	  private void RestoreNodeSizes(LqyC g, NqCc originalBounds)
	  {
		if (NeedsNodeBoundsUpdate(g))
		{
		  gqJh iter = g.Vjbm();
		  while (iter.vj5N())
		  {
			rAp6 n = iter.qjnJ;
			fhpl l = g.JjK9(n);
			// Restores the saved size and then moves the node back to the center it had after
			// placement.
			g.Mjem(n, (Bhm5) originalBounds.Get(n));
			g.djKu(n, l);
			iter.fj57();
		  }
		}
	  }

	  private vAxE Union(vAxE first, vAxE second)
	  {
		// A null side yields the other rectangle unchanged, so a null start value can be folded
		// over any number of boxes.
		if (first == null)
		{
		  return second;
		}
		else if (second == null)
		{
		  return first;
		}
		else
		{
		  double minX = System.Math.Min(first.X, second.X);
		  double maxX = System.Math.Max(first.X + first.Width, second.X + second.Width);
		  double minY = System.Math.Min(first.Y, second.Y);
		  double maxY = System.Math.Max(first.Y + first.Height, second.Y + second.Height);

		  return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}
	  }

	  internal virtual Cqsf fjXo([NotNull] LqyC graph)
	  {
		// The Ywub strategy takes its roots from the user layer ids instead of computing centers.
		if (jjXB() == yl76.Ywub)
		{
		  return GetFirstLayerNodes(graph);
		}

		Cqsf centerNodes = new Cqsf();
		if (centerNodesPolicy == 3)
		{
		  IDataProvider centerNodeDM = graph.ijb7(RjXT);
		  if (centerNodeDM != null)
		  {
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
			  if (centerNodeDM.GetBool(nodes.qjnJ))
			  {
				centerNodes.Add(nodes.qjnJ);
			  }
			  nodes.fj57();
			}
		  }
		  // When no node is flagged, the flagged policy falls through to the component-based
		  // computation below.
		  if (!centerNodes.kqOp())
		  {
			return centerNodes;
		  }
		}

		int componentCount = AhRC.qhRt(graph, componentIds);
		// With several components each one gets its own center, found while GhOA shows only
		// component i; centerNode is not set in this case.
		if (componentCount > 1)
		{
		  GhOA components = new GhOA(graph, componentIds);
		  for (int i = 0; i < componentCount; i++)
		  {
			components.OY6v(i);
			centerNodes.Add(FindCenterNode(graph));
		  }
		  components.xY6i();
		  return centerNodes;
		}

		centerNode = FindCenterNode(graph);
		centerNodes.Add(centerNode);
		return centerNodes;
	  }

	  private Cqsf GetFirstLayerNodes(LqyC g)
	  {
		IDataProvider depths = g.ijb7(wVnv);
		int best = int.MaxValue;
		Cqsf result = new Cqsf();
		gqJh nodes = g.Vjbm();
		while (nodes.vj5N())
		{
		  rAp6 n = nodes.qjnJ;
		  // Keeps every node with the smallest value: for values 2, 1, 1 and 3 both nodes with 1
		  // are returned.
		  int actual = depths.GetInt(n);
		  if (actual < best)
		  {
			result.Clear();
			result.Add(n);
			best = actual;
		  }
		  else if (actual == best)
		  {
			result.Add(n);
		  }
		  nodes.fj57();
		}
		return result;
	  }

	  private rAp6 FindCenterNode(LqyC g)
	  {
		// All edges not returned by ohYo.Uniform are hidden so that the center is computed on the
		// reduced graph.
		Phhn keptEdges = ohYo.Uniform(g);
		Phhn hiddenEdges = new Phhn(g.Cjbp());
		hiddenEdges.pqOb(keptEdges);
		fqJR hide = hiddenEdges.thhs();
		while (hide.vj5N())
		{
		  g.xjbP(hide.SjnK);
		  hide.fj57();
		}

		rAp6 nc;
		try
		{
		  switch (centerNodesPolicy)
		  {
			case 1:
			  nc = ahuU.Khub(g);
			  break;
			case 0:
			  nc = ahuU.vhui(g);
			  break;
			default:
			  nc = ahuU.whuM(g, null);
			  break;
		  }
		}
		finally
		{
		  fqJR icurse = hiddenEdges.thhs();
		  while (icurse.vj5N())
		  {
			g.Ajbj(icurse.SjnK);
			icurse.fj57();
		  }
		}
		return nc;
	  }

	  private void PrepareLayering(LqyC g, System.Collections.Generic.IList<object> roots)
	  {
		// Strategy 4 marks the roots through a ListCondition under dlLg.llL5; Yji9 removes that
		// key afterwards.
		if (layeringStrategy == 4)
		{
		  ListCondition condition = new ListCondition(roots);
		  g.ujeh(dlLg.llL5, condition);
		  return;
		}
		if (layeringStrategy == 6)
		{
		  // The old provider is saved so Yji9 can put it back after the layerer has read the user
		  // layers.
		  savedLayerIds = g.ijb7(rlDZ.KlDy);
		  IDataProvider userLayers = g.ijb7(wVnv);
		  g.ujeh(rlDZ.KlDy, userLayers);
		  return;
		}

		IDataProvider layerIds = g.ijb7(ElHJ.FlHK);
		if (layerIds == null)
		{
		  return;
		}

		object firstRootLayer = null;
		oqwb rootLayers = new oqwb(roots.Count);
		IIterator rootIt = mqf8.c<object>(roots);
		while (rootIt.HasNext())
		{
		  object root = rootIt.Next();
		  object layerId = layerIds.Get(root);
		  // Roots without a layer id are skipped. If none has one, firstRootLayer stays null and
		  // the constraint calls below receive null.
		  if (layerId == null)
		  {
			continue;
		  }
		  if (firstRootLayer == null)
		  {
			firstRootLayer = layerId;
		  }
		  rootLayers.Add(layerId);
		}

		// The dendrogram strategy only needs the root layer ids gathered above and adds no
		// constraints.
		if (layeringStrategy == 7)
		{
		  return;
		}

		layerConstraints = layerer.rY1p(g);
		gqJh entries = g.Vjbm();
		while (entries.vj5N())
		{
		  rAp6 n = entries.qjnJ;
		  object layerId = layerIds.Get(n);
		  // Nodes that share a root's layer id are passed to IjeL; every other node's layer is
		  // passed to cjeC together with the first root layer.
		  if (rootLayers.Contains(layerId))
		  {
			layerConstraints.IjeL(layerId);
		  }
		  else
		  {
			layerConstraints.cjeC(layerId, firstRootLayer);
		  }
		  entries.fj57();
		}
	  }

	  private Phhn OrientSpanningTree(zaldaNia.Algorithms.Graph g, Cqsf roots)
	  {
		Phhn treeEdges = new Phhn();

		NqCc depthMap = g.IjbT();
		hhlL.AhlD(g, roots, depthMap);

		fqJR ielie = g.Cjbp();
		while (ielie.vj5N())
		{
		  Edge edge = ielie.SjnK;
		  // An edge pointing to a node with a smaller depth from the roots is reversed, so the
		  // result points outward. Every reversed edge is recorded for Yji9 to undo.
		  if (depthMap.GetInt(edge.Target) < depthMap.GetInt(edge.Source))
		  {
			treeEdges.zqOU(edge);
		  }
		  ielie.fj57();
		}

		fqJR reverse = treeEdges.thhs();
		while (reverse.vj5N())
		{
		  g.ReverseEdge(reverse.SjnK);
		  reverse.fj57();
		}

		// For strategy 7, edges that Hhhj.Lhhu marks are reversed once more. An edge already in
		// the list has now been reversed twice and is taken out, while a new one is added, so the
		// list stays exactly the set that Yji9 must undo.
		if (layeringStrategy == 7)
		{
		  XqXT marked = uhOT.BhOM(new bool[g.E]);
		  Hhhj.Lhhu(g, marked);
		  oqwb treeEdgesSet = new oqwb(treeEdges);

		  fqJR it = g.Cjbp();
		  while (it.vj5N())
		  {
			Edge e = it.SjnK;
			if (marked.GetBool(e))
			{
			  if (treeEdgesSet.Add(e))
			  {
				treeEdges.zqOU(e);
			  }
			  else
			  {
				treeEdges.Remove(e);
			  }
			  g.ReverseEdge(e);
			}
			it.fj57();
		  }
		}
		g.Djb6(depthMap);
		return treeEdges;
	  }

	  private void PlaceLayers(LqyC g, pAQC[] layers, NqCc labelInfos)
	  {
		// Both maps are created here and disposed at the end of this method, so they only live for
		// one placement.
		NqCc cells = g.IjbT();
		XqXT dummies = g.Cjb0();
		BuildCellTree(g, layers, cells, dummies);
		// One radius pass runs before the loop because AssignAngles divides by the layer radii.
		ComputeRadii(g, layers, labelInfos);

		// With the default of 2, the sequence is radii, angles, radii, angles, radii.
		for (int i = 0; i < iterationCount; i++)
		{
		  AssignAngles(layers);
		  ComputeRadii(g, layers, labelInfos);
		}

		if (jjXB() == yl76.Ywzk)
		{
		  SpreadLayers(layers, labelInfos);
		}

		AssignCoordinates(g, layers, cells, dummies);
		g.Fjbv(dummies);
		g.Djb6(cells);
	  }

	  private void SpreadLayers(pAQC[] layers, NqCc labelInfos)
	  {
		// The mean is the last layer's radius over the number of gaps: with 4 layers and an outer
		// radius of 300 it is 100.
		double meanLayerDistance = layers[layers.Length - 1].b() / (layers.Length - 1);
		pAQC prevLayer = null;
		for (int i = 0; i < layers.Length; i++)
		{
		  pAQC layer = layers[i];
		  double currentRadius = layer.b();

		  if (prevLayer != null)
		  {
			double maxLabelWidth = GetLabelDistance(layers, labelInfos, i);
			double minNodeDistance = System.Math.Max(sjXj(), xjXR());
			double minLayerDistance = layer.c() + prevLayer.c() + System.Math.Max(UjXA(), maxLabelWidth);
			double nodeDist = System.Math.Max(minNodeDistance, minLayerDistance);
			double prevRadius = prevLayer.b();
			// Layers only move outward, to the snapped sum of the previous radius and the larger
			// of the node distance and the mean.
			if (prevRadius + System.Math.Max(nodeDist, meanLayerDistance) > currentRadius)
			{
			  layer.a(SnapToSpacing(prevRadius + System.Math.Max(nodeDist, meanLayerDistance)));
			}
		  }

		  prevLayer = layer;
		}
	  }

	  private void AssignBundleParents(LqyC g, pAQC[] layers, NqCc cells)
	  {
		// Parent links are only needed by the bundling pass.
		if (!bundlingEnabled)
		{
		  return;
		}

		zqwX nodesByDepth = new zqwX();
		for (int i = 0; i < layers.Length; i++)
		{
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			EAzF cell = (EAzF) it.AhGX;
			if (cell is vAzg)
			{
			  rAp6 n = ((vAzg) cell).a();
			  int d = ((vAzg) cells.Get(n)).vAz2;
			  // Groups node cells by their layer index; dummy cells are not included.
			  if (nodesByDepth.get_Item(d) == null)
			  {
				nodesByDepth.set_Item(d, new Cqsf());
			  }
			  ((Cqsf) nodesByDepth.get_Item(d)).Add(n);
			}
		  }
		}
		int smallestLayer = gqw7.b((System.IConvertible) mqf8.a<object>(nodesByDepth.get_Keys())[0]);
		int largestLayer = gqw7.b((System.IConvertible) mqf8.a<object>(nodesByDepth.get_Keys())[nodesByDepth.get_Keys().Count - 1]);
		parentMap = g.IjbT();

		for (int d = smallestLayer; d < largestLayer; d++)
		{
		  Cqsf layerPos = (Cqsf) nodesByDepth.get_Item(d);
		  for (int i = 0; i < layerPos.Count; i++)
		  {
			rAp6 l = (rAp6) layerPos[i];
			vAzg layerNode = (vAzg) cells.Get(l);

			double lx1 = layerNode.c();
			double lx2 = layerNode.YAz6;

			Cqsf childPos = (Cqsf) nodesByDepth.get_Item(d + 1);
			for (int j = 0; j < childPos.Count; j++)
			{
			  rAp6 ch = (rAp6) childPos[j];
			  vAzg childNode = (vAzg) cells.Get(ch);

			  double ccx1 = childNode.c();
			  double ccx2 = childNode.YAz6;

			  rAp6 k = (rAp6) parentMap.Get(ch);
			  double currentDistance = 0;
			  fhpl llc = g.JjK9(l);
			  fhpl clc = g.JjK9(ch);
			  if (k != null)
			  {
				currentDistance = clc.XhpR(g.JjK9(k));
			  }

			  // A child is considered only when its c() plus YAz6 does not exceed the candidate's.
			  // When a parent already exists, a candidate replaces it only if it is closer and in
			  // the same component.
			  if (!(ccx1 + ccx2 <= lx1 + lx2))
			  {
				continue;
			  }
			  if (k != null)
			  {
				if (!(currentDistance > clc.XhpR(llc)))
				{
				  continue;
				}
				if (componentIds.GetInt(l) != componentIds.GetInt(ch))
				{
				  continue;
				}
			  }
			  parentMap.Set(ch, l);
			}
		  }
		}
		g.ujeh(lVn4, parentMap);
	  }

	  private void BuildCellTree(LqyC g, pAQC[] layers, NqCc cells, XqXT dummies)
	  {
		// The first cell of layer 0 is the root of the cell tree and the fallback parent in
		// AssignParents.
		EAzF rootCell = (EAzF) layers[0].d().AhGX;
		for (int i = 0; i < layers.Length; i++)
		{
		  pAQC layer = layers[i];
		  for (HhGx nodeIt = layer.d(); nodeIt != null; nodeIt = nodeIt.ShGg())
		  {
			EAzF cell = (EAzF) nodeIt.AhGX;
			if (cell is vAzg)
			{
			  vAzg n = (vAzg) cell;
			  // EAzT is the node's extent from VjXW. The layer keeps the larger of its current c()
			  // and half that extent.
			  n.EAzT = VjXW(g, n.a());
			  cells.Set(n.a(), n);
			  layer.b(System.Math.Max(layer.c(), n.EAzT / 2));
			}
			else if (cell is qAzk)
			{
			  qAzk dummy = (qAzk) cell;
			  // Dummies are collected per edge in layer order, which AssignParents and
			  // ConnectLongEdges rely on to chain them.
			  qqOh edgeDummies = (qqOh) dummies.Get(dummy.a());
			  if (edgeDummies == null)
			  {
				edgeDummies = new qqOh();
				dummies.Set(dummy.a(), edgeDummies);
			  }
			  edgeDummies.Add(dummy);
			}
		  }
		}

		// The order matters: parents first, then long edges that did not become tree edges, then
		// child order reduction, which needs both.
		AssignParents(g, layers, cells, dummies, rootCell);
		ConnectLongEdges(g, cells, dummies);
		OptimizeChildOrder(layers);
	  }

	  internal virtual double VjXW([NotNull] LqyC graph, [NotNull] rAp6 node)
	  {
		double width = graph.rjam(node);
		double height = graph.Cjap(node);
		// Zero-size nodes count as 1. A 30 by 40 node gives a diagonal of 50 and, with the default
		// node distance, an extent of 60.
		double nodedecompositionlength = 1.0;
		if (width > 0 || height > 0)
		{
		  nodedecompositionlength = System.Math.Sqrt(width * width + height * height);
		}
		nodedecompositionlength = nodedecompositionlength + YjXq();
		return nodedecompositionlength;
	  }

	  private void AssignParents(LqyC g, pAQC[] layers, NqCc cells, XqXT dummies, EAzF rootCell)
	  {
		for (int i = 1; i < layers.Length; i++)
		{
		  for (HhGx nodeIt = layers[i].d(); nodeIt != null; nodeIt = nodeIt.ShGg())
		  {
			EAzF nodeCell = (EAzF) nodeIt.AhGX;
			if (!(nodeCell is vAzg))
			{
			  continue;
			}
			vAzg node = (vAzg) nodeCell;
			rAp6 n = node.a();
			fhpl nlc = g.JjK9(n);
			EAzF bestParent = rootCell;
			Edge bestEdge = null;
			double bestDistance = double.MaxValue;
			fqJR edges = n.QApv();
			while (edges.vj5N())
			{
			  Edge edge = edges.SjnK;
			  rAp6 par = edge.jAye(n);
			  vAzg parentCell = (vAzg) cells.Get(par);
			  // Only neighbours on a smaller layer index qualify, and the closest one by squared
			  // distance wins. Positions are those written by the layerer, since coordinates are
			  // not assigned yet.
			  if (parentCell.vAz2 < node.vAz2)
			  {
				fhpl plc = g.JjK9(par);
				double xDiff = nlc.rhp3 - plc.rhp3;
				double yDiff = nlc.LhpO - plc.LhpO;
				double distance = xDiff * xDiff + yDiff * yDiff;
				if (distance < bestDistance)
				{
				  bestParent = parentCell;
				  bestDistance = distance;
				  bestEdge = edge;
				}
			  }
			  edges.fj57();
			}

			// If the chosen parent is more than one layer away, the edge's dummies are chained
			// between the parent and the node so each tree link spans one layer.
			if (node.vAz2 - bestParent.vAz2 <= 1 || bestEdge == null)
			{
			  node.IAzM = bestParent;
			  bestParent.a(node);
			}
			else
			{
			  qqOh edgeDummies = (qqOh) dummies.Get(bestEdge);
			  EAzF current = bestParent;
			  IIterator dummyIt = edgeDummies.b();
			  while (dummyIt.HasNext())
			  {
				qAzk dummy = (qAzk) dummyIt.Next();
				current.a(dummy);
				dummy.IAzM = current;
				current = dummy;
			  }
			  node.IAzM = current;
			  current.a(node);
			}
		  }
		}
	  }

	  private void ConnectLongEdges(LqyC g, NqCc cells, XqXT dummies)
	  {
		fqJR edges = g.Cjbp();
		while (edges.vj5N())
		{
		  Edge e = edges.SjnK;
		  qqOh bends = (qqOh) dummies.Get(e);
		  // Edges whose first dummy still has no parent were not chosen as tree edges; their
		  // dummies are linked with b() from the lower-layer cell through each dummy to the higher
		  // one.
		  if (bends != null && ((qAzk) bends.HqOL).IAzM == null)
		  {
			vAzg sourceCell = (vAzg) cells.Get(e.Source);
			vAzg targetCell = (vAzg) cells.Get(e.Target);
			vAzg lowerLevel;
			vAzg higherLevel;
			if (sourceCell.vAz2 < targetCell.vAz2)
			{
			  lowerLevel = sourceCell;
			  higherLevel = targetCell;
			}
			else
			{
			  lowerLevel = targetCell;
			  higherLevel = sourceCell;
			}

			EAzF current = lowerLevel;
			for (HhGx it = bends.kqOD; it != null; it = it.ShGg())
			{
			  qAzk dummy = (qAzk) it.AhGX;
			  dummy.IAzM = current;
			  current.b(dummy);
			  current = dummy;
			}
			current.b(higherLevel);
		  }
		  edges.fj57();
		}
	  }

	  private void OptimizeChildOrder(pAQC[] layers)
	  {
		((EAzF) layers[0].d().AhGX).f();

		for (int i = 1; i < layers.Length; i++)
		{
		  pAQC layer = layers[i];
		  HhGx parentIt = null;
		  EAzF parent = null;
		  int firstIndex = -1;
		  int lastIndex = -1;
		  HhGx it = layer.d();
		  while (it != null)
		  {
			EAzF cell = (EAzF) it.AhGX;
			// Cells without children are skipped; only parents' child ranges are compared.
			if (!cell.e())
			{
			  it = it.ShGg();
			  continue;
			}

			cell.f();
			HhGx nextParentIt = it;
			HhGx nextIt = it.ShGg();
			if (parent != null)
			{
			  int cellFirstIndex = ((EAzF) cell.AAzN.HqOL).eAzb;
			  // The current cell's first child index lies before the previous parent's last one,
			  // so the two child ranges overlap and are merged into one sorted candidate list.
			  if (lastIndex > cellFirstIndex)
			  {
				bool startsBefore = cellFirstIndex < firstIndex;
				qqOh candidates = new qqOh();
				int parentCandidates = 0;
				HhGx childIt = parent.AAzN.TqOI;
				while (childIt != null)
				{
				  EAzF child = (EAzF) childIt.AhGX;
				  if (child.eAzb <= cellFirstIndex)
				  {
					break;
				  }
				  candidates.bqOR(child);
				  parentCandidates++;
				  childIt = childIt.dhG5();
				}
				childIt = cell.AAzN.kqOD;
				while (childIt != null)
				{
				  EAzF child = (EAzF) childIt.AhGX;
				  if (child.eAzb >= lastIndex)
				  {
					break;
				  }
				  candidates.XqOG(child);
				  childIt = childIt.ShGg();
				}

				candidates.iqOg(new IndexComparer());
				// Both operands are int, so the division truncates: (7 - 2) / 2 is 2, not 2.5.
				double middle = (lastIndex - cellFirstIndex) / 2;
				int splitIndex = int.MaxValue;
				int bestImbalance = int.MaxValue;
				double bestDistance = double.MaxValue;
				int before = 0;
				int after = parentCandidates;
				for (HhGx candidateIt = candidates.kqOD; candidateIt != null; candidateIt = candidateIt.ShGg())
				{
				  EAzF child = (EAzF) candidateIt.AhGX;
				  if (child.IAzM != cell)
				  {
					after--;
					continue;
				  }
				  // For each child of the current cell, the imbalance is the gap between
				  // candidates before it and the previous parent's children still after it. The
				  // split with the lowest imbalance wins, ties going to the one nearest the
				  // middle.
				  int imbalance = System.Math.Abs(after - before);
				  if (imbalance < bestImbalance || (imbalance == bestImbalance && System.Math.Abs(child.eAzb - middle) < bestDistance))
				  {
					splitIndex = child.eAzb;
					bestImbalance = imbalance;
					bestDistance = System.Math.Abs(child.eAzb - middle);
				  }
				  before++;
				}
				// When no split beats the count before it, for example when no candidate belongs
				// to the current cell, every candidate goes to the previous parent.
				if (bestImbalance > before)
				{
				  splitIndex = lastIndex + 1;
				}

				for (HhGx candidateIt = candidates.kqOD; candidateIt != null; candidateIt = candidateIt.ShGg())
				{
				  EAzF child = (EAzF) candidateIt.AhGX;
				  // Children below the split move to the previous parent and the rest to the
				  // current cell; for dummy owners the child is also passed to b().
				  if (child.eAzb < splitIndex)
				  {
					if (child.IAzM != parent)
					{
					  cell.AAzN.Remove(child);
					  if (cell is qAzk)
					  {
						cell.b(child);
					  }
					  parent.a(child);
					  child.IAzM = parent;
					}
				  }
				  else if (child.IAzM != cell)
				  {
					parent.AAzN.Remove(child);
					if (parent is qAzk)
					{
					  parent.b(child);
					}
					cell.a(child);
					child.IAzM = cell;
				  }
				}

				// A dummy left without children is detached from its owner, and the detaching
				// continues upward while the owner is a dummy that now has no children.
				if (parent is qAzk && !parent.e())
				{
				  EAzF emptyCell = parent;
				  EAzF owner = parent.IAzM;
				  while (true)
				  {
					owner.AAzN.Remove(emptyCell);
					owner.b(emptyCell);
					emptyCell = owner;
					owner = owner.IAzM;
					if (!(emptyCell is qAzk) || emptyCell.e())
					{
					  break;
					}
				  }
				}
				if (cell is qAzk && !cell.e())
				{
				  EAzF emptyCell = cell;
				  EAzF owner = cell.IAzM;
				  while (true)
				  {
					owner.AAzN.Remove(emptyCell);
					owner.b(emptyCell);
					emptyCell = owner;
					owner = owner.IAzM;
					if (!(emptyCell is qAzk) || emptyCell.e())
					{
					  break;
					}
				  }
				}

				parent.f();
				cell.f();
				// After a swap the walk may step back to an earlier parent that still has
				// children, so its range is compared again with the following cells.
				if (startsBefore)
				{
				  HhGx found = null;
				  for (HhGx prevIt = parentIt.dhG5(); prevIt != null; prevIt = prevIt.dhG5())
				  {
					if (((EAzF) prevIt.AhGX).e())
					{
					  found = prevIt;
					  break;
					}
				  }
				  if (found != null)
				  {
					nextParentIt = found;
					nextIt = parent.e() ? parentIt : it;
				  }
				  else if (!cell.e())
				  {
					nextParentIt = parentIt;
				  }
				}
				else if (!cell.e())
				{
				  nextParentIt = parentIt;
				}
			  }
			}

			if (nextParentIt != parentIt)
			{
			  parentIt = nextParentIt;
			  parent = (EAzF) nextParentIt.AhGX;
			  firstIndex = ((EAzF) parent.AAzN.HqOL).eAzb;
			  lastIndex = ((EAzF) parent.AAzN.AqOs).eAzb;
			}
			it = nextIt;
		  }
		}
	  }

	  private void AssignAngles(pAQC[] layers)
	  {
		ComputeCumulativeWeights(layers);
		EAzF rootCell = (EAzF) layers[0].d().AhGX;
		rootCell.UAz0 = 0;
		// The root owns the whole circle; every other sector is derived from it in the top-down
		// pass.
		rootCell.YAz6 = System.Math.PI*2;
		rootCell.eAzE = System.Math.PI*2;

		for (int i = layers.Length - 1; i > 0; i--)
		{
		  double radius = layers[i].b();
		  double outerRadius = i < layers.Length - 1 ? layers[i + 1].b() : radius;
		  // The smallest useful sector at this radius: for 180°, radius 100 and outer radius 200
		  // it is π − 2·asin(0.5), which is 2π/3.
		  double maxSector = IjX3() / 180 * System.Math.PI;
		  double minSector = maxSector - 2 * System.Math.Asin(radius / outerRadius * System.Math.Sin(maxSector / 2));
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			EAzF cell = (EAzF) it.AhGX;
			// A cell's minimum angle is its extent over the layer radius. Its weight is then added
			// to the parent's uAzv, so parents accumulate the arc length their children need.
			cell.hAzB = cell.EAzT / radius;
			cell.eAzE = cell.hAzB;
			if (cell.uAzv > 0)
			{
			  // In weighted mode, node cells whose first or last descendant is on the outermost
			  // layer get extra spacing at that side, and WAze records the leading part.
			  if (UseWeightedSectors() && cell.e())
			  {
				vAzg firstNode = GetNodeCell((EAzF) cell.AAzN.HqOL);
				vAzg lastNode = GetNodeCell((EAzF) cell.AAzN.AqOs);
				double extra = 0;
				if (cell is vAzg)
				{
				  double spacing = YjXq() + VjX2();
				  if (firstNode.vAz2 == layers.Length - 1)
				  {
					cell.WAze = spacing;
					extra += spacing;
				  }
				  if (lastNode.vAz2 == layers.Length - 1)
				  {
					extra += spacing;
				  }
				}
				cell.uAzv += extra;
				cell.eAzE = cell.uAzv / outerRadius;
				double weightAngle = cell.uAzv / outerRadius;
				cell.hAzB = System.Math.Max(cell.hAzB + extra / outerRadius, weightAngle);
			  }
			  else
			  {
				cell.eAzE = System.Math.Max(minSector, cell.hAzB);
				double weightAngle = cell.uAzv / outerRadius;
				cell.hAzB = System.Math.Max(cell.hAzB, weightAngle);
			  }
			}
			if (cell.IAzM != null)
			{
			  cell.IAzM.uAzv += layers[i].b() * cell.hAzB;
			}
		  }
		}

		for (int i = 0; i < layers.Length; i++)
		{
		  double radius = layers[i].b();
		  double outerRadius = i < layers.Length - 1 ? layers[i + 1].b() : radius;
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			EAzF cell = (EAzF) it.AhGX;
			if (!cell.e())
			{
			  continue;
			}

			double weightAngle = cell.uAzv / outerRadius;
			// The child block is centered in the parent's sector. A scale of 1 or less packs
			// children proportionally, and a larger scale spreads them.
			double offset = System.Math.Max(0, (cell.YAz6 - cell.eAzE) / 2);
			double scale = System.Math.Min(cell.YAz6, cell.eAzE) / weightAngle;
			double angle = cell.UAz0 + offset + cell.WAze / outerRadius;
			if (scale <= 1)
			{
			  for (HhGx childIt = cell.AAzN.kqOD; childIt != null; childIt = childIt.ShGg())
			  {
				EAzF child = (EAzF) childIt.AhGX;
				child.UAz0 = angle;
				double sector = child.hAzB * scale;
				child.YAz6 = sector;
				angle += sector;
			  }
			}
			else
			{
			  qqOh children = new qqOh((System.Collections.Generic.IEnumerable<object>) cell.AAzN);
			  // Widest children are handled first; any child that would exceed its eAzE is capped
			  // and the remaining angle is rescaled over the remaining weight.
			  children.iqOg(new WeightComparer());
			  double remainingAngle = cell.YAz6;
			  double remainingWeight = cell.uAzv;
			  for (HhGx childIt = children.kqOD; childIt != null; childIt = childIt.ShGg())
			  {
				EAzF child = (EAzF) childIt.AhGX;
				remainingWeight -= child.hAzB * outerRadius;
				double sector = child.hAzB * scale;
				if (sector > child.eAzE)
				{
				  sector = child.eAzE;
				  remainingAngle -= sector;
				  scale = remainingAngle * outerRadius / System.Math.Max(1, remainingWeight);
				}
				else
				{
				  remainingAngle -= sector;
				}
				child.YAz6 = sector;
			  }

			  if (UseWeightedSectors() && cell.vAz2 > 0)
			  {
				double spacing = cell.WAze;
				double current = cell.UAz0;
				for (HhGx childIt = cell.AAzN.kqOD; childIt != null; childIt = childIt.ShGg())
				{
				  EAzF child = (EAzF) childIt.AhGX;
				  current += spacing;
				  child.UAz0 = current;
				  current += child.YAz6;
				}
			  }
			  else
			  {
				// Leftover angle is split into equal gaps on both sides of each child: 0.6 rad
				// left over with 3 children gives 0.1 rad per gap.
				double gapAngle = remainingAngle / (2 * cell.AAzN.Count);
				double current = cell.UAz0;
				for (HhGx childIt = cell.AAzN.kqOD; childIt != null; childIt = childIt.ShGg())
				{
				  EAzF child = (EAzF) childIt.AhGX;
				  current += gapAngle;
				  child.UAz0 = current;
				  current += gapAngle + child.YAz6;
				}
			  }
			}
		  }
		}
	  }

	  private static vAzg GetNodeCell(EAzF cell)
	  {
		EAzF curr = cell;
		// Follows the first child through a chain of dummy cells until it reaches a node cell.
		while (curr is qAzk)
		{
		  curr = (EAzF) curr.AAzN.HqOL;
		}
		return (vAzg) curr;
	  }

	  private bool UseWeightedSectors()
	  {
		return VjX2() > 0 && jjXB() == yl76.Ywzk;
	  }

	  private void ComputeCumulativeWeights(pAQC[] layers)
	  {
		for (int i = 0; i < layers.Length; i++)
		{
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			((EAzF) it.AhGX).d();
		  }
		}
	  }

	  private void ComputeRadii(LqyC g, pAQC[] layers, NqCc labelInfos)
	  {
		for (int i = 0; i < layers.Length; i++)
		{
		  double radius = layers[i].b();
		  if (i > 0)
		  {
			double labelDistance = GetLabelDistance(layers, labelInfos, i);
			double layerDistance = System.Math.Max(sjXj(), xjXR());
			// A layer must be at least the larger of the minimum layer distance and the layer
			// spacing beyond the previous one, and far enough that both layers' half-extents, plus
			// the gap or label width, fit between them.
			layerDistance = System.Math.Max(layerDistance, layers[i - 1].c() + layers[i].c() + System.Math.Max(UjXA(), labelDistance));
			radius = System.Math.Max(radius, layers[i - 1].b() + layerDistance);
		  }
		  radius = SnapToSpacing(radius);
		  layers[i].a(radius);
		  if (i >= layers.Length - 1)
		  {
			continue;
		  }

		  // Starting value for the next layer, which the loop below raises with what each cell's
		  // children need.
		  double nextRadius = SnapToSpacing(radius + 0.0001);
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			EAzF cell = (EAzF) it.AhGX;
			if (!cell.e())
			{
			  continue;
			}
			double childrenSize = 0;
			for (HhGx childIt = cell.AAzN.kqOD; childIt != null; childIt = childIt.ShGg())
			{
			  EAzF child = (EAzF) childIt.AhGX;
			  childrenSize += child.EAzT;
			  if (child.YAz6 > 0)
			  {
				// Each child's extent divided by its sector gives the radius at which it fits:
				// extents of 60 and 60 in a sector of π/2 need 240/π, about 76.4.
				nextRadius = System.Math.Max(nextRadius, child.EAzT / child.YAz6);
			  }
			}
			double requiredRadius = ComputeRadius(radius, childrenSize);
			nextRadius = System.Math.Max(nextRadius, requiredRadius);
			if (cell.YAz6 > 0)
			{
			  double sectorRadius = childrenSize / cell.YAz6;
			  nextRadius = System.Math.Max(nextRadius, sectorRadius);
			}
		  }
		  layers[i + 1].a(nextRadius);
		}
	  }

	  private double GetLabelDistance(pAQC[] layers, NqCc labelInfos, int layerIndex)
	  {
		double eDist = 0.0;

		// The outermost layer adds no label distance. Layer 1 also includes the widths of layer 0,
		// whose labels must fit between the center and the first ring.
		if (integratedNodeLabeling && layerIndex != layers.Length - 1)
		{
		  eDist = GetMaxLabelWidth(layers[layerIndex], labelInfos);
		  if (layerIndex == 1)
		  {
			eDist += GetMaxLabelWidth(layers[0], labelInfos);
		  }
		}

		return eDist;
	  }

	  private double GetMaxLabelWidth(pAQC layer, NqCc labelInfos)
	  {
		double maxDist = 0.0;
		HhGx iter = layer.d();
		while (iter != null)
		{
		  EAzF cell = (EAzF) iter.AhGX;
		  if (cell is vAzg)
		  {
			rAp6 n = ((vAzg) cell).a();
			LabelInfo info = (LabelInfo) labelInfos.Get(n);
			if (info != null)
			{
			  // Centered labels sit on the node and add no radial distance; other labels add their
			  // width plus the label spacing.
			  double dist = info.centered ? 0.0 : info.maxWidth + nodeLabelSpacing;

			  if (dist > maxDist)
			  {
				maxDist = dist;
			  }
			}
		  }

		  iter = iter.ShGg();
		}

		return maxDist;
	  }

	  private double SnapToSpacing(double value)
	  {
		double xs = xjXR();
		if (xs > 0)
		{
		  // Rounds up to the next multiple of the layer spacing, with a small tolerance: with
		  // spacing 25, 101 becomes 125 but 100.001 stays 100.
		  return System.Math.Ceiling(value / xs - 0.0001) * xs;
		}
		return value;
	  }

	  private double ComputeRadius(double innerRadius, double size)
	  {
		if (size == 0)
		{
		  return 0;
		}

		// With no inner radius or a full circle, the children simply need a circumference equal to
		// their total size.
		if (innerRadius < 0.0001 || IjX3() + 0.0001 > 360)
		{
		  return size / (System.Math.PI*2);
		}

		double halfSector = IjX3() * System.Math.PI / 360;
		double sinParentSlack = System.Math.Sin(halfSector) / size;
		// Newton's method solves sin(h − t/2) = r·sin(h)·t/size for the angle t, where h is half
		// the child sector; the result is size / t. Iteration stops once a step changes less than
		// 0.0001 or stops shrinking.
		double estimate = size / (innerRadius + size / (halfSector + System.Math.Sin(halfSector)));
		double bestChange = double.MaxValue;

		while (true)
		{
		  double next = NewtonStep(innerRadius, halfSector, sinParentSlack, estimate);
		  double change = System.Math.Abs(estimate - next);
		  if (change >= bestChange)
		  {
			break;
		  }
		  estimate = next;
		  if (change < 0.0001)
		  {
			break;
		  }
		  bestChange = change;
		}

		return size / estimate;
	  }

	  private double NewtonStep(double A_0, double A_1, double A_2, double A_3)
	  {
		double f = A_1 - A_3 / 2;
		// One Newton step for F(t) = sin(A_1 − t/2) − A_0·A_2·t, whose derivative is −cos(A_1 −
		// t/2)/2 − A_0·A_2.
		return A_3 + (System.Math.Sin(f) - A_0 * A_2 * A_3) / (System.Math.Cos(f) / 2 + A_2 * A_0);
	  }

	  private void AssignCoordinates(LqyC g, pAQC[] layers, NqCc cells, XqXT dummies)
	  {
		IDataProvider nodeInfoDP = g.ijb7(LVn6);

		for (int i = 0; i < layers.Length; i++)
		{
		  for (HhGx it = layers[i].d(); it != null; it = it.ShGg())
		  {
			EAzF cell = (EAzF) it.AhGX;
			if (cell is vAzg)
			{
			  PlaceNode(g, layers, (vAzg) cell, nodeInfoDP);
			}
			else if (cell is qAzk && cell.YAz6 == 0)
			{
			  DistributeDummies(layers, it);
			}
		  }
		}

		if (bundlingEnabled)
		{
		  // Runs after nodes have coordinates, because AssignBundleParents compares distances
		  // between placed nodes.
		  AssignBundleParents(g, layers, cells);
		}

		RouteEdges(g, layers, cells, dummies);
	  }

	  private void PlaceNode(LqyC g, pAQC[] layers, vAzg cell, IDataProvider nodeInfoDP)
	  {
		rAp6 n = cell.a();
		double radius = layers[cell.vAz2].b();
		double angle = cell.c();

		// Angle 0 points along +y: radius 100 at angle π/2 gives (100, 0).
		fhpl newLoc = ul7c.b(radius, angle);
		g.djKu(n, newLoc);

		cell.aAzi = angle;

		if (nodeInfoDP != null)
		{
		  // A writable provider receives a fresh jl7g; otherwise an existing value, if any, is
		  // updated in place.
		  if (nodeInfoDP is IDataAcceptor)
		  {
			jl7g vn = new jl7g();
			vn.ql75 = cell.vAz2;
			vn.cl7o = radius;
			vn.nl7W = newLoc;
			vn.ll7X = ih1s.dh1Z(cell.UAz0) - 90;
			vn.ol7J = ih1s.dh1Z(cell.YAz6);
			((IDataAcceptor) nodeInfoDP).Set(n, vn);
			return;
		  }

		  jl7g value = (jl7g) nodeInfoDP.Get(n);
		  if (value != null)
		  {
			value.ql75 = cell.vAz2;
			value.cl7o = radius;
			value.nl7W = newLoc;
			value.ll7X = ih1s.dh1Z(cell.UAz0) - 90;
			value.ol7J = ih1s.dh1Z(cell.YAz6);
		  }
		}
	  }

	  private double GetAngle(rAp6 node, LqyC g)
	  {
		fhpl lc = g.JjK9(node);
		double ang = System.Math.Atan2(lc.rhp3, lc.LhpO);
		// Atan2 takes x before y, matching ul7c.b, and negative results are shifted into 0 to 2π.
		return ang + (ang < 0 ? System.Math.PI*2 : 0);
	  }

	  private void DistributeDummies(pAQC[] layers, HhGx dummyIt)
	  {
		qAzk dummy = (qAzk) dummyIt.AhGX;
		dummy.a(layers);

		pAQC layer = layers[dummy.vAz2];
		double radius = layers[dummy.vAz2].b();

		HhGx leftIt = null;
		HhGx rightIt = null;
		int count = 1;

		// Walks outward in both directions to the nearest cells that have a sector, counting the
		// dummies in between and running a(layers) on each one.
		HhGx it = layer.b(dummyIt);
		while (it != null && it != dummyIt)
		{
		  EAzF cell = (EAzF) it.AhGX;
		  if (cell.YAz6 > 0)
		  {
			leftIt = it;
			break;
		  }
		  if (cell is qAzk)
		  {
			((qAzk) cell).a(layers);
		  }
		  count++;
		  it = layer.b(it);
		}

		it = layer.a(dummyIt);
		while (it != null && it != dummyIt)
		{
		  EAzF cell = (EAzF) it.AhGX;
		  if (cell.YAz6 > 0)
		  {
			rightIt = it;
			break;
		  }
		  if (cell is qAzk)
		  {
			((qAzk) cell).a(layers);
		  }
		  count++;
		  it = layer.a(it);
		}

		EAzF leftCell = (EAzF) leftIt.AhGX;
		EAzF rightCell = (EAzF) rightIt.AhGX;

		// The minimum bend distance is turned into an angle at this radius: 50 at radius 250 gives
		// 0.1 rad, and node neighbours reserve half their extent as an angle.
		double gap = KjNz() / (2 * radius);
		double leftHalf = leftCell is vAzg ? leftCell.EAzT / (2 * radius) : gap;
		double rightHalf = rightCell is vAzg ? rightCell.EAzT / (2 * radius) : gap;
		double span = leftCell == rightCell ? System.Math.PI*2 : ul7c.a(leftCell.c(), rightCell.c(), true);

		double start;
		double end;
		// If the neighbours leave no room, start and end collapse onto one point in the middle of
		// their overlap.
		if (span < leftHalf + rightHalf)
		{
		  start = leftCell.c() + leftHalf - (leftHalf + rightHalf - span) / 2;
		  end = start;
		}
		else
		{
		  start = leftCell.c() + leftHalf;
		  end = rightCell.c() - rightHalf;
		}

		double free = ul7c.a(start, end, true);
		// When the free arc cannot hold count − 1 gaps, the gap shrinks to share it evenly.
		if (count > 1 && free < gap * (count - 1))
		{
		  gap = free / (count - 1);
		}

		HhGx leftDummyIt = layer.a(leftIt);
		HhGx rightDummyIt = layer.b(rightIt);
		while (count > 0)
		{
		  qAzk leftDummy = (qAzk) leftDummyIt.AhGX;
		  double leftAngle = leftDummy.b();
		  if (free < 0)
		  {
			free = 0;
			end = start;
		  }

		  // The last dummy keeps its own angle if it lies between start and end, and otherwise
		  // moves to whichever bound is closer.
		  if (count == 1)
		  {
			double lastAngle;
			if (ul7c.a(start, leftAngle, end))
			{
			  lastAngle = leftAngle;
			}
			else if (ul7c.a(end, leftAngle, true) < ul7c.a(leftAngle, start, true))
			{
			  lastAngle = end;
			}
			else
			{
			  lastAngle = start;
			}
			leftDummy.UAz0 = lastAngle - 5e-05;
			leftDummy.YAz6 = 0.0001;
			return;
		  }

		  double step = System.Math.Max(0, free - (count - 1) * gap) / count;
		  double nextStart = ul7c.a(start + step);
		  double halfFree = ul7c.a(end, start, true) / 2 + 0.0001;
		  double middle = ul7c.a(start - halfFree);

		  bool placeLeft;
		  double angle;
		  // Each step places either the leftmost or the rightmost remaining dummy. One that
		  // already lies in its window keeps its angle; otherwise the side needing the smaller
		  // move wins.
		  if (ul7c.a(middle, leftAngle, nextStart))
		  {
			placeLeft = true;
			angle = ul7c.a(start, leftAngle, nextStart) ? leftAngle : start;
		  }
		  else
		  {
			double leftCost;
			double leftTarget;
			double toNextStart = ul7c.a(nextStart, leftAngle, true);
			double toStart = ul7c.a(leftAngle, start, true);
			if (toNextStart < toStart)
			{
			  leftCost = toNextStart;
			  leftTarget = nextStart;
			}
			else
			{
			  leftCost = toStart;
			  leftTarget = start;
			}

			qAzk rightDummy = (qAzk) rightDummyIt.AhGX;
			double rightAngle = rightDummy.b();
			double previousEnd = ul7c.a(end - step);
			if (ul7c.a(previousEnd, rightAngle, middle + 0.0002))
			{
			  placeLeft = false;
			  angle = ul7c.a(previousEnd, rightAngle, end) ? rightAngle : end;
			}
			else
			{
			  double rightCost;
			  double rightTarget;
			  double fromPreviousEnd = ul7c.a(rightAngle, previousEnd, true);
			  double fromEnd = ul7c.a(end, rightAngle, true);
			  if (fromPreviousEnd < fromEnd)
			  {
				rightCost = fromPreviousEnd;
				rightTarget = previousEnd;
			  }
			  else
			  {
				rightCost = fromEnd;
				rightTarget = end;
			  }
			  placeLeft = leftCost < rightCost;
			  angle = placeLeft ? leftTarget : rightTarget;
			}
		  }

		  if (placeLeft)
		  {
			// A placed dummy gets a tiny sector of 0.0001 centered on its angle, and the free
			// window shrinks from that side.
			leftDummy.UAz0 = angle - 5e-05;
			leftDummy.YAz6 = 0.0001;
			double next = ul7c.a(angle + gap);
			free -= ul7c.a(start, next, true);
			start = next;
			leftDummyIt = layer.a(leftDummyIt);
		  }
		  else
		  {
			qAzk rightDummy = (qAzk) rightDummyIt.AhGX;
			rightDummy.UAz0 = angle - 5e-05;
			rightDummy.YAz6 = 0.0001;
			double next = ul7c.a(angle - gap);
			free -= ul7c.a(next, end, true);
			end = next;
			rightDummyIt = layer.b(rightDummyIt);
		  }
		  count--;
		}
	  }

	  private void RouteEdges(LqyC g, pAQC[] layers, NqCc cells, XqXT dummies)
	  {
		khli abortHandler = khli.shl7(g);

		int step = 50;

		fqJR edges = g.Cjbp();
		while (edges.vj5N())
		{
		  Edge e = edges.SjnK;
		  VlAI.KlVH(g, e, true);
		  // The abort handler is polled once every 51 edges, not for every edge.
		  if (step-- == 0)
		  {
			abortHandler.nYq9();
			step = 50;
		  }

		  qqOh esl = new qqOh();
		  vAzg sourceCell = (vAzg) cells.Get(e.Source);
		  vAzg targetCell = (vAzg) cells.Get(e.Target);
		  qqOh rePath = (qqOh) dummies.Get(e);
		  esl.Add(sourceCell);
		  // Dummies are stored in ascending layer order, so they are read backwards when the
		  // source lies on the higher layer, giving a source-to-target cell chain.
		  if (rePath != null)
		  {
			if (sourceCell.vAz2 < targetCell.vAz2)
			{
			  esl.WqOY(rePath);
			}
			else
			{
			  for (HhGx pathCell = rePath.TqOI; pathCell != null; pathCell = pathCell.dhG5())
			  {
				esl.Add(pathCell.AhGX);
			  }
			}
		  }
		  esl.Add(targetCell);

		  bool isSameLayer = sourceCell.vAz2 == targetCell.vAz2;
		  FAQJ router = GetRouter(isSameLayer, (sbyte) Rjcy());
		  // jAQx routers get the current smoothing flag, edge spacing and minimum bend angle
		  // before each edge.
		  if (router is jAQx)
		  {
			((jAQx) router).b(smoothRouting);
			((jAQx) router).b(edgeSpacing);
			((jAQx) router).c(minimumBendAngle);
		  }

		  System.Collections.Generic.IList<object> bends = router.sjx5(esl, layers);
		  // Bend points are added only when the router returns a non-empty list.
		  if (!mqf8.b<object>(bends))
		  {
			RAY7 edgeBends = g.Pj2h(e);
			IIterator path = mqf8.c<object>(bends);
			while (path.HasNext())
			{
			  fhpl bend = (fhpl) path.Next();
			  edgeBends.ojeF(bend.X, bend.Y);
			}
		  }
		  edges.fj57();
		}
	  }

	  private FAQJ GetRouter(bool sameLayer, sbyte routing)
	  {
		switch (routing)
		{
		  case 0:
		  case 1:
		  case 2:
		  case 3:
		  case 4:
			return edgeRouters[routing];
		  case 6:
		  case 7:
			// Strategies 6 and 7 use slots 5 and 6. Every other value, including 5, uses slot 4
			// across layers and slot 3 within one layer.
			return edgeRouters[routing - 1];
		  default:
			if (!sameLayer)
			{
			  return edgeRouters[4];
			}
			return edgeRouters[3];
		}
	  }

	  [NotNull]
	  public virtual iq4j WjXX
	  {
		  get
		  {
			return edgeSettings;
		  }
	  }

	  private static int CountBundledEdges(LqyC g, iq4j settings)
	  {
		IDataProvider infos = g.ijb7(iq4j.Yq4Y);
		if (infos == null)
		{
		  // Without a provider every edge uses the default, so the count is the edge count or
		  // zero.
		  return settings.XjDU.xjDG() ? g.vAmy() : 0;
		}
		int count = 0;
		fqJR edges = g.Cjbp();
		while (edges.vj5N())
		{
		  object info = infos.Get(edges.SjnK);
		  if (info == null)
		  {
			if (settings.XjDU.xjDG())
			{
			  count++;
			}
		  }
		  else if (((Lq4h) info).xjDG())
		  {
			count++;
		  }
		  edges.fj57();
		}
		return count;
	  }

	  /// <summary>
	  /// Per-node comparers for the out-edges, read by AddSequenceConstraints and AssignTreeLayers.
	  /// </summary>
	  [NotNull]
	  public static readonly ThhK<System.Collections.Generic.IComparer<object>> DVn0 = new ThhK<System.Collections.Generic.IComparer<object>>(typeof(qVn3), "RadialLayout", "OutEdgeComparerDpKey");

	  /// <summary>
	  /// Optional output: when registered, PlaceNode writes a jl7g for each node.
	  /// </summary>
	  [NotNull]
	  public static readonly ThhK<jl7g> LVn6 = new ThhK<jl7g>(typeof(qVn3), "RadialLayout", "NodeInfoDpKey");

	  /// <summary>
	  /// User layer ids, required by strategy 6 and read by GetFirstLayerNodes for the Ywub
	  /// strategy.
	  /// </summary>
	  [NotNull]
	  public static readonly ThhK<int> wVnv = new ThhK<int>(typeof(qVn3), "RadialLayout", "LayerIdDpKey");

	  /// <summary>
	  /// Key under which AssignBundleParents publishes the parent map for the bundling pass; Yji9
	  /// removes it afterwards.
	  /// </summary>
	  internal static readonly object lVn4 = "y.layout.radial.bundles.PARENTS_DPKEY";

	  /// <summary>
	  /// Sorts cells by ascending eAzb, as the candidate merge in OptimizeChildOrder needs.
	  /// </summary>
	  private sealed class IndexComparer : System.Collections.Generic.IComparer<object>
	  {
		public int Compare(object A_0, object A_1)
		{
		  EAzF cell1 = (EAzF) A_0;
		  EAzF cell2 = (EAzF) A_1;

		  int val = cell1.eAzb - cell2.eAzb;
		  return val < 0 ? - 1 : val > 0 ? 1 : 0;
		}
	  }

	  /// <summary>
	  /// Sorts cells by descending hAzB, so AssignAngles caps the largest children first.
	  /// </summary>
	  private sealed class WeightComparer : System.Collections.Generic.IComparer<object>
	  {
		public int Compare(object A_0, object A_1)
		{
		  EAzF cell1 = (EAzF) A_0;
		  EAzF cell2 = (EAzF) A_1;

		  double val = cell1.hAzB - cell2.hAzB;
		  return val < 0 ? 1 : val > 0 ? - 1 : 0;
		}
	  }

	  internal class ul7c
	  {
		internal double Ol7d;
		internal double ul7x;

		internal ul7c(double A_0, double A_1)
		{
		  Ol7d = A_0;
		  ul7x = A_1;
		}

		internal static double a(double A_0, double A_1, bool A_2)
		{
		  // Signed difference from A_0 to A_1. With A_2 true, a negative result gets 2π added, so
		  // 350° to 10° gives 20°; with false, a positive one gets 2π subtracted.
		  double diff = A_1 - A_0;
		  if (A_2)
		  {
			if (diff < 0)
			{
			  diff += System.Math.PI*2;
			}
		  }
		  else
		  {
			if (diff > 0)
			{
			  diff -= System.Math.PI*2;
			}
		  }
		  return diff;
		}

		internal virtual bool a(ul7c other)
		{
		  return c(ul7x, other.ul7x);
		}

		internal static bool c(double A_0, double A_1)
		{
		  // True when A_1 is no more than π ahead of A_0, counting wrap-around: from 3π/2 to 0.1
		  // the raw difference is below −π, so it counts.
		  double diff = A_1 - A_0;
		  if (0 <= diff && diff <= System.Math.PI)
		  {
			return true;
		  }
		  if (diff < 0)
		  {
			return diff < -System.Math.PI;
		  }
		  return false;
		}

		internal static bool a(ul7c first, ul7c second, ul7c test)
		{
		  return a(first.ul7x, second.ul7x, test.ul7x);
		}

		internal static bool a(double A_0, double A_1, double A_2)
		{
		  // Tests whether A_1 lies on the arc from A_0 to A_2 in increasing angle, with wrap when
		  // A_2 < A_0: from 5.5 to 0.5, the values 6.0 and 0.2 lie inside but 3 does not.
		  if (A_0 <= A_1 && A_1 <= A_2)
		  {
			return true;
		  }
		  if (A_2 < A_0)
		  {
			if (A_0 < A_1)
			{
			  return true;
			}
			return A_1 < A_2;
		  }
		  return false;
		}

		internal static ul7c a(ul7c first, ul7c second, bool clockwise)
		{
		  // Averages the radii and takes the angle halfway along the chosen direction.
		  double r = (first.Ol7d + second.Ol7d) / 2;
		  double angularDifference = a(first.ul7x, second.ul7x, clockwise);
		  double angle = a(first.ul7x + angularDifference / 2);
		  return new ul7c(r, angle);
		}

		internal static double a(double A_0)
		{
		  // Adds or removes at most one full turn, so inputs within one turn of the range end up
		  // in 0 to 2π.
		  if (A_0 < 0)
		  {
			A_0 += System.Math.PI*2;
		  }
		  else if (A_0 >= System.Math.PI*2)
		  {
			A_0 -= System.Math.PI*2;
		  }
		  return A_0;
		}

		public static fhpl b(double A_0, double A_1)
		{
		  // Sine gives x and cosine gives y, so angles are measured from +y.
		  double mx = System.Math.Sin(A_1) * A_0;
		  double my = System.Math.Cos(A_1) * A_0;

		  return new fhpl(mx,my);
		}

		public static ul7c a(double A_0, double A_1)
		{
		  // Atan2 is given (A_1, A_0) here, so this angle is measured from +x and does not use the
		  // convention of b.
		  double fl = System.Math.Atan2(A_1, A_0);
		  double diff = A_0*A_0 + A_1*A_1;

		  return new ul7c(diff > 0 ? System.Math.Sqrt(diff) : 0, fl);
		}
	  }

	  /// <summary>
	  /// Per-node result written by PlaceNode: layer index, radius, location and two angle values
	  /// from ih1s.dh1Z, read through the public accessors.
	  /// </summary>
	  public class jl7g
	  {
		internal int ql75;

		internal double cl7o;

		internal fhpl nl7W;

		internal double ll7X;

		internal double ol7J;

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int NYRY()
		{
		  return ql75;
		}

		public virtual double oYRu
		{
			get
			{
			  return cl7o;
			}
		}

		[NotNull]
		public virtual fhpl iYRO
		{
			get
			{
			  return nl7W;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double tYRp()
		{
		  return ll7X;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double vYRU()
		{
		  return ol7J;
		}
	  }

	  /// <summary>
	  /// Label extents of one node, filled by AddNodeLabelSpace and read by GetMaxLabelWidth and
	  /// PlaceNodeLabels.
	  /// </summary>
	  private class LabelInfo
	  {
		internal double maxWidth;

		internal double height;

		internal bool centered;
	  }

	  private sealed class ListCondition : DataProviderBase
	  {
		private readonly System.Collections.Generic.IList<object> items;

		internal ListCondition(System.Collections.Generic.IList<object> A_0)
		{
		  items = A_0;
		}

		public override bool GetBool(object A_0)
		{
		  // A node counts as marked when it appears in the list given to the constructor; the
		  // lookup is a linear Contains.
		  return items.Contains(A_0);
		}
	  }
	}
}
