/*
 * Finds chains of edges that close into a cycle and returns each one that qualifies as a uVrT
 * structure. A chain qualifies when it is long enough, stays in one group, has one shared DjWJ
 * value, is all directed or all undirected, and has few links to the rest of the graph. Three
 * per-node maps are shared across chains. The two counter maps are filled while a chain is walked
 * and zeroed afterwards. The used flag keeps a node from joining two accepted structures.
 */
using System.Collections.Generic;
namespace qAP9
{
	internal class CVrZ : XVCj
	{
		internal CVrZ(wl5v g, NqCc h)
			: base(g, h)
		{
			// TVCp is the minimum edge count a chain needs. Shorter chains are skipped before any
			// counting.
			TVCp = g.qYjB();
		}

		internal override IList<object> QjWX(LqyC g)
		{
			klQi grouping = new klQi(g);
			chOO hider = new chOO(g);
			// Nodes for which grouping.vYUD holds are passed to the hider before AhRC.whRa builds
			// the chains. The hider.xY6i call at the end pairs with these calls.
			if (klQi.LlQM(g))
			{
				gqJh nodeCursor = g.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					if (grouping.vYUD(node))
					{
						hider.xjbP(node);
					}
					nodeCursor.fj57();
				}
			}
			Lqf3 result = new Lqf3();
			Phhn[] chains = AhRC.whRa(g);
			NqCc sourceCount = uhOT.lhOB(new int[g.yAmf()]);
			NqCc targetCount = uhOT.lhOB(new int[g.yAmf()]);
			NqCc used = uhOT.EhOE(new bool[g.yAmf()]);
			IDataProvider directedness = g.ijb7(wl5v.Bl5g);
			for (int i = 0; i < chains.Length; i++)
			{
				Phhn chain = chains[i];
				if (chain.Count < TVCp)
				{
					continue;
				}
				Cqsf nodes = new Cqsf();
				int degreeSum = 0;
				int directedCount = 0;
				// The group of the first edge's source is the reference group. Every node met
				// later must return the same grouping.MYUt value.
				rAp6 groupNode = grouping.MYUt(chain.Vhha().Source);
				bool valid = true;
				fqJR edges = chain.thhs();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (directedness != null && directedness.GetDouble(edge) != 0.0)
					{
						directedCount++;
					}
					rAp6 source = edge.Source;
					// Counts of zero mean this node is new to the current chain. This works only
					// because the reset loop below zeroes every counted node after each chain. A
					// node is added to nodes before its checks, so the reset still reaches it when
					// the walk breaks.
					if (sourceCount.GetInt(source) + targetCount.GetInt(source) == 0)
					{
						nodes.Add(source);
						degreeSum += source.EApx();
						if (grouping.MYUt(source) != groupNode || !c(source) || used.GetBool(source))
						{
							valid = false;
							break;
						}
					}
					sourceCount.SetInt(source, sourceCount.GetInt(source) + 1);
					rAp6 target = edge.Target;
					if (!a(source, target))
					{
						valid = false;
						break;
					}
					if (sourceCount.GetInt(target) + targetCount.GetInt(target) == 0)
					{
						nodes.Add(target);
						degreeSum += target.EApx();
						if (grouping.MYUt(target) != groupNode || !c(target) || used.GetBool(target))
						{
							valid = false;
							break;
						}
					}
					targetCount.SetInt(target, targetCount.GetInt(target) + 1);
					edges.fj57();
				}
				// A chain of n edges that visits n distinct nodes is closed. For example, a-b,
				// b-c, c-a gives 3 nodes and passes, while the path a-b, b-c, c-d gives 4 nodes
				// and fails. Up to two extra degree units are allowed: four nodes of degree 2 give
				// 8-8=0, and one node of degree 4 gives 10-8=2. Two such nodes give 4 and fail.
				if (valid && nodes.Count == chain.Count && degreeSum - 2 * nodes.Count <= 2 && (directedCount == 0 || directedCount == chain.Count))
				{
					bool accepted = true;
					object laneId = DjWJ(nodes.CqsZ());
					gqJh cursor = nodes.iqsw();
					while (cursor.vj5N())
					{
						rAp6 node = cursor.qjnJ;
						object nodeLaneId = DjWJ(node);
						if (!laneId.Equals(nodeLaneId))
						{
							accepted = false;
							break;
						}
						// A directed cycle needs exactly one outgoing and one incoming chain edge
						// per node. An undirected one only needs two chain edge ends per node.
						bool degreeMismatch = directedCount != 0
							? sourceCount.GetInt(node) != 1 || targetCount.GetInt(node) != 1
							: sourceCount.GetInt(node) + targetCount.GetInt(node) != 2;
						if (degreeMismatch)
						{
							accepted = false;
							break;
						}
						cursor.fj57();
					}
					if (accepted)
					{
						result.Add(new uVrT(nodes, g, gVC3));
						gqJh marker = nodes.iqsw();
						while (marker.vj5N())
						{
							// Marking accepted nodes as used makes later chains through them fail
							// the checks at 61 or 78.
							used.SetBool(marker.qjnJ, true);
							marker.fj57();
						}
					}
				}
				// Runs for rejected chains too, so the counters start at zero for the next chain.
				gqJh resetter = nodes.iqsw();
				while (resetter.vj5N())
				{
					sourceCount.SetInt(resetter.qjnJ, 0);
					targetCount.SetInt(resetter.qjnJ, 0);
					resetter.fj57();
				}
			}
			hider.xY6i();
			grouping.TjeK();
			return result;
		}
	}
}
