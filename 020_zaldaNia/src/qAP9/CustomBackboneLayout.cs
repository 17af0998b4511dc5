/*
 * Picks a backbone of one to three axis-aligned segments for a layout and models each segment with
 * a padded graph node. SelectBackboneSegments gets segment lists from the base class, stretches
 * short ones to length 4, takes their nodes out of the graph and wraps them as Candidate objects.
 * If a crossing penalty is set, it counts crossings against the graph's edge segments.
 * FindCheapestCombination then scores single candidates, pairs and triples with CalculateCost.
 * SelectLongestSegments takes a separate path: it links perpendicular segments in a weighted graph
 * and keeps the longest chain of up to three. Candidate.Node and the intersection graph exist only
 * for the length of one FindCheapestCombination call.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class BackboneSegmentSelector : DA2I
	{
		private readonly bALm owner;
		private readonly double costFactor;
		private readonly fhpl gridOrigin;
		private readonly double gridSpacing;

		/// <summary>
		/// The grid is read once, here. Without a grid the origin is null and the spacing is 0.0,
		/// and those values are kept even if owner.mjkI changes later.
		/// </summary>
		public BackboneSegmentSelector(bALm owner, double minimumLength, int segmentCount, double costFactor)
		{
			this.owner = owner;
			this.costFactor = costFactor;
			a(minimumLength);
			a(segmentCount);
			zaldaNia.Layout.Router.Polyline.Grid grid = owner.mjkI;
			if (grid != null) {
				gridOrigin = new fhpl(grid.JliC(), grid.nlit());
				gridSpacing = grid.Vlin();
				return;
			}
			gridOrigin = null;
			gridSpacing = 0.0;
		}

		internal override fhpl TjM8()
		{
			return gridOrigin;
		}

		/// <summary>
		/// Unlike TjM8 and KjMf, this reads owner.mjkI at call time, so it can disagree with the
		/// origin and spacing cached by the constructor.
		/// </summary>
		internal override bool ujMI()
		{
			return owner.mjkI != null;
		}

		internal override double KjMf()
		{
			return gridSpacing;
		}

		internal override double LjMw()
		{
			return owner.Ojky();
		}

		internal override double QjMZ()
		{
			return costFactor;
		}

		/// <summary>
		/// The SjbO check skips nodes that are already gone. ExtendShortSegments replaces short
		/// segments with new objects whose node is null, so this pass only affects segments that
		/// were not stretched.
		/// </summary>
		private static void RemoveSegmentNodes(IList<object> segments, LqyC graph)
		{
			IIterator iterator = mqf8.c<object>(segments);
			while (iterator.HasNext()) {
				rAp6 node = ((BackboneSegment)iterator.Next()).GetNode();
				if (node != null &&
				    graph.SjbO(node)) {
					graph.ejbq(node);
				}
			}
		}

		/// <summary>
		/// Crossings matter if either the edge or the node crossing penalty is positive. The base
		/// class runs once after a(true). When crossings matter it runs a second time after
		/// a(false), and the two candidate pools are scored separately, with the cheaper pool
		/// winning.
		/// </summary>
		public virtual IList<object> SelectBackboneSegments(LqyC graph, gqJh nodes, PenaltySettings parameters)
		{
			bool considerCrossings;
			if (parameters.GetEdgeCrossingPenalty() > 0.0) {
				considerCrossings = true;
			} else {
				considerCrossings = parameters.GetNodeCrossingPenalty() > 0.0;
			}
			// The value from b() is saved before a(segmentCount + 2) is called, and it is passed
			// back to a() before any combination search runs.
			int segmentCount = b();
			a(segmentCount + 2);
			a(true);
			nodes.nj5c();
			IList<object> extendedValues = base.b(graph, nodes);
			ExtendShortSegments(extendedValues, graph);
			RemoveSegmentNodes(extendedValues, graph);
			qqOh extendedCandidates = createEdgeEnds(extendedValues);

			// With no crossing penalty, IntersectionCount stays 0 on every candidate, so crossings
			// add nothing to the cost.
			if (!considerCrossings) {
				a(segmentCount);
				qqOh result = new qqOh();
				FindCheapestCombination(result, extendedCandidates, segmentCount, nodes, graph, parameters);
				return result;
			}

			nodes.nj5c();
			a(false);
			IList<object> cValues = base.b(graph, nodes);
			ExtendShortSegments(cValues, graph);
			RemoveSegmentNodes(cValues, graph);
			a(segmentCount);
			qqOh result2 = new qqOh();
			// result2 pools candidates from both passes with the graph's edge segments, so the
			// IntersectionCount values set below apply to result1 and to extendedCandidates.
			qqOh result1 = createEdgeEnds(cValues);
			result2.WqOY(result1);
			result2.WqOY(extendedCandidates);

			fqJR edges = graph.Cjbp();
			while (edges.vj5N()) {
				ohmq edgeSegments = graph.hja6(edges.SjnK).ShpT();
				while (edgeSegments.vj5N()) {
					AA4F edgeSegment = edgeSegments.xYv3;
					// Only edge segments for which KjxF() or njx9() returns true take part in the
					// crossing count.
					if (edgeSegment.KjxF() ||
					    edgeSegment.njx9()) {
						result2.Add(new Candidate(edgeSegment));
					}
					edgeSegments.fj57();
				}
				edges.fj57();
			}

			// IntersectionCounter only counts a reported pair when at least one side is a graph
			// edge segment. Pairs of two backbone candidates are never counted.
			lAu0.MAu6(result2, new IntersectionCounter());

			qqOh result3 = new qqOh();
			double min = FindCheapestCombination(result3, result1, segmentCount, nodes, graph, parameters);
			qqOh result4 = new qqOh();
			double min1 = FindCheapestCombination(result4, extendedCandidates, segmentCount, nodes, graph, parameters);

			// On a tie the second pass (result3) wins, because the first pass is only chosen when
			// its cost is strictly lower.
			if (min > min1) {
				return result4;
			}
			return result3;
		}

		/// <summary>
		/// Replaces each segment that is shorter than 4 by a segment of length 4 and removes the nodes of
		/// the replaced segments from the graph.
		/// </summary>
		private static void ExtendShortSegments(IList<object> segments, LqyC graph)
		{
			for (int index = 0; index < segments.Count; ++index) {
				BackboneSegment segment = (BackboneSegment)segments[index];

				if (segment.GetLength() >= 4.0) {
					continue;
				}
				// Zero-length segments grow toward +x from start. Otherwise the 4 units are added
				// from the smaller end. For example, a horizontal run from (5,0) to (3,0) becomes
				// (7,0) to (3,0), which the constructor then normalizes to (3,0) to (7,0).
				fhpl start = segment.GetSegment().a();
				fhpl end = segment.GetSegment().d();

				fhpl newStart;
				fhpl newEnd;

				if (segment.GetLength() <= 0.0) {
					newStart = start;
					newEnd = new fhpl(start.X + 4.0, start.Y);
				} else if (segment.IsHorizontal()) {
					if (start.X < end.X) {
						newStart = start;
						newEnd = new fhpl(start.X + 4.0, end.Y);
					} else {
						newStart = new fhpl(end.X + 4.0, start.Y);
						newEnd = end;
					}
				} else {
					if (start.Y < end.Y) {
						newStart = start;
						newEnd = new fhpl(end.X, start.Y + 4.0);
					} else {
						newStart = new fhpl(start.X, end.Y + 4.0);
						newEnd = end;
					}
				}
				// The replacement keeps the fixed flag, but it gets fresh bounds and no node.
				segments[index] = new BackboneSegment(new PA5Z(newStart, newEnd), segment.IsFixed(), null);
				if (segment.GetNode() != null &&
				    graph.SjbO(segment.GetNode())) {
					graph.ejbq(segment.GetNode());
				}
			}
		}

		/// <summary>
		/// Returns the lowest cost found and fills result with that combination's edge segments. A
		/// combination replaces the current best only on a strictly lower cost, so a single beats
		/// an equal-cost pair or triple. Any segmentCount other than 1 or 2 goes on to the triple
		/// search. Every candidate must come from a BackboneSegment, because CalculateCost reads
		/// Segment.
		/// </summary>
		private double FindCheapestCombination(IList<object> result,
		                                       qqOh candidates,
		                                       int segmentCount,
		                                       gqJh nodes,
		                                       LqyC graph,
		                                       PenaltySettings parameters)
		{
			if (candidates.kqOp()) {
				throw new InvalidOperationException("Plane backbone objects list is empty.");
			}

			// This same sum of the graph bounds divides the distance term for every combination,
			// so costs from both candidate pools are on the same scale.
			DqDb bounds = VlAI.slVu(graph, graph.Vjbm());
			double boundsSize = bounds.Aj2A + bounds.Vj2V;

			double min = double.MaxValue;
			IIterator iterator = candidates.b();
			while (iterator.HasNext()) {
				Candidate candidate = (Candidate)iterator.Next();
				double cost = CalculateCost(candidate, nodes, graph, parameters, boundsSize);
				if (cost < min) {
					result.Clear();
					result.Add(candidate.EdgeSegment);
					min = cost;
				}
			}
			if (segmentCount == 1) {
				return min;
			}

			// A fresh graph with one node per candidate is built on each call. CandidateConnector
			// adds at most one edge per reported pair, and each edge is tried below as a
			// two-segment combination.
			zaldaNia.Algorithms.Graph intersectionGraph = new zaldaNia.Algorithms.Graph();
			NqCc candidateMap = intersectionGraph.IjbT();
			IIterator candidateIterator = candidates.b();
			while (candidateIterator.HasNext()) {
				Candidate candidate = (Candidate)candidateIterator.Next();
				candidate.Node = intersectionGraph.tjbA();
				candidateMap.Set(candidate.Node, candidate);
			}
			lAu0.MAu6(candidates, new CandidateConnector(intersectionGraph));

			fqJR edges = intersectionGraph.Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				Candidate source = (Candidate)candidateMap.Get(edge.Source);
				Candidate target = (Candidate)candidateMap.Get(edge.Target);
				double cost = CalculateCost(source, target, nodes, graph, parameters, boundsSize);
				if (cost < min) {
					result.Clear();
					result.Add(source.EdgeSegment);
					result.Add(target.EdgeSegment);
					min = cost;
				}
				edges.fj57();
			}
			if (segmentCount == 2) {
				intersectionGraph.Djb6(candidateMap);
				return min;
			}

			// Triples are a node plus two of its neighbours. A node with neighbours A, B and C
			// gives {n,A,B}, {n,A,C} and {n,B,C}, and only nodes whose EApx() is at least 2 are
			// tried.
			gqJh graphNodes = intersectionGraph.Vjbm();
			while (graphNodes.vj5N()) {
				rAp6 node = graphNodes.qjnJ;
				if (node.EApx() >= 2) {
					Candidate center = (Candidate)candidateMap.Get(node);
					rAp6[] neighbors = new Cqsf(node.HApe()).Mqs4();
					for (int first = 0; first < neighbors.Length - 1; ++first) {
						Candidate firstNeighbor = (Candidate)candidateMap.Get(neighbors[first]);
						for (int second = first + 1; second < neighbors.Length; ++second) {
							Candidate secondNeighbor = (Candidate)candidateMap.Get(neighbors[second]);
							Lqf3 combination = new Lqf3();
							combination.Add(center);
							combination.Add(firstNeighbor);
							combination.Add(secondNeighbor);
							double cost = CalculateCost(combination, nodes, graph, parameters, boundsSize);
							if (cost < min) {
								result.Clear();
								IIterator combinationIterator = combination.ri();
								while (combinationIterator.HasNext()) {
									Candidate candidate = (Candidate)combinationIterator.Next();
									result.Add(candidate.EdgeSegment);
								}
								min = cost;
							}
						}
					}
				}
				graphNodes.fj57();
			}
			intersectionGraph.Djb6(candidateMap);
			return min;
		}

		private static qqOh createEdgeEnds(IList<object> segments)
		{
			var map = new qqOh();
			var itr = mqf8.c<object>(segments);
			while (itr.HasNext())
			{
				BackboneSegment k = (BackboneSegment)itr.Next();
				map.Add(new Candidate(k));
			}
			return map;
		}

		private double CalculateCost(Candidate candidate,
		                             gqJh nodes,
		                             LqyC graph,
		                             PenaltySettings parameters,
		                             double boundsSize)
		{
			Lqf3 combination = new Lqf3();
			combination.Add(candidate);
			return CalculateCost(combination, nodes, graph, parameters, boundsSize);
		}

		private double CalculateCost(Candidate first,
		                             Candidate second,
		                             gqJh nodes,
		                             LqyC graph,
		                             PenaltySettings parameters,
		                             double boundsSize)
		{
			Lqf3 combination = new Lqf3();
			combination.Add(first);
			combination.Add(second);
			return CalculateCost(combination, nodes, graph, parameters, boundsSize);
		}

		/// <summary>
		/// Cost adds up three parts. First, a shortness penalty for each candidate shorter than
		/// c(): if c() were 10, a length of 6 adds 5 + 10 − 6 = 9. Second, IntersectionCount times
		/// the smaller of the two crossing penalties. Third, for each node, the smallest bjNm value
		/// between its box and any candidate line; the sum of these is divided by boundsSize and
		/// multiplied by the edge length penalty.
		/// </summary>
		private double CalculateCost(IList<object> combination,
		                             gqJh nodes,
		                             LqyC graph,
		                             PenaltySettings parameters,
		                             double boundsSize)
		{
			double cost = 0.0;
			double distanceSum = 0.0;
			Lqf3 lines = new Lqf3();
			// Math.Min means that if one crossing penalty is zero, this term is zero, even when
			// SelectBackboneSegments took the crossing branch because the other penalty was
			// positive.
			double crossingFactor = Math.Min(parameters.GetEdgeCrossingPenalty(), parameters.GetNodeCrossingPenalty());
			IIterator iterator = mqf8.c<object>(combination);
			while (iterator.HasNext()) {
				Candidate candidate = (Candidate)iterator.Next();

				double length = candidate.Segment.GetLength();
				if (length < c()) {
					cost += 5.0 + c() - length;
				}
				cost += candidate.IntersectionCount * crossingFactor;
				lines.Add(candidate.sjev());
			}
			nodes.nj5c();
			while (nodes.vj5N()) {
				vAxE nodeBox = graph.QjaU(nodes.qjnJ);
				double minDistance = double.MaxValue;
				IIterator lineIterator = lines.ri();
				while (lineIterator.HasNext()) {
					vAxE line = (vAxE)lineIterator.Next();
					minDistance = Math.Min(minDistance, nodeBox.bjNm(line));
				}
				distanceSum += minDistance;
				nodes.fj57();
			}

			cost += distanceSum / boundsSize * parameters.GetEdgeLengthPenalty();
			return cost;
		}

		/// <summary>
		/// The overall longest segment is always tracked as a fallback. Segments become graph nodes
		/// only when more than one segment is wanted and their length is at least c(). The fallback
		/// is returned alone when segmentCount is 1, when fAm4() holds, or when no edges are
		/// created.
		/// </summary>
		public virtual IList<object> SelectLongestSegments(IList<object>[] segmentGroups)
		{
			int segmentCount = b();
			zaldaNia.Algorithms.Graph graph = new zaldaNia.Algorithms.Graph();
			NqCc segmentMap = graph.IjbT();
			double maximumLength = -1.0;
			AA4F longestSegment = null;
			qqOh entries = new qqOh();
			for (int i = 0; i < segmentGroups.Length; ++i) {
				IIterator itr = mqf8.c<object>(segmentGroups[i]);
				while (itr.HasNext()) {
					AA4F segment = (AA4F)itr.Next();
					double length = segment.bjxM();
					if (length > maximumLength) {
						maximumLength = length;
						longestSegment = segment;
					}
					if (segmentCount > 1 && length >= c()) {
						rAp6 node = graph.tjbA();
						segmentMap.Set(node, segment);
						entries.Add(new SegmentEntry(segment, node));
					}
				}
			}

			qqOh result = new qqOh();
			if (graph.fAm4() || segmentCount == 1) {
				result.Add(longestSegment);
				graph.Djb6(segmentMap);
				return result;
			}

			XqXT weights = graph.Cjb0();
			// SegmentConnector only links pairs whose IsVertical values differ. Each edge's weight
			// is the sum of both segment lengths.
			lAu0.MAu6(entries, new SegmentConnector(graph, weights));
			if (graph.vAmy() == 0) {
				result.Add(longestSegment);
				graph.Djb6(segmentMap);
				graph.Fjbv(weights);
				return result;
			}

			// Every node starts a path: its segment, then the neighbour on its heaviest edge, then
			// (if more than two segments are wanted) the neighbour on the next-heaviest edge. The
			// path with the largest total length is kept, and ties keep the earlier path.
			double max = 0.0;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				AA4F segment = (AA4F)segmentMap.Get(node);
				qqOh path = new qqOh();
				path.Add(segment);
				double length = segment.bjxM();
				zaldaNia.Algorithms.Edge firstEdge = FindHeaviestEdge(node, null, weights);
				if (firstEdge != null) {
					rAp6 firstNeighbor = firstEdge.jAye(node);
					AA4F firstSegment = (AA4F)segmentMap.Get(firstNeighbor);
					length += firstSegment.bjxM();
					path.Add(firstSegment);
					if (segmentCount > 2) {
						zaldaNia.Algorithms.Edge secondEdge = FindHeaviestEdge(node, firstEdge, weights);
						if (secondEdge != null) {
							rAp6 secondNeighbor = secondEdge.jAye(node);
							AA4F secondSegment = (AA4F)segmentMap.Get(secondNeighbor);
							length += secondSegment.bjxM();
							path.Add(secondSegment);
						}
					}
				}
				if (length > max) {
					result.Clear();
					result.sqOo(path);
					max = length;
				}
				nodes.fj57();
			}
			graph.Djb6(segmentMap);
			graph.Fjbv(weights);
			return result;
		}

		/// <summary>
		/// Starting max at -1.0 lets an edge of weight 0 still be chosen. Ties keep the first edge
		/// found. Null means the node has no edge other than excluded.
		/// </summary>
		private static zaldaNia.Algorithms.Edge FindHeaviestEdge(rAp6 node, zaldaNia.Algorithms.Edge excluded, IDataProvider weights)
		{
			zaldaNia.Algorithms.Edge heaviest = null;
			double max = -1.0;
			fqJR edges = node.QApv();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge != excluded) {
					double weight = weights.GetDouble(edge);
					if (weight > max) {
						heaviest = edge;
						max = weight;
					}
				}
				edges.fj57();
			}
			return heaviest;
		}

		private class IntersectionCounter : lAu0.wAuB
		{
			public virtual void Ej2q(object first, object second)
			{
				Candidate firstCandidate = (Candidate)first;
				Candidate secondCandidate = (Candidate)second;
				if (!(firstCandidate.HasSegment() && secondCandidate.HasSegment())) {
					firstCandidate.IntersectionCount++;
					secondCandidate.IntersectionCount++;
				}
			}
		}

		private class CandidateConnector : lAu0.wAuB
		{
			private readonly zaldaNia.Algorithms.Graph graph;

			internal CandidateConnector(zaldaNia.Algorithms.Graph graph)
			{
				this.graph = graph;
			}

			public virtual void Ej2q(object first, object second)
			{
				Candidate firstCandidate = (Candidate)first;
				Candidate secondCandidate = (Candidate)second;
				if (firstCandidate.Node.MApN(secondCandidate.Node) == null) {
					graph.fjbV(firstCandidate.Node, secondCandidate.Node);
				}
			}
		}

		/// <summary>
		/// There are two kinds of candidate. One built from a BackboneSegment gets a new AA4F
		/// between the segment's endpoints. One that wraps an existing edge segment has a null
		/// Segment and is only used for crossing counts.
		/// </summary>
		private class Candidate : pAuO
		{
			internal readonly BackboneSegment Segment;
			internal readonly AA4F EdgeSegment;
			internal int IntersectionCount;
			internal rAp6 Node;

			internal Candidate(BackboneSegment segment)
			{
				Segment = segment;
				PA5Z line = segment.GetSegment();
				EdgeSegment = new AA4F(line.a(), line.d());
			}

			internal Candidate(AA4F edgeSegment)
			{
				EdgeSegment = edgeSegment;
				Segment = null;
			}

			internal virtual bool HasSegment()
			{
				return Segment != null;
			}

			/// <summary>
			/// The line used in distance costing comes from EdgeSegment, so both kinds of candidate
			/// supply one.
			/// </summary>
			public virtual vAxE sjev()
			{
				return EdgeSegment.Oje4;
			}
		}

		private sealed class SegmentConnector : lAu0.wAuB
		{
			private readonly zaldaNia.Algorithms.Graph graph;
			private readonly XqXT weights;

			public SegmentConnector(zaldaNia.Algorithms.Graph graph, XqXT weights)
			{
				this.graph = graph;
				this.weights = weights;
			}

			public void Ej2q(object first, object second)
			{
				SegmentEntry firstEntry = (SegmentEntry)first;
				SegmentEntry secondEntry = (SegmentEntry)second;
				if (firstEntry.IsVertical() != secondEntry.IsVertical() &&
				    firstEntry.GetNode().MApN(secondEntry.GetNode()) == null) {
					zaldaNia.Algorithms.Edge edge = graph.fjbV(firstEntry.GetNode(), secondEntry.GetNode());
					weights.SetDouble(edge, firstEntry.GetLength() + secondEntry.GetLength());
				}
			}
		}

		private class SegmentEntry : pAuO
		{
			private readonly AA4F segment;
			private readonly double length;
			private readonly rAp6 node;

			internal SegmentEntry(AA4F segment, rAp6 node)
			{
				this.segment = segment;
				length = segment.bjxM();
				this.node = node;
			}

			internal virtual double GetLength()
			{
				return length;
			}

			internal virtual rAp6 GetNode()
			{
				return node;
			}

			internal virtual bool IsVertical()
			{
				return segment.njx9();
			}

			public virtual vAxE sjev()
			{
				return segment.Oje4;
			}
		}
	}

	internal class BackboneSegment
	{
		private readonly PA5Z segment;
		private readonly double length;
		private readonly DqDb bounds;
		private readonly bool horizontal;
		private readonly bool fixedSegment;
		private rAp6 node;

		internal BackboneSegment(PA5Z segment) :
			this(segment, false, null)
		{
		}

		/// <summary>
		/// The stored segment is normalized, but length and horizontal are computed from the
		/// segment as passed in. Default bounds are built from the normalized endpoints as b(),
		/// c(), e() − b() and f() − c().
		/// </summary>
		internal BackboneSegment(PA5Z segment,
		                         bool isFixed,
		                         DqDb bounds)
		{
			this.segment = Normalize(segment);
			length = segment.a().XhpR(segment.d());
			DqDb box =
				bounds ?? new DqDb(this.segment.b(),
				                   this.segment.c(),
				                   this.segment.e() -
				                   this.segment.b(),
				                   this.segment.f() -
				                   this.segment.c());
			this.bounds = box;
			fixedSegment = isFixed;
			horizontal =
				segment.c() ==
				segment.f();
		}

		internal virtual bool IsHorizontal()
		{
			return horizontal;
		}

		internal virtual PA5Z GetSegment()
		{
			return segment;
		}

		internal virtual DqDb GetBounds()
		{
			return bounds;
		}

		internal virtual double GetLength()
		{
			return length;
		}

		/// <summary>
		/// A horizontal segment reports c(); any other segment reports b().
		/// </summary>
		internal virtual double GetCoordinate()
		{
			return !horizontal
				       ? segment.b()
				       : segment.c();
		}

		internal virtual bool IsFixed()
		{
			return fixedSegment;
		}

		/// <summary>
		/// The node is created only on the first call; later calls keep the existing node. A side
		/// shorter than 4 is padded to 4 and stays centred. For a vertical segment at x = 10, width
		/// 0 gives an offset of 2, so x becomes 8 and width becomes 4.
		/// </summary>
		internal virtual void CreateNode(LqyC graph)
		{
			if (node == null) {
				double minimumSize = 4.0;
				double width = Math.Abs(segment.e() - segment.b());
				double height = Math.Abs(segment.f() - segment.c());
				double x =
					Math.Min(segment.b(),
					         segment.e());
				double y =
					Math.Min(segment.c(),
					         segment.f());
				if (width < minimumSize) {
					double offset =
						(minimumSize - width)/2.0;
					width = minimumSize;
					x -= offset;
				}
				if (height < minimumSize) {
					double offset =
						(minimumSize - height)/2.0;
					height = minimumSize;
					y -= offset;
				}
				node =
					graph.tjbA();

				graph.Mjem(node,
				           width,
				           height);
				graph.Hje1(node,
				           x,
				           y);
			}
		}

		/// <summary>
		/// Returns the node that represents this segment, if it has been created.
		/// </summary>
		internal virtual rAp6 GetNode()
		{
			return node;
		}

		/// <summary>
		/// Returns the given segment directed towards increasing x, or towards increasing y if both ends
		/// share the same x.
		/// </summary>
		internal static PA5Z Normalize(PA5Z segment)
		{
			if (segment.b() < segment.e())
			{
				return segment;
			}
			else if (segment.b() > segment.e())
			{
				return new PA5Z(segment.d(), segment.a());
			}
			else if (segment.c() <= segment.f())
			{
				return segment;
			}
			else
			{
				return new PA5Z(segment.d(), segment.a());
			}
		}
	}
}
