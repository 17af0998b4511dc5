/*
 * Turns the edges between two group layers into range links and collapses runs of them into direct
 * links between group ranges. Apply stores the layer-pair graph and both layers in fields before
 * LinkAll runs, because the other methods read them. For each edge list of the graph, CreateLinks
 * builds a queue of RangeLink objects. Reduce then cycles through that queue, letting TryMerge
 * replace a matching run of links and record a GroupRange link in one of the layers.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout.Hierarchic.MinCross;

namespace zaldaNia.Layout.Utilities.Combinatorics
{
	internal class EdgeGroupLinker : IGroupLinker
	{
		private LayerPairGraph graph;
		private GroupLayer firstLayer;
		private GroupLayer secondLayer;

		public EdgeGroupLinker()
		{
		}

		public virtual void Apply(LayerPairGraph graph, GroupLayer firstLayer, GroupLayer secondLayer)
		{
			this.graph = graph;
			this.firstLayer = firstLayer;
			this.secondLayer = secondLayer;
			LinkAll();
		}

		public virtual void LinkAll()
		{
			EdgeListCursor edgeLists = graph.GetEdgeLists();
			while (edgeLists.IsValid())
			{
				Reduce(CreateLinks(edgeLists.GetEdgeList()));
				edgeLists.Next();
			}
		}

		/// <summary>
		/// Works the list as a rotating queue: a failed merge moves the head link to the tail, and
		/// the loop ends after count failures in a row, a full turn with no merge. A merge shortens
		/// the list by two and restarts the count. With 5 links and no match, the loop rotates 5
		/// times and stops.
		/// </summary>
		private void Reduce(YList links)
		{
			int count = links.Count;
			int unchanged = 0;
			while (unchanged < count)
			{
				if (!TryMerge(links))
				{
					links.Add(links.Pop());
					unchanged++;
				}
				else
				{
					unchanged = 0;
					count = links.Count;
				}
			}
		}

		private YList CreateLinks(EdgeList edgeList)
		{
			YList links = new YList();
			EdgeCursor edges = edgeList.Edges();
			while (edges.IsValid())
			{
				Edge edge = edges.Edge;
				int edgeType = graph.GetEdgeType(edge);
				// Edges of type 2 yield no link. Types other than 1, 3 and 4 pass this test but
				// add nothing in the switch.
				if (edgeType != 2)
				{
					GroupLayer nodeLayer;
					GroupLayer edgeLayer;
					Direction direction = graph.GetDirection(edge);
					// For Down or Right, the source node's group is looked up in the second layer
					// and the edge group in the first. Every other direction swaps the two layers.
					if (ReferenceEquals(direction, Direction.Down) || ReferenceEquals(direction, Direction.Right))
					{
						nodeLayer = secondLayer;
						edgeLayer = firstLayer;
					}
					else
					{
						nodeLayer = firstLayer;
						edgeLayer = secondLayer;
					}

					CGroup edgeGroup = edgeLayer.GetEdgeGroup(edge);
					Node source = edge.Source;
					GroupRange edgeRange = new GroupRange(edgeGroup);
					GroupRange nodeRange = new GroupRange(nodeLayer.GetNodeGroup(source));
					switch (edgeType)
					{
						case 1:
							links.Add(new RangeLink(nodeRange, edgeRange, 0, direction, 2));
							break;
						case 3:
							links.Add(new RangeLink(nodeRange, edgeRange, 1, direction, 2));
							break;
						// Type 4 adds two kind-1 links: one from the edge range back to the node
						// range with the opposite direction, then one forward.
						case 4:
							links.Add(new RangeLink(edgeRange, nodeRange, 1, direction.Opposite(), 2));
							links.Add(new RangeLink(nodeRange, edgeRange, 1, direction, 2));
							break;
					}
				}
				edges.Next();
			}
			return links;
		}

		public virtual bool TryMerge(YList links)
		{
			if (links.Count < 4)
			{
				return false;
			}

			ListCell firstCell = links.HeadCell;
			RangeLink first = (RangeLink)firstCell.Info;
			ListCell secondCell = firstCell.Succ();
			RangeLink second = (RangeLink)secondCell.Info;
			ListCell thirdCell = secondCell.Succ();
			RangeLink third = (RangeLink)thirdCell.Info;
			RangeLink fourth = (RangeLink)thirdCell.Succ().Info;
			// Matching looks only at the head: the second and third links must be kind 0 and the
			// fourth kind 1, while the first may be of any kind.
			if (fourth.GetKind() != 1 || third.GetKind() != 0 || second.GetKind() != 0)
			{
				return false;
			}

			links.RemoveFirst();
			links.RemoveFirst();
			links.RemoveFirst();
			links.RemoveFirst();
			// The four head links become two at the tail: a new kind-0 link from the fourth's
			// source to the second's target, then the first link unchanged.
			links.Add(new RangeLink(fourth.GetSource(), second.GetTarget(), 0, second.GetDirection(), 2));
			links.Add(first);

			GroupRange source = fourth.GetSource();
			GroupRange target = first.GetTarget();
			// The fourth link's direction picks the layer and the argument order. A direction
			// matching none of the four still counts as a merge but links nothing.
			if (fourth.GetDirection().SameAs(Direction.Up))
			{
				GroupRange.Link(firstLayer, source, target, 1);
			}
			else if (fourth.GetDirection().SameAs(Direction.Left))
			{
				GroupRange.Link(firstLayer, target, source, 1);
			}
			else if (fourth.GetDirection().SameAs(Direction.Right))
			{
				GroupRange.Link(secondLayer, target, source, 1);
			}
			else if (fourth.GetDirection().SameAs(Direction.Down))
			{
				GroupRange.Link(secondLayer, source, target, 1);
			}
			return true;
		}
	}
}
