/*
 * Copies nodes and edges from one graph into another, carrying their layout along; Ij2u supplies
 * an empty vqgT as the target. When the source belongs to an LqyC, a node keeps its Aj2A/Vj2V size
 * and X/Y position, and an edge keeps its source point, target point and every kje9 point; labels
 * follow. Otherwise only a bare node or edge is created. Labels are copied only into a vqgT
 * target, as fresh IAYk or DAYT objects built from each source label's fields. Ej2O and Uj21 are
 * empty hooks.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
	internal class LayoutGraphCopyFactory : pAux.DAuX{
		public LayoutGraphCopyFactory()	{
		}

		/// <summary>
		/// The branch is chosen by the source graph's type, but the target is then cast to LqyC as
		/// well. Copying from an LqyC therefore requires an LqyC target, or the cast throws.
		/// </summary>
		public virtual rAp6 Tj2P(Graph targetGraph, rAp6 originalNode)	{
			Graph graph = originalNode.Graph;
			if (graph is LqyC)
			{
				LqyC sourceGraph = (LqyC)graph;
				eAYX sourceLayout = sourceGraph.OjLx(originalNode);
				rAp6 node = targetGraph.tjbA();
				LqyC layoutGraph = (LqyC)targetGraph;
				eAYX nodeLayout = layoutGraph.OjLx(node);
				nodeLayout.Mjem(sourceLayout.Aj2A, sourceLayout.Vj2V);
				nodeLayout.Hje1(sourceLayout.X, sourceLayout.Y);
				CopyNodeLabels(sourceGraph, originalNode, layoutGraph, node);
				return node;
			}
			return targetGraph.tjbA();
		}

		/// <summary>
		/// All labels are replaced on the target in one BjLo call; for any other LqyC target this
		/// method does nothing.
		/// </summary>
		protected virtual void CopyNodeLabels(LqyC sourceGraph, rAp6 sourceNode, LqyC targetGraph, rAp6 targetNode)
		{
			if (targetGraph is vqgT)
			{
				gAYd[] labels = sourceGraph.bjL5(sourceNode);
				vqgT defaultGraph = (vqgT)targetGraph;
				gAYd[] copies = new gAYd[labels.Length];
				for (int i = 0; i < labels.Length; i++)
				{
					gAYd label = labels[i];
					copies[i] = CopyNodeLabelLayout(label);
				}
				defaultGraph.BjLo(targetNode, copies);
			}
		}

		protected virtual gAYd CopyNodeLabelLayout(gAYd label)
		{
			IAYk copy = new IAYk();
			copy.a(label.hjez);
			copy.Mjee(label.djeQ);
			copy.aje6(label.CjeS);
			return copy;
		}

		public virtual Edge xj2Y(Graph targetGraph, rAp6 source, rAp6 target, Edge originalEdge)
		{
			Graph graph = originalEdge.Graph;
			if (graph is LqyC)
			{
				LqyC layoutGraph = (LqyC)targetGraph;
				Edge edge = layoutGraph.fjbV(source, target);
				RAY7 edgeLayout = layoutGraph.OjLx(edge);
				LqyC sourceGraph = (LqyC)graph;
				RAY7 originalLayout = sourceGraph.OjLx(originalEdge);
				edgeLayout.SourcePoint = originalLayout.SourcePoint;
				edgeLayout.TargetPoint = originalLayout.TargetPoint;
				for (int i = 0; i < originalLayout.Jjep(); i++)
				{
					fhpl point = originalLayout.kje9(i);
					edgeLayout.ojeF(point.X, point.Y);
				}
				CopyEdgeLabels(sourceGraph, originalEdge, layoutGraph, edge);
				return edge;
			}
			return targetGraph.fjbV(source, target);
		}

		public virtual Graph Ij2u()
		{
			return new vqgT();
		}

		protected virtual void CopyEdgeLabels(LqyC sourceGraph, Edge sourceEdge, LqyC targetGraph, Edge targetEdge)
		{
			if (targetGraph is vqgT)
			{
				PAYe[] labels = sourceGraph.bjL5(sourceEdge);
				vqgT defaultGraph = (vqgT)targetGraph;
				PAYe[] copies = new PAYe[labels.Length];
				for (int i = 0; i < labels.Length; i++)
				{
					PAYe label = labels[i];
					copies[i] = CopyEdgeLabelLayout(label);
				}
				defaultGraph.BjLo(targetEdge, copies);
			}
		}

		protected virtual PAYe CopyEdgeLabelLayout(PAYe label)
		{
			DAYT copy = new DAYT();
			copy.a(label.hjez);
			copy.Mjee(label.djeQ);
			copy.a(label.mj2H);
			copy.aje6(label.CjeS);
			return copy;
		}

		public virtual void Ej2O(Graph originalGraph, Graph copyGraph)	{
		}

		public virtual void Uj21(Graph originalGraph, Graph copyGraph, IDictionary<object, object> nodeMap, IDictionary<object, object> edgeMap)	{
		}
	}
}
