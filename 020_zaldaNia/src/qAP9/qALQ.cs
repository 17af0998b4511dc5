/*
 * Places the labels of routed edges as blocks along their routes, then makes room for those blocks
 * in the routing. b walks every edge for which routingData.fjbI holds and uses GroupLabels to
 * split its labels into a source, middle and target set. ComputeSegments turns each route part's
 * path into RouteSegment runs, and b builds one LabelGroup per non-empty set at a point on those
 * runs. It then adds obstacle nodes for bends, other labels, node insets and group borders, lets
 * GroupLabeler move one node per group, and finally moves each group to its node's position,
 * reserves a cell around it and splits the route part there. a only passes every label of routed
 * edges to A_1.QjMX and then calls A_1.tjMo.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Holds only static members; the private constructor prevents instances.
	/// </summary>
	internal class qALQ
	{
		private qALQ()
		{
		}

		/// <summary>
		/// Runs in three phases that share graph, routingData and labelGroups. First it builds
		/// label groups per routed edge. Then it creates obstacle and group nodes in graph and runs
		/// GroupLabeler over them. Last, it moves each group to its labeled position and cuts its
		/// route part at the reserved cell. A_1.djM5 is called before any label is touched.
		/// </summary>
		internal static void b(QlNU A_0, NAB6 A_1)
		{
			LqyC graph = A_0.XjKM;
			bALm configuration = A_0.AjcI;
			vlMK pathSearch = configuration.ljcT();
			Plic partition = configuration.ijcp;
			El27 partitionHelper = (El27)partition.Ujc9();
			eAsJ routingData = A_0.Hjkq();
			// Labels come from the DlAc.flAd provider as YlAN arrays; an edge with a null or empty
			// array gets no group.
			IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
			qqOh labelGroups = new qqOh();
			DlNB pathRequest = new DlNB(pathSearch, pathSearch.llMf);
			A_1.djM5(graph);
			for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				// Only edges for which routingData.fjbI holds are labeled here; the same test
				// later decides whether an edge contributes bend obstacles or label obstacles.
				if (!routingData.fjbI(edge))
				{
					continue;
				}

				YlAN[] labels = (YlAN[])labelProvider.Get(edge);
				if (labels == null || labels.Length == 0)
				{
					continue;
				}

				// pathRequest is reused for every edge and part: it is rebound to this edge here,
				// and to each part below before a search.
				pathRequest.OYhm(edge);
				aACe route = routingData.a(edge, partition);
				int partCount = route.b().Count;
				System.Collections.Generic.IList<object>[] partSegments = new System.Collections.Generic.IList<object>[partCount];
				double[] partLengths = new double[partCount];
				// reversed swaps which label set counts as near the source, mirrors the
				// LabelComparer ranks and flips side classification in CreateLabelGroup.
				bool reversed = routingData.e(edge);
				double totalLength = 0;
				int segmentCount = 0;
				hqSe lastDirection = null;
				for (int index = 0; index < partCount; index++)
				{
					iACM part = (iACM)route.b()[index];
					zaldaNia.Layout.Router.Polyline.Path path;
					// A part without a stored path gets one from pathSearch. lastDirection carries
					// the HqSk of the previous part's last cell direction into that search, so
					// parts must be handled in order.
					if (part.wjkh() == null)
					{
						pathRequest.gYhU(part);
						path = pathSearch.uYlt().a(pathRequest, lastDirection);
					}
					else
					{
						path = part.wjkh();
					}

					lastDirection = path.nYlK(path.bjxM() - 1).VYAw().HqSk;
					System.Collections.Generic.IList<object> segments = ComputeSegments(path);
					partSegments[index] = segments;
					// Every part after the first counts one segment fewer. Example: parts with 3
					// and 2 segments give segmentCount 3 + 1 = 4, which GroupLabels uses in its
					// too-short test.
					if (index != 0)
					{
						segmentCount += segments.Count - 1;
					}
					else
					{
						segmentCount += segments.Count;
					}

					double partLength = 0;
					for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
					{
						partLength += ((RouteSegment)segments[segmentIndex]).Length;
					}
					partLengths[index] = partLength;
					totalLength += partLength;
				}

				// labelSets always has three entries: index 0 near the route start, 1 for the
				// middle, 2 near the end. A set is skipped when mqf8.b reports true for it.
				System.Collections.Generic.IList<object>[] labelSets = GroupLabels(labels, totalLength, segmentCount, reversed);
				for (int setIndex = 0; setIndex < labelSets.Length; setIndex++)
				{
					if (mqf8.b<object>(labelSets[setIndex]))
					{
						continue;
					}

					RouteSegment segment;
					int partIndex;
					double offset;
					double factor;
					// Source set: anchored from offset 0 on the first segment of the part chosen
					// by FindSourcePartIndex; factor 0.5 pushes the anchor forward by half the
					// group's length plus 0.5.
					if (setIndex == 0)
					{
						partIndex = FindSourcePartIndex(route, labelSets[setIndex]);
						segment = (RouteSegment)partSegments[partIndex][0];
						offset = 0;
						factor = 0.5;
					}
					else if (setIndex == 2)
					{
						partIndex = FindTargetPartIndex(route, labelSets[setIndex]);
						segment = (RouteSegment)partSegments[partIndex][partSegments[partIndex].Count - 1];
						offset = segment.Length;
						factor = -0.5;
					}
					else
					{
						double remaining = totalLength / 2;
						partIndex = 0;
						while (partIndex < partCount)
						{
							double partLength = partLengths[partIndex];
							if (partLength >= remaining)
							{
								break;
							}
							remaining -= partLength;
							partIndex++;
						}

						System.Collections.Generic.IList<object> segments = partSegments[partIndex];
						segment = (RouteSegment)segments[partSegments[partIndex].Count - 1];
						for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
						{
							RouteSegment candidate = (RouteSegment)segments[segmentIndex];
							if (candidate.length >= remaining)
							{
								segment = candidate;
								break;
							}
							remaining -= candidate.length;
						}

						offset = remaining;
						factor = 0;
					}

					iACM groupPart = (iACM)route.b()[partIndex];
					// CreateLabelGroup already moves the labels to the snapped or plain location;
					// Part, Route and Bounds are set afterwards because CreateLabelGroup is not
					// given them.
					LabelGroup group = CreateLabelGroup(graph, labelSets[setIndex], segment, A_1, offset, factor, configuration.mjkI, reversed);
					group.Part = groupPart;
					group.Route = route;
					// Bounds is what GroupLabeler.cjc6 returns for this group's node.
					group.Bounds = ComputeBounds(groupPart, partSegments[partIndex], new vAxE(group.Location, group.Size));
					labelGroups.Add(group);
				}
			}

			// Second phase: obstacleNodes collects new graph nodes, sized and placed as boxes for
			// bends, labels of other edges, node insets, node labels and group borders; all of
			// them are later passed to graph.ejbq.
			chOO obstacleHelper = new chOO(graph);
			Cqsf obstacleNodes = new Cqsf();
			rAp6[] nodes = graph.DAmL();
			// visitedEdges keeps an edge that touches two group nodes from adding its layout
			// obstacles twice; Add returns false for an edge already seen.
			oqwb visitedEdges = new oqwb();
			for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (routingData.fjbI(edge))
				{
					obstacleHelper.xjbP(edge);
					System.Collections.Generic.IList<object> points = routingData.b(edge).Ej75;
					if (points != null && !mqf8.b<object>(points))
					{
						IIterator pointCursor = mqf8.c<object>(points);
						while (pointCursor.HasNext())
						{
							fhpl point = (fhpl)pointCursor.Next();
							// Each bend point becomes a 1 by 1 box centered on it; for example,
							// point (10, 20) gives a box at (9.5, 19.5).
							obstacleNodes.Add(CreateObstacle(graph, routingData, point.X - 0.5, point.Y - 0.5, 1, 1));
						}
					}
				}
				else if (configuration.njM3() || configuration.Ejkv())
				{
					PAYe[] edgeLabels = graph.tj2G(edge);
					if (edgeLabels != null)
					{
						RAY7 edgeLayout = graph.Pj2h(edge);
						eAYX sourceLayout = graph.yj2l(edge.Source);
						eAYX targetLayout = graph.yj2l(edge.Target);
						for (int labelIndex = 0; labelIndex < edgeLabels.Length; labelIndex++)
						{
							vAxE labelBox = VAKp.a(edgeLabels[labelIndex], edgeLayout, sourceLayout, targetLayout, 0);
							rAp6 obstacle = routingData.a(fhpl.qhp1);
							obstacleNodes.Add(obstacle);
							graph.Mjem(obstacle, (Bhm5)labelBox);
							graph.Hje1(obstacle, labelBox.Location);
						}
					}
				}
			}

			IDataProvider groupProvider = graph.ijb7(LlQv.KlQe);
			IDataProvider ignoredLabelProvider = graph.ijb7(DlAc.DlAg);
			IDataProvider insetsProvider = graph.ijb7(Wlql.LlqP);
			for (int nodeIndex = 0; nodeIndex < nodes.Length; nodeIndex++)
			{
				rAp6 node = nodes[nodeIndex];
				eAYX nodeLayout = graph.yj2l(node);
				// Inset boxes are built only for nodes not marked by groupProvider; group nodes
				// get border strips below instead. The box grows by plqu on the left, ilqY on top,
				// ilqO on the right and Mlq3 at the bottom, e.g. a 40 by 20 node at (0,0) with all
				// insets 5 gives (-5,-5), 50 by 30.
				if (insetsProvider != null && (groupProvider == null || !groupProvider.GetBool(node)))
				{
					Wlql insets = (Wlql)insetsProvider.Get(node);
					if (insets != null && !Wlql.Alqj.Equals(insets))
					{
						obstacleNodes.Add(CreateObstacle(graph, routingData, nodeLayout.X - insets.plqu, nodeLayout.Y - insets.ilqY, nodeLayout.Aj2A + insets.plqu + insets.ilqO, nodeLayout.Vj2V + insets.ilqY + insets.Mlq3));
					}
				}

				if (configuration.CjMj())
				{
					gAYd[] nodeLabels = graph.Ej2R(node);
					if (nodeLabels != null)
					{
						for (int labelIndex = 0; labelIndex < nodeLabels.Length; labelIndex++)
						{
							gAYd nodeLabel = nodeLabels[labelIndex];
							// Node labels marked by the DlAc.DlAg provider are left out.
							if (ignoredLabelProvider == null || !ignoredLabelProvider.GetBool(nodeLabel))
							{
								obstacleNodes.Add(CreateObstacle(graph, routingData, CA8V.a(nodeLabel, nodeLayout)));
							}
						}
					}
				}

				if (groupProvider != null && groupProvider.GetBool(node))
				{
					// A group node becomes four 2-wide strips that straddle its border lines, e.g.
					// the top strip spans Y-1 to Y+1. This leaves its interior uncovered.
					obstacleNodes.Add(CreateObstacle(graph, routingData, nodeLayout.X, nodeLayout.Y - 1, nodeLayout.Aj2A, 2));
					obstacleNodes.Add(CreateObstacle(graph, routingData, nodeLayout.X + nodeLayout.Aj2A - 1, nodeLayout.Y, 2, nodeLayout.Vj2V));
					obstacleNodes.Add(CreateObstacle(graph, routingData, nodeLayout.X, nodeLayout.Y + nodeLayout.Vj2V - 1, nodeLayout.Aj2A, 2));
					obstacleNodes.Add(CreateObstacle(graph, routingData, nodeLayout.X - 1, nodeLayout.Y, 2, nodeLayout.Vj2V));
					for (fqJR groupEdgeCursor = node.QApv(); groupEdgeCursor.vj5N(); groupEdgeCursor.fj57())
					{
						zaldaNia.Algorithms.Edge groupEdge = groupEdgeCursor.SjnK;
						if (visitedEdges.Add(groupEdge))
						{
							// Every layout element (Oje4 from the hja6 cursor) of the group node's
							// adjacent edges also becomes an obstacle.
							for (ohmq layoutCursor = graph.hja6(groupEdge).ShpT(); layoutCursor.vj5N(); layoutCursor.fj57())
							{
								obstacleNodes.Add(CreateObstacle(graph, routingData, layoutCursor.xYv3.Oje4));
							}
						}
					}
				}
			}

			// Third phase: each group gets a new node sized and placed like the group. nodeToGroup
			// and groupToNode map between them, and nodeToAreas keeps the source and target boxes
			// of the group's route.
			NqCc nodeToGroup = uhOT.chOk();
			NqCc nodeToAreas = uhOT.chOk();
			Bqwq groupToNode = new Bqwq();
			for (WVYw groupCursor = labelGroups.Cursor(); groupCursor.vj5N(); groupCursor.fj57())
			{
				LabelGroup group = (LabelGroup)groupCursor.sj55;
				rAp6 groupNode = routingData.a(fhpl.qhp1);
				graph.Mjem(groupNode, group.Size);
				graph.Hje1(groupNode, group.Location);
				groupToNode[group] = groupNode;
				nodeToGroup.Set(groupNode, group);
				qqOh areas = new qqOh();
				vAxE sourceBox = group.Route.c().Xj78.hj80();
				vAxE targetBox = group.Route.d().Target.hj80();
				// A box is left out of the areas when SjbO holds for it against the other box.
				if (!sourceBox.SjbO(targetBox))
				{
					areas.Add(sourceBox);
				}
				if (!targetBox.SjbO(sourceBox))
				{
					areas.Add(targetBox);
				}
				nodeToAreas.Set(groupNode, areas);
			}

			zaldaNia.Layout.Router.Polyline.Grid grid = configuration.mjkI;
			GroupLabeler labeler = new GroupLabeler(nodeToAreas, grid, nodeToGroup);
			IDataProvider previousFilter = graph.ijb7(wAnP.xAnp);
			// GroupNodeFilter answers true only for group nodes; it is registered under wAnP.xAnp
			// only for the labeler run.
			graph.ujeh(wAnP.xAnp, new GroupNodeFilter(nodeToGroup));
			// Labeler settings: Balanced, Thorough, the time limit from configuration.Sjcu, and 3
			// passed to bjcK.
			labeler.bjcs(klcH.Balanced);
			labeler.RjcW(wlc1.Thorough);
			long maximumDuration = configuration.Sjcu();
			labeler.wjkF(maximumDuration);
			labeler.bjcK(3);
			labeler.ApplyLayout(graph);
			// Puts back the provider that was registered under wAnP.xAnp before; when there was
			// none, graph.Ijbk is called for that key instead.
			if (previousFilter == null)
			{
				graph.Ijbk(wAnP.xAnp);
			}
			else
			{
				graph.ujeh(wAnP.xAnp, previousFilter);
			}

			// obstacleHelper.xY6i is called once here, after xjbP ran for every routed edge and
			// after labeling; then every obstacle node goes to graph.ejbq.
			obstacleHelper.xY6i();
			for (gqJh obstacleCursor = obstacleNodes.iqsw(); obstacleCursor.vj5N(); obstacleCursor.fj57())
			{
				graph.ejbq(obstacleCursor.qjnJ);
			}

			IDataProvider edgeLayoutProvider = graph.ijb7(bALm.WALT);
			// The cost from partition.eYlR is applied to every reserved cell through
			// partitionHelper.MYq1.
			double cost = partition.eYlR();
			WVYw placementCursor = labelGroups.Cursor();
			for (placementCursor.wj5d(); placementCursor.vj5N(); placementCursor.pj5k())
			{
				LabelGroup group = (LabelGroup)placementCursor.sj55;
				rAp6 groupNode = (rAp6)groupToNode[group];
				// The group takes the position graph.Oja1 reports for its node after labeling;
				// MoveTo shifts its labels by the same delta before the node goes to graph.ejbq.
				group.MoveTo(graph.Oja1(groupNode));
				graph.ejbq(groupNode);
				VAKp.gAKv constraints = VAKp.a(group, edgeLayoutProvider);
				vAxE groupBox = new vAxE(group.Location, group.Size);
				// The cell is requested for the group box grown by 1 on each side, e.g. 40 by 12
				// at (10,5) becomes 42 by 14 at (9,4).
				vAxE enlargedBox = new vAxE(groupBox.X - 1, groupBox.Y - 1, groupBox.Width + 2, groupBox.Height + 2);
				YlMA cell = partition.uYlP(enlargedBox, constraints);
				partitionHelper.MYq1(cell, cost);
				iACM firstPart = group.Part;
				// Route.a yields the second part for the cell. firstPart then receives the
				// candidate built from SourcePort through Nj7L and secondPart the one built from
				// TargetPort through Jj7t; finally OjNS(0) and IjNQ(0) are applied to their lj74
				// objects.
				iACM secondPart = group.Route.a(firstPart, cell);
				firstPart.Nj7L(CreatePortCandidates(group, true));
				secondPart.Jj7t(CreatePortCandidates(group, false));
				secondPart.lj74().OjNS(0);
				firstPart.lj74().IjNQ(0);
			}
		}

		/// <summary>
		/// Counts the points from A_0.e whose GjNp value against the source box, measured with a 1
		/// by 1 box at the point, is below GetLabelsSize + 10. That count is used directly as the
		/// index of the part that holds the source set; for example, two such points give part 2.
		/// </summary>
		private static int FindSourcePartIndex(aACe A_0, System.Collections.Generic.IList<object> A_1)
		{
			int count = 0;
			System.Collections.Generic.IList<object> points = A_0.e();
			if (points != null && !mqf8.b<object>(points))
			{
				vAxE sourceBox = A_0.c().Xj78.hj80();
				IIterator pointCursor = mqf8.c<object>(points);
				while (pointCursor.HasNext())
				{
					fhpl point = (fhpl)pointCursor.Next();
					if (sourceBox.GjNp(new vAxE(point.X, point.Y, 1, 1)) < GetLabelsSize(A_1) + 10.0)
					{
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Mirror of FindSourcePartIndex: starts at the last part index and steps back once for
		/// each point near the target box, scanning points from last to first.
		/// </summary>
		private static int FindTargetPartIndex(aACe A_0, System.Collections.Generic.IList<object> A_1)
		{
			int index = A_0.b().Count - 1;
			System.Collections.Generic.IList<object> points = A_0.e();
			if (points != null && !mqf8.b<object>(points))
			{
				vAxE targetBox = A_0.d().Target.hj80();
				for (int pointIndex = points.Count - 1; pointIndex >= 0; pointIndex--)
				{
					fhpl point = (fhpl)points[pointIndex];
					if (targetBox.GjNp(new vAxE(point.X, point.Y, 1, 1)) < GetLabelsSize(A_1) + 10.0)
					{
						index--;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Builds one port candidate at the group's SourcePort (A_1 true) or TargetPort. Its side
		/// follows the direction: cqSx North, Right East, nqSg South, any other West. For the
		/// source side the direction is first replaced by its HqSk.
		/// </summary>
		private static System.Collections.Generic.IList<object> CreatePortCandidates(LabelGroup A_0, bool A_1)
		{
			hqSe direction = A_0.Direction;
			if (A_1)
			{
				direction = direction.HqSk;
			}
			lqzF side;
			if (direction == hqSe.cqSx)
			{
				side = lqzF.North;
			}
			else if (direction == hqSe.Right)
			{
				side = lqzF.East;
			}
			else if (direction == hqSe.nqSg)
			{
				side = lqzF.South;
			}
			else
			{
				side = lqzF.West;
			}
			Lqf3 candidates = new Lqf3(1);
			fhpl location = (A_1 ? A_0.SourcePort : A_0.TargetPort);
			candidates.Add(LllN.nllc(location.X, location.Y, side, 0));
			return candidates;
		}

		/// <summary>
		/// Visits the same routed edges as b and hands each of their labels to A_1.QjMX, then calls
		/// A_1.tjMo once; edges without a label array are skipped.
		/// </summary>
		internal static void a(QlNU A_0, NAB6 A_1)
		{
			LqyC graph = A_0.XjKM;
			IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
			eAsJ routingData = A_0.Hjkq();
			for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (routingData.fjbI(edge))
				{
					YlAN[] labels = (YlAN[])labelProvider.Get(edge);
					if (labels != null)
					{
						for (int index = 0; index < labels.Length; index++)
						{
							A_1.QjMX(graph, labels[index]);
						}
					}
				}
			}
			A_1.tjMo(graph);
		}

		/// <summary>
		/// Lays out the labels of one set as a block along segment A_2 and returns it as a
		/// LabelGroup. Labels are first positioned around a local origin on the route line, where
		/// relativeLocation is the block's corner. MoveTo then shifts them by the difference to the
		/// final location.
		/// </summary>
		private static LabelGroup CreateLabelGroup(LqyC A_0, System.Collections.Generic.IList<object> A_1, RouteSegment A_2, NAB6 A_3, double A_4, double A_5, zaldaNia.Layout.Router.Polyline.Grid A_6, bool A_7)
		{
			hqSe direction = A_2.Direction;
			System.Collections.Generic.IList<object> leftLabels = new Lqf3(10);
			System.Collections.Generic.IList<object> rightLabels = new Lqf3(10);
			System.Collections.Generic.IList<object> centerLabels = new Lqf3(10);
			double leftWidth = 0;
			double rightWidth = 0;
			double centerWidth = 0;
			IIterator labelCursor = mqf8.c<object>(A_1);
			while (labelCursor.HasNext())
			{
				YlAN label = (YlAN)labelCursor.Next();
				// Each label is first prepared by A_3.cjMW with the segment direction, or with its
				// HqSk when reversed, before its sizes are read.
				A_3.cjMW(A_0, label, A_7 ? direction.HqSk : direction);
				YlRY model = label.mj2H;
				// extent is the label's size across the route plus its distance from it; each side
				// width keeps the largest extent found on that side.
				double extent = GetThickness(label, direction) + GetDistance(label);
				if (model.Ljfx())
				{
					centerWidth = System.Math.Max(centerWidth, extent);
				}
				else if (model.Ujfc() ^ A_7)
				{
					leftWidth = System.Math.Max(leftWidth, extent);
				}
				else
				{
					rightWidth = System.Math.Max(rightWidth, extent);
				}
			}
			// A center label straddles the route, so each side must be at least half its extent.
			// Example: center 30, left 10 and right 20 give left 15 and right 20.
			if (centerWidth > leftWidth * 2)
			{
				leftWidth = centerWidth / 2;
			}
			if (centerWidth > rightWidth * 2)
			{
				rightWidth = centerWidth / 2;
			}
			// Labels are stacked in passes by their GetPlacementOrder value in this sequence,
			// mirrored when reversed. A label whose value is not 0, 1, 2 or 4 is not positioned in
			// any pass.
			sbyte[] order = A_7 ? (new sbyte[]
			{
				2,
				0,
				4,
				1
			}) : (new sbyte[]
			{
				1,
				4,
				0,
				2
			});
			// Each offset runs along the route from the origin, and gap 5 separates labels. For
			// nqSg and Right the label is placed at the offset and the offset then grows. For cqSx
			// and Left the offset first shrinks by the label size, so labels stack toward negative
			// coordinates.
			double gap = 5;
			double leftOffset = 0;
			double rightOffset = 0;
			for (int orderIndex = 0; orderIndex < order.Length; orderIndex++)
			{
				sbyte placement = order[orderIndex];
				leftLabels.Clear();
				rightLabels.Clear();
				centerLabels.Clear();
				IIterator placementCursor = mqf8.c<object>(A_1);
				while (placementCursor.HasNext())
				{
					YlAN label = (YlAN)placementCursor.Next();
					YlRY model = label.mj2H;
					if (GetPlacementOrder(model) == placement)
					{
						if (model.Ljfx())
						{
							centerLabels.Add(label);
						}
						else if (model.Ujfc() ^ A_7)
						{
							leftLabels.Add(label);
						}
						else
						{
							rightLabels.Add(label);
						}
					}
				}
				for (int index = 0; index < leftLabels.Count; index++)
				{
					YlAN label = (YlAN)leftLabels[index];
					if (hqSe.nqSg.Equals(direction))
					{
						label.Hje1(GetDistance(label), leftOffset);
						leftOffset += label.Vj2V + gap;
					}
					else if (hqSe.cqSx.Equals(direction))
					{
						leftOffset -= label.Vj2V;
						label.Hje1(-GetThickness(label, direction) - GetDistance(label), leftOffset);
						leftOffset -= gap;
					}
					else if (hqSe.Right.Equals(direction))
					{
						label.Hje1(leftOffset, -GetThickness(label, direction) - GetDistance(label));
						leftOffset += label.Aj2A + gap;
					}
					else if (hqSe.Left.Equals(direction))
					{
						leftOffset -= label.Aj2A;
						label.Hje1(leftOffset, GetDistance(label));
						leftOffset -= gap;
					}
				}
				for (int index = 0; index < rightLabels.Count; index++)
				{
					YlAN label = (YlAN)rightLabels[index];
					if (hqSe.nqSg.Equals(direction))
					{
						label.Hje1(-GetThickness(label, direction) - GetDistance(label), rightOffset);
						rightOffset += label.Vj2V + gap;
					}
					else if (hqSe.cqSx.Equals(direction))
					{
						rightOffset -= label.Vj2V;
						label.Hje1(GetDistance(label), rightOffset);
						rightOffset -= gap;
					}
					else if (hqSe.Right.Equals(direction))
					{
						label.Hje1(rightOffset, GetDistance(label));
						rightOffset += label.Aj2A + gap;
					}
					else if (hqSe.Left.Equals(direction))
					{
						rightOffset -= label.Aj2A;
						label.Hje1(rightOffset, -GetThickness(label, direction) - GetDistance(label));
						rightOffset -= gap;
					}
				}
				for (int index = 0; index < centerLabels.Count; index++)
				{
					YlAN label = (YlAN)centerLabels[index];
					if (hqSe.nqSg.Equals(direction))
					{
						// A center label starts past both side stacks (Max when offsets grow, Min
						// when they shrink) and then sets both offsets to the same value, so later
						// left and right labels begin after it.
						double start = System.Math.Max(leftOffset, rightOffset);
						label.Hje1(-GetThickness(label, direction) * 0.5, start);
						rightOffset = start + label.Vj2V + gap;
						leftOffset = rightOffset;
					}
					else if (hqSe.cqSx.Equals(direction))
					{
						double start = System.Math.Min(leftOffset, rightOffset);
						label.Hje1(-GetThickness(label, direction) * 0.5, start - label.Vj2V);
						rightOffset = start - label.Vj2V - gap;
						leftOffset = rightOffset;
					}
					else if (hqSe.Right.Equals(direction))
					{
						double start = System.Math.Max(leftOffset, rightOffset);
						label.Hje1(start, -GetThickness(label, direction) * 0.5);
						rightOffset = start + label.Aj2A + gap;
						leftOffset = rightOffset;
					}
					else if (hqSe.Left.Equals(direction))
					{
						double start = System.Math.Min(leftOffset, rightOffset);
						label.Hje1(start - label.Aj2A, -GetThickness(label, direction) * 0.5);
						rightOffset = start - label.Aj2A - gap;
						leftOffset = rightOffset;
					}
				}
			}
			// The block's length along the route is the furthest offset reached; across the route
			// the block measures leftWidth + rightWidth.
			double length = System.Math.Max(System.Math.Abs(leftOffset), System.Math.Abs(rightOffset));
			double width = (direction.Horizontal ? length : leftWidth + rightWidth);
			double height = (direction.Horizontal ? leftWidth + rightWidth : length);
			double halfWidth = width / 2;
			double halfHeight = height / 2;
			// Moves the anchor by factor × (1 + length along the route). Example: a source set in
			// a horizontal block of width 40 is anchored at 0 + 0.5 × 41 = 20.5 on the segment.
			A_4 += A_5 * (1 + (direction.Horizontal ? width : height));
			fhpl anchor = A_2.GetPoint(A_4);
			fhpl sourcePort;
			fhpl targetPort;
			fhpl relativeLocation;
			fhpl location;
			// Ports are given relative to the block's center, at the height where the route line
			// crosses its ends. Example: direction Right with leftWidth 10 and rightWidth 6 gives
			// height 16 and port Y 10 - 8 = 2.
			if (direction.Horizontal)
			{
				if (hqSe.Left.Equals(direction))
				{
					double portY = rightWidth - halfHeight;
					sourcePort = new fhpl(halfWidth, portY);
					targetPort = new fhpl(-halfWidth, portY);
					relativeLocation = new fhpl(-length, -rightWidth);
					location = anchor.ghpj(-halfWidth, -rightWidth);
				}
				else
				{
					double portY = leftWidth - halfHeight;
					sourcePort = new fhpl(-halfWidth, portY);
					targetPort = new fhpl(halfWidth, portY);
					relativeLocation = new fhpl(0, -leftWidth);
					location = anchor.ghpj(-halfWidth, -leftWidth);
				}
			}
			else if (hqSe.cqSx.Equals(direction))
			{
				double portX = leftWidth - halfWidth;
				sourcePort = new fhpl(portX, halfHeight);
				targetPort = new fhpl(portX, -halfHeight);
				relativeLocation = new fhpl(-leftWidth, -length);
				location = anchor.ghpj(-leftWidth, -halfHeight);
			}
			else
			{
				double portX = rightWidth - halfWidth;
				sourcePort = new fhpl(portX, -halfHeight);
				targetPort = new fhpl(portX, halfHeight);
				relativeLocation = new fhpl(-rightWidth, 0);
				location = anchor.ghpj(-rightWidth, -halfHeight);
			}
			Bhm5 size = new Bhm5(width, height);
			LabelGroup group = new LabelGroup(relativeLocation, size, A_1, A_2.Direction, sourcePort, targetPort);
			// With a grid, the route line through the block (location plus half size plus the port
			// offset across the route) moves to the nearer of MAXY.a and MAXY.b; a tie takes
			// MAXY.b.
			if (A_6 != null)
			{
				double x = location.X;
				double y = location.Y;
				if (direction.Horizontal)
				{
					double center = location.Y + height * 0.5 + sourcePort.Y;
					double lower = MAXY.b(center, false, A_6);
					double upper = MAXY.a(center, false, A_6);
					if (System.Math.Abs(upper - center) < System.Math.Abs(lower - center))
					{
						y += upper - center;
					}
					else
					{
						y += lower - center;
					}
				}
				else
				{
					double center = location.X + width * 0.5 + sourcePort.X;
					double lower = MAXY.b(center, true, A_6);
					double upper = MAXY.a(center, true, A_6);
					if (System.Math.Abs(upper - center) < System.Math.Abs(lower - center))
					{
						x += upper - center;
					}
					else
					{
						x += lower - center;
					}
				}
				group.MoveTo(new fhpl(x, y));
			}
			else
			{
				group.MoveTo(location);
			}
			return group;
		}

		/// <summary>
		/// Maps 31 to 0, 8 to 1 and 16 to 2; any other value from gjfq passes through unchanged
		/// after the sbyte cast.
		/// </summary>
		private static sbyte GetPlacementOrder(YlRY A_0)
		{
			sbyte position = (sbyte)A_0.gjfq();
			if (position == 31)
			{
				return 0;
			}
			if (position == 8)
			{
				return 1;
			}
			if (position == 16)
			{
				return 2;
			}
			return position;
		}

		private static double GetThickness(YlAN A_0, hqSe A_1)
		{
			if (A_1.Horizontal)
			{
				return A_0.Vj2V;
			}
			return A_0.Aj2A;
		}

		/// <summary>
		/// Only models for which Ujfc or Gjf5 holds get a distance, and ejf0 is clamped at 0.
		/// </summary>
		private static double GetDistance(YlAN A_0)
		{
			YlRY model = A_0.mj2H;
			if (!model.Ujfc() && !model.Gjf5())
			{
				return 0;
			}
			return System.Math.Max(0, model.ejf0());
		}

		/// <summary>
		/// Adds up, per label, its larger side times √2. Example: a 10 by 20 label adds about
		/// 28.28.
		/// </summary>
		private static double GetLabelsSize(YlAN[] A_0)
		{
			double size = 0;
			for (int index = 0; index < A_0.Length; index++)
			{
				YlAN label = A_0[index];
				size += System.Math.Max(label.Aj2A, label.Vj2V) * qALQ.Sqrt2;
			}
			return size;
		}

		private static double GetLabelsSize(System.Collections.Generic.IList<object> A_0)
		{
			double size = 0;
			IIterator labelCursor = mqf8.c<object>(A_0);
			while (labelCursor.HasNext())
			{
				YlAN label = (YlAN)labelCursor.Next();
				size += System.Math.Max(label.Aj2A, label.Vj2V) * qALQ.Sqrt2;
			}
			return size;
		}

		/// <summary>
		/// When totalLength is below labels size × max(1.5, 4 - segmentCount), every label goes to
		/// the middle set. Example: two 10 by 20 labels (about 56.57) on one segment need 169.7, so
		/// a route 150 long keeps both in set 1. From 3 segments on the factor is 1.5.
		/// </summary>
		private static System.Collections.Generic.IList<object>[] GroupLabels(YlAN[] A_0, double A_1, int A_2, bool A_3)
		{
			System.Collections.Generic.IList<object>[] sets = new System.Collections.Generic.IList<object>[3];
			for (int index = 0; index < sets.Length; index++)
			{
				sets[index] = new Lqf3();
			}
			bool tooShort = A_1 < GetLabelsSize(A_0) * System.Math.Max(1.5, 4 - A_2);
			for (int index = 0; index < A_0.Length; index++)
			{
				YlAN label = A_0[index];
				YlRY model = label.mj2H;
				if (tooShort)
				{
					sets[1].Add(label);
					continue;
				}
				// AjfM or KjfB mark a label as near the source, and sjf7 or Sjfb as near the
				// target. reversed swaps which set each of these goes to, and a label matching
				// neither goes to the middle.
				bool nearSource = model.AjfM() || model.KjfB();
				bool nearTarget = model.sjf7() || model.Sjfb();
				if (A_3 ? nearTarget : nearSource)
				{
					sets[0].Add(label);
				}
				else if (A_3 ? nearSource : nearTarget)
				{
					sets[2].Add(label);
				}
				else
				{
					sets[1].Add(label);
				}
			}
			// Each set is passed to Eqfc.a together with a LabelComparer built with the same
			// reversed flag.
			LabelComparer comparer = new LabelComparer(A_3);
			for (int index = 0; index < sets.Length; index++)
			{
				Eqfc.a(sets[index], comparer);
			}
			return sets;
		}

		/// <summary>
		/// Takes the union of the part's source and target boxes, the group box A_2 and every
		/// segment's bounds. It then widens that by the group's width on left and right and its
		/// height on top and bottom. Example: a union at (0,0), 100 by 50, with a 20 by 10 group
		/// becomes (-20,-10), 140 by 70.
		/// </summary>
		private static vAxE ComputeBounds(iACM A_0, System.Collections.Generic.IList<object> A_1, vAxE A_2)
		{
			vAxE sourceBox = A_0.Xj78.hj80();
			vAxE targetBox = A_0.Target.hj80();
			vAxE bounds = qALQ.a(sourceBox, targetBox);
			bounds = qALQ.a(bounds, A_2);
			IIterator segmentCursor = mqf8.c<object>(A_1);
			while (segmentCursor.HasNext())
			{
				RouteSegment segment = (RouteSegment)segmentCursor.Next();
				bounds = qALQ.a(bounds, segment.Bounds);
			}
			bounds = new vAxE(bounds.X - A_2.Width, bounds.Y - A_2.Height, bounds.Width + 2 * A_2.Width, bounds.Height + 2 * A_2.Height);
			return bounds;
		}

		/// <summary>
		/// Returns the smallest box containing both; (0,0) 10 by 10 and (5,5) 10 by 10 give (0,0)
		/// 15 by 15.
		/// </summary>
		internal static vAxE a(vAxE A_0, vAxE A_1)
		{
			double minX = System.Math.Min(A_0.X, A_1.X);
			double maxX = System.Math.Max(A_0.X + A_0.Width, A_1.X + A_1.Width);
			double minY = System.Math.Min(A_0.Y, A_1.Y);
			double maxY = System.Math.Max(A_0.Y + A_0.Height, A_1.Y + A_1.Height);
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Returns an empty list for a null path. The backward pass merges each cell's range into
		/// the range of the cell after it when both share a direction and vjxN(previousRange, 0)
		/// holds, storing the result with EYAI. The forward pass then emits segments for every
		/// consecutive pair whose first cell has a range.
		/// </summary>
		private static System.Collections.Generic.IList<object> ComputeSegments(zaldaNia.Layout.Router.Polyline.Path A_0)
		{
			qqOh segments = new qqOh();
			if (A_0 == null)
			{
				return segments;
			}
			lqaY cells = A_0.uYlJ();
			hqSe previousDirection = null;
			QlMh previousRange = null;
			for (int index = cells.a() - 1; index >= 0; index--)
			{
				JleK cell = (JleK)cells.b(index);
				hqSe direction = cell.VYAw();
				QlMh range = cell.PYA8();
				if (direction != null && direction.Equals((object)previousDirection) && range.vjxN(previousRange, 0))
				{
					QlMh merged = QlMh.tlMR(previousRange, range);
					cell.EYAI(merged);
				}
				previousDirection = direction;
				previousRange = cell.PYA8();
			}
			for (int index = 0; index < cells.a(); index++)
			{
				JleK cell = (JleK)cells.b(index);
				if (cell.PYA8() != null && index < cells.a() - 1)
				{
					JleK nextCell = (JleK)cells.b(index + 1);
					AddSegments(cell, nextCell, segments);
				}
			}
			return segments;
		}

		/// <summary>
		/// Appends the run from cell A_0 toward A_1: the last segment is extended when it has A_0's
		/// direction, otherwise a new one is added. A turn segment follows when the direction
		/// reverses, or stays the same while the ranges fail vjxN. A segment in A_1's direction
		/// follows unless the run simply continues.
		/// </summary>
		private static void AddSegments(JleK A_0, JleK A_1, qqOh A_2)
		{
			QlMh currentRange = A_0.PYA8();
			QlMh nextRange = A_1.PYA8();
			hqSe currentDirection = A_0.VYAw();
			hqSe nextDirection = A_1.VYAw();
			RouteSegment lastSegment = !A_2.kqOp() ? (RouteSegment)A_2.AqOs : null;
			if (lastSegment != null && lastSegment.Direction != currentDirection)
			{
				lastSegment = null;
			}
			bool rangesDiffer = nextRange.CYV2 != currentRange.CYV2;
			bool reverses = currentDirection.HqSk == nextDirection;
			bool continues = currentDirection == nextDirection && currentRange.vjxN(nextRange, 0);
			bool shifts = currentDirection == nextDirection && !currentRange.vjxN(nextRange, 0);
			wlMu.YlM6 side = wlMu.YlM6.OlMB(currentDirection.UqSi);
			vliw border = A_0.HYAt.zYlo(side).wYlE;
			vliw start = currentRange.wYlE;
			// When the CYV2 values differ, the run ends at the next range through vliw.LliS;
			// otherwise it runs to the cell border on side UqSi. length is then end.lj5o minus
			// half of nextRange.lj5o, the full end, or half of it.
			vliw end = rangesDiffer ? vliw.LliS(nextRange.wYlE, currentRange.NjDB) : border;
			double length = rangesDiffer ? end.lj5o - nextRange.lj5o / 2 : continues ? end.lj5o : end.lj5o / 2;
			vAxE bounds = currentDirection.Vertical ? vliw.gliQ(start, end) : vliw.gliQ(end, start);
			if (lastSegment != null)
			{
				lastSegment.Extend(bounds, length);
			}
			else
			{
				A_2.Add(new RouteSegment(currentDirection, bounds, length));
			}
			if (reverses || shifts)
			{
				start = border;
				end = vliw.xliy(currentRange.wYlE, nextRange.wYlE);
				length = System.Math.Abs(currentRange.wYlE.NYl1 - nextRange.wYlE.NYl1);
				// The turn joins the two ranges; its direction comes from ulb3.a, and its length
				// is the distance between their NYl1 values.
				hqSe turnDirection = ulb3.a(currentRange, nextRange, currentDirection);
				vAxE turnBounds = turnDirection.Vertical ? vliw.gliQ(start, end) : vliw.gliQ(end, start);
				A_2.Add(new RouteSegment(turnDirection, turnBounds, length));
			}
			if (!continues)
			{
				end = vliw.LliS(start, nextRange.NjDB);
				length = end.lj5o - start.lj5o / 2;
				start = nextRange.wYlE;
				vAxE nextBounds = nextDirection.Vertical ? vliw.gliQ(start, end) : vliw.gliQ(end, start);
				A_2.Add(new RouteSegment(nextDirection, nextBounds, length));
			}
		}

		/// <summary>
		/// Creates a new node from routingData.a and gives it the box's size first, then its
		/// position; both overloads end up here.
		/// </summary>
		private static rAp6 CreateObstacle(LqyC A_0, eAsJ A_1, vAxE A_2)
		{
			return qALQ.CreateObstacle(A_0, A_1, A_2.X, A_2.Y, A_2.Width, A_2.Height);
		}

		private static rAp6 CreateObstacle(LqyC A_0, eAsJ A_1, double A_2, double A_3, double A_4, double A_5)
		{
			rAp6 node = A_1.a(fhpl.qhp1);
			A_0.Mjem(node, A_4, A_5);
			A_0.Hje1(node, A_2, A_3);
			return node;
		}

		/// <summary>
		/// A block of labels moved as one unit. MoveTo is the only member that changes its
		/// location; labels, direction and ports are fixed at construction, while Part, Route and
		/// Bounds are filled in by b.
		/// </summary>
		internal class LabelGroup
		{
			internal iACM Part;

			internal aACe Route;

			internal vAxE Bounds;

			private Bhm5 size;

			private fhpl location;

			private readonly System.Collections.Generic.IList<object> labels;

			private readonly hqSe direction;

			private readonly fhpl sourcePort;

			private readonly fhpl targetPort;

			internal LabelGroup(fhpl f, Bhm5 g, System.Collections.Generic.IList<object> h, hqSe i, fhpl j, fhpl k)
			{
				size = g;
				location = f;
				labels = h;
				direction = i;
				sourcePort = j;
				targetPort = k;
			}

			public virtual Bhm5 Size
			{
				get { return size; }
			}

			public virtual fhpl Location
			{
				get { return location; }
			}

			public virtual hqSe Direction
			{
				get { return direction; }
			}

			public virtual fhpl SourcePort
			{
				get { return sourcePort; }
			}

			public virtual fhpl TargetPort
			{
				get { return targetPort; }
			}

			/// <summary>
			/// Shifts every label by the change from the old location to the new one. Example:
			/// moving from (0,-10) to (100,40) adds (100, 50) to each label.
			/// </summary>
			internal virtual void MoveTo(fhpl A_0)
			{
				double dx = A_0.X - location.X;
				double dy = A_0.Y - location.Y;
				IIterator labelCursor = mqf8.c<object>(labels);
				while (labelCursor.HasNext())
				{
					YlAN label = (YlAN)labelCursor.Next();
					fhpl labelLocation = label.zj8T.Oje4.Location;
					label.Hje1(labelLocation.X + dx, labelLocation.Y + dy);
				}
				location = A_0;
			}
		}

		/// <summary>
		/// A straight run of a route in one direction, with bounds and a length. margin is the part
		/// of the bounds' extent along the direction that length does not cover, and GetPoint
		/// measures offsets past it.
		/// </summary>
		private class RouteSegment
		{
			private readonly hqSe direction;

			private vAxE bounds;

			private double margin;

			internal double length;

			internal RouteSegment(hqSe d, vAxE e, double f)
			{
				direction = d;
				bounds = e;
				length = f;
				double extent;
				if (!d.Horizontal)
				{
					extent = e.Height;
				}
				else
				{
					extent = e.Width;
				}
				// Set once only: Extend grows bounds and length but leaves margin unchanged.
				margin = extent - f;
			}

			public virtual hqSe Direction
			{
				get { return direction; }
			}

			public virtual vAxE Bounds
			{
				get { return bounds; }
			}

			public virtual double Length
			{
				get { return length; }
			}

			public virtual void Extend(vAxE A_0, double A_1)
			{
				bounds = qALQ.a(bounds, A_0);
				length += A_1;
			}

			/// <summary>
			/// Returns the point at offset A_0 along the run, centered across it. For nqSg and
			/// Right it counts from the low side after the margin, otherwise from the high side.
			/// Example: Right, bounds X 0 and width 50, length 40: margin is 10, so GetPoint(5)
			/// gives x 15.
			/// </summary>
			internal virtual fhpl GetPoint(double A_0)
			{
				fhpl location;
				if (!direction.Horizontal)
				{
					double y;
					if (direction == hqSe.nqSg)
					{
						y = bounds.Y + margin + A_0;
					}
					else
					{
						y = bounds.Y + bounds.Height - margin - A_0;
					}
					location = new fhpl(bounds.X + bounds.Width / 2d, y);
				}
				else
				{
					double x;
					if (direction == hqSe.Right)
					{
						x = bounds.X + margin + A_0;
					}
					else
					{
						x = bounds.X + bounds.Width - margin - A_0;
					}
					location = new fhpl(x, bounds.Y + bounds.Height / 2d);
				}
				return location;
			}
		}

		/// <summary>
		/// Ranks labels AjfM 0, KjfB 1, none 2, Sjfb 3, sjf7 4, testing the flags in that order;
		/// reversed maps each rank r to 4 - r.
		/// </summary>
		private class LabelComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly bool reversed;

			internal LabelComparer(bool c)
			{
				reversed = c;
			}

			public virtual int Compare(object c, object d)
			{
				YlAN first = (YlAN)c;
				int firstRank = GetRank(first.mj2H);
				YlAN second = (YlAN)d;
				int secondRank = GetRank(second.mj2H);
				// aA0I.a compares the two ranks.
				return aA0I.a(firstRank, secondRank);
			}

			private int GetRank(YlRY A_0)
			{
				if (A_0.AjfM())
				{
					return reversed ? 4 : 0;
				}
				if (A_0.KjfB())
				{
					return reversed ? 3 : 1;
				}
				if (A_0.Sjfb())
				{
					return reversed ? 1 : 3;
				}
				if (A_0.sjf7())
				{
					return reversed ? 0 : 4;
				}
				return 2;
			}
		}

		/// <summary>
		/// Answers the labeler's questions per group node: bounds from the group, areas from
		/// nodeToAreas, the grid's Vlin value (0 without a grid), and whether the group runs
		/// horizontally. A node without a group gives null bounds and false.
		/// </summary>
		private sealed class GroupLabeler : wAnP
		{
			private readonly NqCc nodeToAreas;

			private readonly zaldaNia.Layout.Router.Polyline.Grid grid;

			private readonly NqCc nodeToGroup;

			public GroupLabeler(NqCc g, zaldaNia.Layout.Router.Polyline.Grid h, NqCc i) : base(null)
			{
				nodeToAreas = g;
				grid = h;
				nodeToGroup = i;
			}

			internal override vAxE cjc6(Cqsf g)
			{
				qALQ.LabelGroup group = GetLabelGroup(g.CqsZ());
				if (group != null)
				{
					return group.Bounds;
				}
				return null;
			}

			internal override System.Collections.Generic.IList<object> Ojcv(Cqsf g)
			{
				return (System.Collections.Generic.IList<object>)nodeToAreas.Get(g.CqsZ());
			}

			internal override double wjcB(Cqsf g)
			{
				if (grid != null)
				{
					return grid.Vlin();
				}
				return 0;
			}

			internal override bool CjcE(Cqsf g)
			{
				qALQ.LabelGroup group = GetLabelGroup(g.CqsZ());
				return group != null && group.Direction.Horizontal;
			}

			internal qALQ.LabelGroup GetLabelGroup(rAp6 A_0)
			{
				return (qALQ.LabelGroup)nodeToGroup.Get(A_0);
			}
		}

		/// <summary>
		/// Reports true only for nodes that have a label group in nodeToGroup.
		/// </summary>
		private sealed class GroupNodeFilter : DataProviderBase
		{
			private readonly NqCc nodeToGroup;

			public GroupNodeFilter(NqCc c)
			{
				nodeToGroup = c;
			}

			public override bool GetBool(object c)
			{
				return nodeToGroup.Get(c) != null;
			}
		}

		/// <summary>
		/// Scales each label's larger side in both GetLabelsSize overloads.
		/// </summary>
		private static readonly double Sqrt2 = System.Math.Sqrt(2);
	}
}
