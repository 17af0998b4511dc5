/*
 * Wraps another layouter so that, once it has placed a group's contents, the group node is sized
 * around them. njbw runs the wrapped layouter first, then CalculateGroupBounds measures everything
 * under the group through CalculateContentBounds. That measurement places each node with the
 * static a, which walks up connecting edges. The content box is padded with insets, a minimum size
 * and the group's own margins, and the result is written both into the returned info and onto
 * groupNode in the graph. Mjbf and ajbZ only forward to the wrapped layouter, and the two label
 * flags decide whether node and edge labels widen the bounds.
 */
namespace qAP9
{
	internal class CAUe : cAUo
	{
		/// <summary>
		/// Wrapped layouter; Mjbf, njbw and ajbZ all delegate to it.
		/// </summary>
		private cAUo layouter;
		private Insets insets;
		private rAp6 groupNode;
		/// <summary>
		/// Nodes measured for the group bounds; CollectNodes appends edge targets to this
		/// collection, so it can grow from one call to the next.
		/// </summary>
		private Cqsf nodes;
		private NqCc layoutInfos;
		/// <summary>
		/// Looked up to find the node a proxy (a node with no Graph) is measured from; njbw also
		/// stores groupNode against the laid-out node here.
		/// </summary>
		private NqCc nodeMap;
		private IDataProvider childrenProvider;
		private readonly AAU8 helper;

		/// <summary>
		/// Edge targets in this set are never added by CollectNodes.
		/// </summary>
		private oqwb excludedNodes;

		private cAUo coreLayouter;

		private bool nodeLabelsConsidered;

		private bool edgeLabelsConsidered;

		public CAUe(cAUo layouter, rAp6 groupNode, Cqsf nodes, NqCc layoutInfos, NqCc nodeMap, IDataProvider childrenProvider, Insets insets, bool considerNodeLabels, bool considerEdgeLabels, AAU8 helper, oqwb excludedNodes)
		{
			this.layouter = layouter;
			this.groupNode = groupNode;
			this.layoutInfos = layoutInfos;
			this.nodes = nodes;
			this.nodeMap = nodeMap;
			this.childrenProvider = childrenProvider;
			this.helper = helper;
			this.excludedNodes = excludedNodes;
			// Starts from zero insets, so a null argument leaves the group unpadded instead of
			// failing later in CalculateGroupBounds.
			this.insets = new Insets(0.0, 0.0, 0.0, 0.0);
			// When wrapping another CAUe, its core is taken instead, so b() skips stacked wrappers
			// and returns the layouter beneath them.
			coreLayouter = ((!(layouter is CAUe)) ? layouter : ((CAUe)layouter).b());
			if (insets != null)
			{
				this.insets = insets;
			}
			nodeLabelsConsidered = considerNodeLabels;
			edgeLabelsConsidered = considerEdgeLabels;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual cAUo b()
		{
			return coreLayouter;
		}

		public virtual void Mjbf(rAp6 node, CAMh context)
		{
			layouter.Mjbf(node, context);
		}

		public virtual IlmA.nlpX njbw(IDataProvider first, IDataProvider second, LqyC graph, rAp6 node, hl3A context)
		{
			// Bounds are computed only after the wrapped layouter has run, because they read the
			// positions it produced.
			IlmA.nlpX next = layouter.njbw(first, second, graph, node, context);
			vAxE bounds = CalculateGroupBounds(graph, node, next);
			next.mlpL(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			nodeMap.Set(groupNode, node);
			graph.Mjem(groupNode, bounds.EhmX, bounds.rhmJ);
			// The group's location is stored relative to the info's ml9j/ol9u values.
			graph.Hje1(groupNode, bounds.BAxN - next.ml9j(), bounds.cAx7 - next.ol9u());
			return next;
		}

		/// <summary>
		/// Returns the smallest box, in parent coordinates, holding the measured nodes with their
		/// margins, plus labels, edge bend points and the parent's children where enabled. The four
		/// running extremes start at the opposite double limits so that the first contribution sets
		/// them.
		/// </summary>
		private vAxE CalculateContentBounds(LqyC graph, rAp6 parent, IlmA.nlpX parentInfo, bool includeChildren)
		{
			IDataProvider nodeLabels = graph.ijb7(DlAc.dlAx);
			IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
			double num = double.MaxValue;
			double num2 = double.MinValue;
			double num3 = double.MaxValue;
			double num4 = double.MinValue;
			// Children are measured only when childrenProvider flags the node, and their info
			// extents are shifted by the gap between where a() places them and where the graph
			// holds them.
			if (includeChildren)
			{
				gqJh children = parent.LApb();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					fhpl childOrigin = a(child, parent, graph, parentInfo, layoutInfos);
					double childDx = childOrigin.X - graph.nja3(child);
					double childDy = childOrigin.Y - graph.rjaO(child);
					IlmA.nlpX childInfo = GetLayoutInfo(child, layoutInfos);
					num = System.Math.Min(num, childInfo.kl9A() + childDx);
					num2 = System.Math.Max(num2, childInfo.Nl9h() + childDx);
					num3 = System.Math.Min(num3, childInfo.il9q() + childDy);
					num4 = System.Math.Max(num4, childInfo.Fl9G() + childDy);
					children.fj57();
				}
			}
			// Called before the loop because it adds edge targets to nodes, so those targets are
			// measured too; aSet also limits which edges count below.
			System.Collections.Generic.ISet<object> aSet = CollectNodes();
			gqJh gqJh = nodes.iqsw();
			while (gqJh.vj5N())
			{
				rAp6 node = gqJh.qjnJ;
				if (node != groupNode)
				{
					// A node with no Graph is a proxy: its position is its mapped original's
					// position plus its own graph.Oja1 offset, and it gets Wlql.Alqj margins.
					bool isProxy = node.Graph == null;
					fhpl origin;
					if (isProxy)
					{
						rAp6 original = (rAp6)nodeMap.Get(node);
						fhpl originalOrigin = a(original, parent, graph, parentInfo, layoutInfos);
						fhpl offset = graph.Oja1(node);
						origin = fhpl.Add(originalOrigin, offset);
					}
					else
					{
						origin = a(node, parent, graph, parentInfo, layoutInfos);
					}
					// Nodes the helper claims supply their whole box and skip the label and edge
					// handling below.
					if (helper != null && helper.c(node))
					{
						vAxE helperBounds = helper.a(graph, node, parent, parentInfo, c(), d(), aSet, layoutInfos);
						num = System.Math.Min(num, helperBounds.X);
						num2 = System.Math.Max(num2, helperBounds.X + helperBounds.Width);
						num3 = System.Math.Min(num3, helperBounds.Y);
						num4 = System.Math.Max(num4, helperBounds.Y + helperBounds.Height);
					}
					else
					{
						Wlql margins = isProxy ? Wlql.Alqj : Wlql.xlqR(graph, node);
						num = System.Math.Min(num, origin.X - margins.plqu);
						num2 = System.Math.Max(num2, origin.X + graph.rjam(node) + margins.ilqO);
						num3 = System.Math.Min(num3, origin.Y - margins.ilqY);
						num4 = System.Math.Max(num4, origin.Y + graph.Cjap(node) + margins.Mlq3);
						if (c() && nodeLabels != null)
						{
							YlAN[] labels = (YlAN[])nodeLabels.Get(node);
							if (labels != null)
							{
								for (int i = 0; i < labels.Length; i++)
								{
									YlAN label = labels[i];
									// Labels with zero width or height are skipped. A label box is
									// relative to the node centre; for example, a 40×20 node at
									// (100,50) has its centre at (120,60).
									if (label.zj8T.Aj2A > 0.0 && label.zj8T.Vj2V > 0.0)
									{
										vAxE labelBox = label.zj8T.Oje4;
										eAYX nodeLayout = graph.yj2l(node);
										double centerX = origin.X + nodeLayout.Aj2A * 0.5;
										double centerY = origin.Y + nodeLayout.Vj2V * 0.5;
										num = System.Math.Min(num, labelBox.X + centerX);
										num2 = System.Math.Max(num2, labelBox.X + centerX + labelBox.Width);
										num3 = System.Math.Min(num3, labelBox.Y + centerY);
										num4 = System.Math.Max(num4, labelBox.Y + centerY + labelBox.Height);
									}
								}
							}
						}
						double dx = origin.X - graph.nja3(node);
						double dy = origin.Y - graph.rjaO(node);
						bool useEdgeLabels = d() && edgeLabels != null;
						fqJR edges = node.BApE(null);
						while (edges.vj5N())
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							rAp6 target = edge.Target;
							if (aSet.Contains(target))
							{
								// Bend points are added only when children are not measured,
								// shifted by the same dx/dy as the node.
								if (!includeChildren)
								{
									IIterator points = graph.tja0(edge).b();
									while (points.HasNext())
									{
										fhpl point = (fhpl)points.Next();
										num = System.Math.Min(num, point.X + dx);
										num2 = System.Math.Max(num2, point.X + dx);
										num3 = System.Math.Min(num3, point.Y + dy);
										num4 = System.Math.Max(num4, point.Y + dy);
									}
								}
								// Edge labels are anchored at the target's origin plus the
								// helper's offset for it, or fhpl.qhp1 when there is no helper.
								YlAN[] edgeLabelArray = useEdgeLabels ? ((YlAN[])edgeLabels.Get(edge)) : null;
								if (edgeLabelArray != null)
								{
									for (int j = 0; j < edgeLabelArray.Length; j++)
									{
										YlAN edgeLabel = edgeLabelArray[j];
										if (edgeLabel.zj8T.Aj2A > 0.0 && edgeLabel.zj8T.Vj2V > 0.0)
										{
											vAxE edgeLabelBox = edgeLabel.zj8T.Oje4;
											fhpl targetOrigin = a(target, parent, graph, parentInfo, layoutInfos);
											fhpl targetOffset = ((helper != null) ? helper.b(target) : fhpl.qhp1);
											double x = targetOrigin.X + targetOffset.X;
											double y = targetOrigin.Y + targetOffset.Y;
											num = System.Math.Min(num, edgeLabelBox.X + x);
											num2 = System.Math.Max(num2, edgeLabelBox.X + x + edgeLabelBox.Width);
											num3 = System.Math.Min(num3, edgeLabelBox.Y + y);
											num4 = System.Math.Max(num4, edgeLabelBox.Y + y + edgeLabelBox.Height);
										}
									}
								}
							}
							edges.fj57();
						}
					}
				}
				gqJh.fj57();
			}
			return new vAxE(num, num3, num2 - num, num4 - num3);
		}

		/// <summary>
		/// Adds insets, then grows to the group's minimum size if the graph supplies one, then adds
		/// groupNode's own margins. Because of this order, the minimum size is compared with the
		/// padded content but not with the margins.
		/// </summary>
		private vAxE CalculateGroupBounds(LqyC graph, rAp6 node, IlmA.nlpX info)
		{
			vAxE content = CalculateContentBounds(graph, node, info, childrenProvider != null && childrenProvider.GetBool(node));
			Wlql arg = Wlql.xlqR(graph, groupNode);
			double num = content.X - insets.Left;
			double num2 = content.Y - insets.Top;
			double num3 = content.Width + insets.Left + insets.Right;
			double num4 = content.Height + insets.Top + insets.Bottom;
			object obj = graph.ijb7(LlQv.YlQb);
			if (obj != null)
			{
				Bhm5 minSize = (Bhm5)((IDataProvider)obj).Get(groupNode);
				if (minSize != null)
				{
					double ehmX = minSize.EhmX;
					double num5 = minSize.rhmJ;
					double num6 = num;
					double num7 = num2;
					double num8 = num3;
					double num9 = num4;
					// Each loop runs at most once. A short side is widened to the minimum and
					// shifted back by half the gap, so the content stays centred; for example,
					// width 40 with minimum 100 moves X left by 30.
					while (num8 < ehmX)
					{
						double num10 = (ehmX - num8) * 0.5;
						num6 -= num10;
						num8 = ehmX;
					}
					while (num9 < num5)
					{
						double num11 = (num5 - num9) * 0.5;
						num7 -= num11;
						num9 = num5;
					}
					num = num6;
					num2 = num7;
					num3 = num8;
					num4 = num9;
				}
			}
			// Margins use the same sides as in CalculateContentBounds: plqu left, ilqO right, ilqY
			// top, Mlq3 bottom.
			num -= arg.plqu;
			num2 -= arg.ilqY;
			num3 += arg.plqu + arg.ilqO;
			num4 += arg.ilqY + arg.Mlq3;
			return new vAxE(num, num2, num3, num4);
		}

		internal virtual fhpl a(rAp6 node, rAp6 parent, LqyC graph, IlmA.nlpX parentInfo, IDataProvider infos)
		{
			return a(node, parent, graph, parentInfo, infos, helper);
		}

		/// <summary>
		/// Gives the edge that links a node to the node above it: the helper's choice if there is a
		/// helper, otherwise CApn.
		/// </summary>
		private static zaldaNia.Algorithms.Edge GetConnectingEdge(rAp6 node, AAU8 helper)
		{
			if (helper != null)
			{
				return helper.d(node);
			}
			return node.CApn;
		}

		/// <summary>
		/// Places node in parent coordinates by following connecting-edge sources up until parent
		/// is reached, so parent must lie on that chain. Each intermediate ancestor adds its
		/// el99/yl9U, and the one directly below parent adds ml9j−el99 and ol9u−yl9U instead. For
		/// node→s1→s2→parent, X gets s1.el99, then s2.ml9j−s2.el99, then the node's own graph X.
		/// </summary>
		internal static fhpl a(rAp6 node, rAp6 parent, LqyC graph, IlmA.nlpX parentInfo, IDataProvider infos, AAU8 helper)
		{
			double num = 0.0;
			double num2 = 0.0;
			fhpl result;
			if (node != parent)
			{
				rAp6 source = GetConnectingEdge(node, helper).Source;
				while (source != parent)
				{
					rAp6 nextSource = GetConnectingEdge(source, helper).Source;
					IlmA.nlpX nlpX = GetLayoutInfo(source, infos);
					if (nextSource == parent)
					{
						num += nlpX.ml9j() - nlpX.el99;
						num2 += nlpX.ol9u() - nlpX.yl9U;
					}
					else
					{
						num += nlpX.el99;
						num2 += nlpX.yl9U;
					}
					source = nextSource;
				}
				eAYX eAYX = graph.yj2l(node);
				result = new fhpl(eAYX.X + num, eAYX.Y + num2);
			}
			else
			{
				// The parent itself sits at its info's ml9j/ol9u.
				result = new fhpl(parentInfo.ml9j(), parentInfo.ol9u());
			}
			return result;
		}

		private static IlmA.nlpX GetLayoutInfo(rAp6 node, IDataProvider infos)
		{
			return (IlmA.nlpX)infos.Get(node);
		}

		/// <summary>
		/// Extends nodes by one step: it adds the targets of the edges of the nodes present at the
		/// start, unless a target is excluded or already collected. The array snapshot keeps newly
		/// added nodes from being expanded in the same call. Returns the set of all collected
		/// nodes.
		/// </summary>
		private oqwb CollectNodes()
		{
			oqwb aSet = new oqwb(nodes);
			if (!nodes.kqOp())
			{
				rAp6[] array = nodes.Mqs4();
				foreach (rAp6 rAp in array)
				{
					fqJR edges = rAp.BApE(null);
					while (edges.vj5N())
					{
						rAp6 Target = edges.SjnK.Target;
						if (IsAllowed(Target) && !aSet.Contains(Target))
						{
							nodes.Add(Target);
							aSet.Add(Target);
						}
						edges.fj57();
					}
				}
			}
			return aSet;
		}

		private bool IsAllowed(rAp6 node)
		{
			return !excludedNodes.Contains(node);
		}

		public virtual SAFK ajbZ(IlmA info, LqyC graph, rAp6 node)
		{
			return layouter.ajbZ(info, graph, node);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool c()
		{
			return nodeLabelsConsidered;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(bool value)
		{
			nodeLabelsConsidered = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool d()
		{
			return edgeLabelsConsidered;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(bool value)
		{
			edgeLabelsConsidered = value;
		}
	}
}
