/*
 * Records on each node's four side borders the space taken by decorations, port labels and node
 * labels, and places node labels above or below the node along the way. The per-node method works
 * in node-local coordinates. It moves the layout to the origin, converts center-relative boxes by
 * adding half the width and height, and restores the saved position at the end. Borders come
 * either from qjgb, which builds missing ones, or from ejg2, which returns only existing ones, and
 * boxes reach them through one four-sided routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class pqpR
	{
		private readonly KqGK config;

		/// <summary>
		/// Lower bound for the gap between a label and the border it is placed against. A label's
		/// own d() is used instead when it is larger.
		/// </summary>
		private double minimumDistance = 1.0;

		public pqpR(KqGK config)
		{
			this.config = config;
		}

		public virtual double a()
		{
			return minimumDistance;
		}

		public virtual void a(double value)
		{
			minimumDistance = value;
		}

		/// <summary>
		/// A node is handled when config gives it a non-empty port-label list, or its layout's wYmr
		/// equals direction. A node without a layout is handled when includeWithoutLayout is set.
		/// </summary>
		public virtual void a(LqyC graph, pVhg provider, sbyte direction, bool includeWithoutLayout)
		{
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				llfP nodeLayout = provider.rjgw(node).UjgD();
				Lqf3 portLabels = config.c(node);
				if ((portLabels != null && !portLabels.rr()) || (nodeLayout != null ? (sbyte)nodeLayout.wYmr() == direction : includeWithoutLayout))
				{
					a(graph, node, provider);
				}
				nodes.fj57();
			}
		}

		public virtual void a(LqyC graph, rAp6 node, pVhg provider)
		{
			oVhv nodeInfo = provider.rjgw(node);
			// Only Normal nodes get borders; nodes of other types are left untouched.
			if (nodeInfo.Wjg7 != HierarchicNodeType.Normal)
			{
				return;
			}
			eAYX layout = graph.yj2l(node);
			double x = layout.X;
			double y = layout.Y;
			double height = layout.Vj2V;
			double halfHeight = height * 0.5;
			double halfWidth = layout.Aj2A * 0.5;
			// The move to the origin must come before every border update below, and the restore
			// at the end must come after all of them.
			layout.Hje1(0.0, 0.0);
			YlAN[] nodeDecorations = a(graph, node);
			if (nodeDecorations != null && nodeDecorations.Length != 0)
			{
				for (int i = 0; i < nodeDecorations.Length; i++)
				{
					YlAN decoration = nodeDecorations[i];
					a(nodeInfo, layout, decoration.X + halfWidth, decoration.Y + halfHeight, decoration.Aj2A, decoration.Vj2V, true);
				}
			}
			Lqf3 portLabels = config.c(node);
			if (portLabels != null)
			{
				a(nodeInfo, layout, portLabels, provider);
			}
			Lqf3 labels = KqGK.a(node, graph);
			if (labels != null && !labels.rr())
			{
				// Sorting by b().c() puts labels that share a horizontal position next to each
				// other, which the group-change check below relies on.
				Eqfc.a((IList<object>)labels, (IComparer<object>)new NqpY());
				IqGv previous = null;
				Bqu6 settings = config.a();
				IIterator cursor = labels.ri();
				while (cursor.HasNext())
				{
					IqGv label = (IqGv)cursor.Next();
					IqGv.wqGk position = label.b();
					// When the position changes, the previous group is closed with a 2-unit-wide
					// segment on the top or bottom border at the previous label's f(). The segment
					// is shifted by 15 plus half its g() when settings flag that label's item:
					// minus for the top, plus for the bottom.
					if (previous != null && previous.b().c() != position.c())
					{
						zh1E border = (!previous.b().b()) ? nodeInfo.qjgb(2, layout) : nodeInfo.qjgb(0, layout);
						double value = previous.f() + halfHeight;
						double value2 = previous.b().c() + halfWidth;
						double add = (settings.d() && settings.h(rlDQ.MlDz(previous.c(), provider))) ? (15.0 + previous.g() * 0.5) : 0.0;
						if (previous.b().b())
						{
							border.zY6L(value2 - 1.0, value2 + 1.0, value - add);
						}
						else
						{
							border.QY6n(value2 - 1.0, value2 + 1.0, value + add);
						}
					}
					double labelWidth = label.e().Aj2A;
					// With a positive i(), the left end sits i() before the position. Otherwise
					// the right end sits j() after it. Example: position 0, halfWidth 20, i() 5
					// and width 30 give start 15 and end 45.
					double start = ((!(label.i() > 0.0)) ? (position.c() + halfWidth + label.j() - labelWidth) : (position.c() + halfWidth - label.i()));
					double end = start + labelWidth;
					// A zero or negative width makes start >= end, so the label is skipped and
					// never becomes previous.
					if (!(start >= end))
					{
						nhmK labelBox = label.e().zj8T;
						double center = start + labelWidth / 2.0;
						labelBox.djKu(center, 0.0);
						bool onTop = position.b();
						Wlql insets = ((xq33)nodeInfo).p();
						// The limit lies half the label's g() beyond the node edge, widened by the
						// Wlql value on that side; the helper clamps the offset to it.
						double limit = (onTop ? (-insets.ilqY - label.g() * 0.5) : (height + insets.Mlq3 + label.g() * 0.5));
						zh1E topBorder = nodeInfo.qjgb(0, layout);
						zh1E bottomBorder = nodeInfo.qjgb(2, layout);
						double distance = Math.Max(minimumDistance, label.d());
						double offset = a(labelBox, onTop ? topBorder : bottomBorder, distance, limit, onTop);
						labelBox.djKu(center, offset);
						// The offset is stored relative to the node center again, matching the
						// center-relative input positions.
						label.a(offset - halfHeight);
						// The placed box extends all four borders, so later labels in this loop
						// are placed against it and stack outward.
						topBorder.dYvH(bqR4.f(labelBox));
						bottomBorder.KY6z(bqR4.c(labelBox));
						nodeInfo.qjgb(3, layout).dYvH(bqR4.e(labelBox));
						nodeInfo.qjgb(1, layout).KY6z(bqR4.d(labelBox));
						previous = label;
					}
				}
				// The last placed label's group gets the same closing segment as the groups closed
				// inside the loop.
				if (previous != null)
				{
					IqGv.wqGk lastPosition = previous.b();
					double num10 = lastPosition.c() + halfWidth;
					zh1E lastBorder = (!lastPosition.b()) ? nodeInfo.qjgb(2, layout) : nodeInfo.qjgb(0, layout);
					double value3 = previous.f() + halfHeight;
					double add2 = (settings.d() && settings.h(rlDQ.MlDz(previous.c(), provider))) ? (15.0 + previous.g() * 0.5) : 0.0;
					if (lastPosition.b())
					{
						lastBorder.zY6L(num10 - 1.0, num10 + 1.0, value3 - add2);
					}
					else
					{
						lastBorder.QY6n(num10 - 1.0, num10 + 1.0, value3 + add2);
					}
				}
			}
			layout.Hje1(x, y);
		}

		/// <summary>
		/// For each port label, this adds every box to the borders and tracks their bounding box,
		/// converted to node-local coordinates. The bounding box is padded by 15 when settings flag
		/// the label's item. A 2-unit-wide segment is then added at the port location on side j():
		/// 0 top, 1 right, 2 bottom, 3 left; any other value throws.
		/// </summary>
		private void a(oVhv nodeInfo, eAYX layout, Lqf3 portLabels, pVhg provider)
		{
			double halfHeight = layout.Vj2V * 0.5;
			double halfWidth = layout.Aj2A * 0.5;
			Bqu6 settings = config.a();
			IIterator cursor = portLabels.ri();
			while (cursor.HasNext())
			{
				dqFO portLabel = (dqFO)cursor.Next();
				double top = double.MaxValue;
				double bottom = double.Epsilon;
				double left = double.MaxValue;
				double right = double.Epsilon;
				IIterator boxCursor = portLabel.fjbI();
				while (boxCursor.HasNext())
				{
					YlAN box = (YlAN)boxCursor.Next();
					a(nodeInfo, layout, box.X + halfWidth, box.Y + halfHeight, box.Aj2A, box.Vj2V, true);
					top = Math.Min(top, box.Y);
					bottom = Math.Max(bottom, box.Y + box.Vj2V);
					left = Math.Min(left, box.X);
					right = Math.Max(right, box.X + box.Aj2A);
				}
				top += halfHeight;
				bottom += halfHeight;
				left += halfWidth;
				right += halfWidth;
				fhpl portLocation = portLabel.o();
				double portX = portLocation.X + halfWidth;
				double portY = portLocation.Y + halfHeight;
				double num5 = 0.0;
				if (settings.d() && settings.h(rlDQ.MlDz(portLabel.d(), provider)))
				{
					num5 = 15.0;
				}
				double num6 = num5;
				top -= num6;
				bottom += num6;
				left -= num6;
				right += num6;
				switch (portLabel.j())
				{
				case 0:
					nodeInfo.qjgb(0, layout).zY6L(portX - 1.0, portX + 1.0, top);
					break;
				case 1:
					nodeInfo.qjgb(1, layout).QY6n(portY - 1.0, portY + 1.0, right);
					break;
				case 2:
					nodeInfo.qjgb(2, layout).QY6n(portX - 1.0, portX + 1.0, bottom);
					break;
				case 3:
					nodeInfo.qjgb(3, layout).zY6L(portY - 1.0, portY + 1.0, left);
					break;
				default:
					throw new InvalidOperationException("Port label at unknown side!");
				}
			}
		}

		/// <summary>
		/// Returns the box's new LhpO: the current value shifted by the UYvP measure between the
		/// border and the box's facing side, less distance. Math.Min keeps a top result at or below
		/// limit, and Math.Max keeps a bottom result at or above it.
		/// </summary>
		private static double a(nhmK labelBox, zh1E border, double distance, double limit, bool onTop)
		{
			fhpl location = labelBox.NYl1;
			if (onTop)
			{
				double num = bqR4.c(labelBox).UYvP(border) - distance;
				return Math.Min(limit, location.LhpO + num);
			}
			zh1E labelBorder = bqR4.f(labelBox);
			double num2 = border.UYvP(labelBorder) - distance;
			return Math.Max(limit, location.LhpO - num2);
		}

		protected virtual YlAN[] a(LqyC graph, rAp6 node)
		{
			// Decorations are an array of center-relative boxes read from the graph's DlAc.dlAx
			// data provider. Without that provider, the node has none.
			IDataProvider nodeDataMap = graph.ijb7(DlAc.dlAx);
			if (nodeDataMap != null)
			{
				return (YlAN[])nodeDataMap.Get(node);
			}
			return null;
		}

		public virtual void a(oVhv nodeInfo, eAYX layout, double x, double y, double width, double height, bool create)
		{
			zh1E topBorder;
			zh1E rightBorder;
			zh1E bottomBorder;
			zh1E leftBorder;
			// When create is set, qjgb builds any missing border from the layout. Otherwise ejg2
			// is used, and sides without a border are skipped. zY6L receives the smaller
			// coordinate for the top and left sides, and QY6n the larger one for the right and
			// bottom.
			if (create)
			{
				topBorder = nodeInfo.qjgb(0, layout);
				rightBorder = nodeInfo.qjgb(1, layout);
				bottomBorder = nodeInfo.qjgb(2, layout);
				leftBorder = nodeInfo.qjgb(3, layout);
			}
			else
			{
				topBorder = nodeInfo.ejg2(0);
				rightBorder = nodeInfo.ejg2(1);
				bottomBorder = nodeInfo.ejg2(2);
				leftBorder = nodeInfo.ejg2(3);
			}
			if (topBorder != null)
			{
				topBorder.zY6L(x, x + width, y);
			}
			if (rightBorder != null)
			{
				rightBorder.QY6n(y, y + height, x + width);
			}
			if (bottomBorder != null)
			{
				bottomBorder.QY6n(x, x + width, y + height);
			}
			if (leftBorder != null)
			{
				leftBorder.zY6L(y, y + height, x);
			}
		}

		/// <summary>
		/// Orders labels by the c() of their b() position, so labels with equal positions end up
		/// adjacent.
		/// </summary>
		private class NqpY : IComparer<object>
		{
			public virtual int Compare(object first, object second)
			{
				IqGv firstLabel = (IqGv)first;
				IqGv secondLabel = (IqGv)second;
				return aA0I.uA6H(firstLabel.b().c(), secondLabel.b().c());
			}
		}
	}
}
