/*
 * Places a node's edge labels around a node shape, and adds node label boxes and an inset frame to
 * it. The direction-taking a overloads resolve a negative direction from the edge's Jlly value and
 * pick a side with GetSide. They let the NAB6 placer configure each label, then stack labels with
 * a nonzero size outward from the shape's bounds. Each label box is added to the shape and the (x,
 * y) cursor is moved. The first overload reads only the labels of CApn and always moves the shape
 * with a gap between labels. The second overload gathers labels from every edge mApB yields, and
 * moves the shape only when finish is set.
 */
using System;

namespace qAP9
{
	internal class wATn
	{
		private rAp6 node;

		private LqyC graph;

		internal wATn(rAp6 node, LqyC graph)
		{
			this.node = node;
			this.graph = graph;
		}

		internal virtual void a(IlmA.nlpX shape, sbyte direction, double distance, double gap, NAB6 labelPlacer, IDataProvider labelData, XqXT edgeInfo)
		{
			zaldaNia.Algorithms.Edge edge = this.node.CApn;
			// With no edge or no label data, nothing is placed.
			if (edge == null || labelData == null)
			{
				return;
			}
			YlAN[] labels = (YlAN[])labelData.Get(edge);
			if (labels == null || labels.Length == 0)
			{
				return;
			}
			// A lone label of zero width needs no space.
			if (labels.Length == 1 && labels[0].Aj2A == 0.0)
			{
				return;
			}
			// Placement values 2, 4 and 8 map to directions 2, 1 and 3; any other value maps to 0.
			// A missing Jlly falls back to Create(0, false).
			if (direction < 0)
			{
				Jlly jlly = Jlly.QlhH(this.graph, edge);
				if (jlly == null)
				{
					jlly = Jlly.Create(0, false);
				}
				sbyte placement = (sbyte)jlly.BjIn();
				switch (placement)
				{
				case 2:
					direction = 2;
					break;
				case 4:
					direction = 1;
					break;
				case 8:
					direction = 3;
					break;
				default:
					direction = 0;
					break;
				}
			}
			double x = shape.wlpy();
			double y = shape.tlp4();
			// The start point is kept so that Mlpt receives both the start point and the final
			// cursor.
			double startX = x;
			double startY = y;
			eAYX nodeBox = this.graph.yj2l(this.node);
			hqSe side = this.GetSide(edge, direction, edgeInfo);
			qqOh entries = new qqOh();
			// The placer runs on every label, but only labels whose zj8T has a positive width and
			// height are stacked. Index records the label's position in the array.
			for (int i = 0; i < labels.Length; i++)
			{
				YlAN label = labels[i];
				labelPlacer.cjMW(this.graph, label, side);
				if (label.zj8T.Aj2A > 0.0 && label.zj8T.Vj2V > 0.0)
				{
					entries.Add(new wATn.LabelEntry(label, i, edgeInfo.GetBool(edge)));
				}
			}
			entries.SqO5();
			IIterator cursor = entries.b();
			while (cursor.HasNext())
			{
				YlAN current = ((wATn.LabelEntry)cursor.Next()).Label;
				// This is checked before advancing, so it is true only for the final entry.
				bool isLast = !cursor.HasNext();
				double width = current.Aj2A;
				double height = current.Vj2V;
				// Negative offsets from the preferences are clamped to zero.
				double offset = Math.Max(0.0, current.mj2H.ejf0());
				int placer = this.GetPlacement(current, side);
				double labelX;
				double labelY;
				// Each direction sets the label a distance beyond one bound of the shape and
				// aligns it along the other axis by the placer code. Example for 0: with il9q() at
				// 100, height 20, distance 5 and gap 2, labelY is 75 and the cursor y is 73.
				switch (direction)
				{
				case 0:
					labelY = shape.il9q() - height - distance;
					labelX = (placer == 3) ? (x - width - offset) : ((placer == 2) ? (x + offset) : (x - width * 0.5));
					y = shape.il9q() - height - distance - gap;
					shape.flpK(x, y);
					break;
				case 1:
					labelX = shape.Nl9h() + distance;
					labelY = (placer == 0) ? (y - height - offset) : ((placer == 1) ? (y + offset) : (y - height * 0.5));
					x = shape.Nl9h() + width + distance + gap;
					shape.flpK(x, y);
					break;
				case 2:
					labelY = shape.Fl9G() + distance;
					labelX = (placer == 2) ? (x + offset) : ((placer == 3) ? (x - width - offset) : (x - width * 0.5));
					y = shape.Fl9G() + height + distance + gap;
					shape.flpK(x, y);
					break;
				case 3:
					labelX = shape.kl9A() - width - distance;
					labelY = (placer == 1) ? (y + offset) : ((placer == 0) ? (y - height - offset) : (y - height * 0.5));
					x = shape.kl9A() - width - distance - gap;
					shape.flpK(x, y);
					break;
				default:
					throw new InvalidOperationException("Should not reach");
				}
				// The label position is stored relative to the node box. The box copy is then
				// shifted back to absolute coordinates before it is added to the shape.
				current.Hje1(labelX - nodeBox.X, labelY - nodeBox.Y);
				nhmK box = new nhmK(current.zj8T);
				box.MjaF(nodeBox.X, nodeBox.Y);
				shape.b(box);
				// The last box is added again, shifted outward by distance, so the shape keeps a
				// margin beyond the outermost label. The cursor moves by the same amount.
				if (isLast)
				{
					double dx = 0.0;
					double dy = 0.0;
					switch (direction)
					{
					case 0:
						dy = -distance;
						break;
					case 1:
						dx = distance;
						break;
					case 2:
						dy = distance;
						break;
					case 3:
						dx = -distance;
						break;
					}
					box.MjaF(dx, dy);
					shape.b(box);
					x += dx;
					y += dy;
				}
			}
			shape.Mlpt(startX, startY, x, y);
		}

		internal virtual void a(IlmA.nlpX shape, sbyte direction, double distance, NAB6 labelPlacer, bool finish, IDataProvider labelData, XqXT edgeInfo)
		{
			zaldaNia.Algorithms.Edge edge = this.node.CApn;
			if (edge == null || labelData == null)
			{
				return;
			}
			Lqf3 labels = new Lqf3();
			// Labels of every edge yielded by mApB(null) are merged. Null arrays are skipped.
			fqJR edges = this.node.mApB(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge inEdge = edges.SjnK;
				YlAN[] edgeLabels = (YlAN[])labelData.Get(inEdge);
				if (edgeLabels != null)
				{
					labels.ro(Mqfm.a((Array)edgeLabels));
				}
				edges.fj57();
			}
			if (labels.rr())
			{
				return;
			}
			if (labels.get_Count() == 1 && ((YlAN)labels.get_Item(0)).Aj2A == 0.0)
			{
				return;
			}
			if (direction < 0)
			{
				Jlly jlly = Jlly.QlhH(this.graph, edge);
				if (jlly == null)
				{
					jlly = Jlly.Create(0, false);
				}
				sbyte placement = (sbyte)jlly.BjIn();
				switch (placement)
				{
				case 2:
					direction = 2;
					break;
				case 4:
					direction = 1;
					break;
				case 8:
					direction = 3;
					break;
				default:
					direction = 0;
					break;
				}
			}
			double x = shape.wlpy();
			double y = shape.tlp4();
			double startX = x;
			double startY = y;
			eAYX nodeBox = this.graph.yj2l(this.node);
			hqSe side = this.GetSide(edge, direction, edgeInfo);
			qqOh entries = new qqOh();
			for (int i = 0; i < labels.get_Count(); i++)
			{
				YlAN label = (YlAN)labels.get_Item(i);
				labelPlacer.cjMW(this.graph, label, side);
				if (label.zj8T.Aj2A > 0.0 && label.zj8T.Vj2V > 0.0)
				{
					entries.Add(new wATn.LabelEntry(label, i, edgeInfo.GetBool(edge)));
				}
			}
			entries.SqO5();
			IIterator cursor = entries.b();
			while (cursor.HasNext())
			{
				YlAN current = ((wATn.LabelEntry)cursor.Next()).Label;
				bool isLast = !cursor.HasNext();
				double width = current.Aj2A;
				double height = current.Vj2V;
				double offset = Math.Max(0.0, current.mj2H.ejf0());
				int placer = this.GetPlacement(current, side);
				double labelX;
				double labelY;
				switch (direction)
				{
				case 0:
					labelY = shape.il9q() - height - distance;
					labelX = (placer == 3) ? (x - width - offset) : ((placer == 2) ? (x + offset) : (x - width * 0.5));
					// Unlike the first overload, no gap is added and shape.flpK is not called for
					// each label.
					y = shape.il9q() - height - distance;
					break;
				case 1:
					labelX = shape.Nl9h() + distance;
					labelY = (placer == 0) ? (y - height - offset) : ((placer == 1) ? (y + offset) : (y - height * 0.5));
					x = shape.Nl9h() + width + distance;
					break;
				case 2:
					labelY = shape.Fl9G() + distance;
					labelX = (placer == 2) ? (x + offset) : ((placer == 3) ? (x - width - offset) : (x - width * 0.5));
					y = shape.Fl9G() + height + distance;
					break;
				case 3:
					labelX = shape.kl9A() - width - distance;
					labelY = (placer == 1) ? (y + offset) : ((placer == 0) ? (y - height - offset) : (y - height * 0.5));
					x = shape.kl9A() - width - distance;
					break;
				default:
					throw new InvalidOperationException("Should not reach");
				}
				current.Hje1(labelX - nodeBox.X, labelY - nodeBox.Y);
				nhmK box = new nhmK(current.zj8T);
				box.MjaF(nodeBox.X, nodeBox.Y);
				shape.b(box);
				if (isLast)
				{
					double dx = 0.0;
					double dy = 0.0;
					switch (direction)
					{
					case 1:
						dx = distance;
						break;
					case 2:
						dy = distance;
						break;
					case 3:
						dx = -distance;
						break;
					// Any other direction is treated like 0 here, because the earlier switch
					// already rejects unknown directions.
					default:
						dy = -distance;
						break;
					}
					box.MjaF(dx, dy);
					shape.b(box);
					x += dx;
					y += dy;
				}
			}
			// Without finish, the labels are added but the shape's cursor and start/end points
			// stay unchanged.
			if (finish)
			{
				shape.flpK(x, y);
				shape.Mlpt(startX, startY, x, y);
			}
		}

		/// <summary>
		/// A reversed edge swaps the side. For example, direction 1 gives Left, or Right when the
		/// edge is reversed. An unknown direction throws.
		/// </summary>
		private hqSe GetSide(zaldaNia.Algorithms.Edge edge, sbyte direction, XqXT edgeInfo)
		{
			bool reversed = edgeInfo.GetBool(edge);
			switch (direction)
			{
			case 0:
				return reversed ? hqSe.cqSx : hqSe.nqSg;
			case 1:
				return reversed ? hqSe.Right : hqSe.Left;
			case 2:
				return reversed ? hqSe.nqSg : hqSe.cqSx;
			case 3:
				return reversed ? hqSe.Left : hqSe.Right;
			default:
				throw new InvalidOperationException("Unknown node placer direction " + direction.ToString());
			}
		}

		/// <summary>
		/// Returns 3 or 2 to select the x alignment used by directions 0 and 2. It returns 0 or 1
		/// to select the y alignment used by directions 1 and 3, and 4 to center. The rules are
		/// tested in order and the first match wins. For example, Jjf8 with side cqSx and Ujfc
		/// gives 3.
		/// </summary>
		private int GetPlacement(YlAN label, hqSe side)
		{
			YlRY preferences = label.mj2H;
			if (preferences.Ljfx())
			{
				return 4;
			}
			bool horizontal = side == hqSe.Left || side == hqSe.Right;
			bool vertical = side == hqSe.cqSx || side == hqSe.nqSg;
			if (preferences.Jjf8() && side == hqSe.cqSx && preferences.Ujfc())
			{
				return 3;
			}
			if (preferences.Jjf8() && side == hqSe.nqSg && preferences.Gjf5())
			{
				return 3;
			}
			if (preferences.Ejff() && vertical && preferences.Ujfc())
			{
				return 3;
			}
			if (preferences.yjfZ() && vertical && preferences.Ujfc())
			{
				return 3;
			}
			if (preferences.Jjf8() && side == hqSe.cqSx && preferences.Gjf5())
			{
				return 2;
			}
			if (preferences.Jjf8() && side == hqSe.nqSg && preferences.Ujfc())
			{
				return 2;
			}
			if (preferences.Ejff() && vertical && preferences.Gjf5())
			{
				return 2;
			}
			if (preferences.yjfZ() && vertical && preferences.Gjf5())
			{
				return 2;
			}
			if (preferences.Jjf8() && side == hqSe.Left && preferences.Gjf5())
			{
				return 0;
			}
			if (preferences.Jjf8() && side == hqSe.Right && preferences.Ujfc())
			{
				return 0;
			}
			if (preferences.Ejff() && horizontal && preferences.Ujfc())
			{
				return 0;
			}
			if (preferences.yjfZ() && horizontal && preferences.Gjf5())
			{
				return 0;
			}
			if (preferences.Jjf8() && side == hqSe.Left && preferences.Ujfc())
			{
				return 1;
			}
			if (preferences.Jjf8() && side == hqSe.Right && preferences.Gjf5())
			{
				return 1;
			}
			if (preferences.Ejff() && horizontal && preferences.Gjf5())
			{
				return 1;
			}
			if (preferences.yjfZ() && horizontal && preferences.Ujfc())
			{
				return 1;
			}
			return 4;
		}

		internal virtual void a(IlmA.nlpX shape, IDataProvider labelData)
		{
			eAYX nodeBox = this.graph.yj2l(this.node);
			if (labelData != null)
			{
				YlAN[] labels = (YlAN[])labelData.Get(this.node);
				if (labels != null)
				{
					// Node label boxes are stored relative to the node's centre, so they are
					// offset by it.
					double centerX = nodeBox.X + nodeBox.Aj2A / 2.0;
					double centerY = nodeBox.Y + nodeBox.Vj2V / 2.0;
					for (int i = 0; i < labels.Length; i++)
					{
						YlAN label = labels[i];
						if (label.zj8T.Aj2A > 0.0 && label.zj8T.Vj2V > 0.0)
						{
							vAxE box = label.zj8T.Oje4;
							shape.mlpL(box.BAxN + centerX, box.cAx7 + centerY, box.EhmX, box.rhmJ);
						}
					}
				}
			}
		}

		internal virtual void b(IlmA.nlpX shape, IDataProvider insetData)
		{
			Wlql insets = this.GetInsets(insetData);
			if (insets != null)
			{
				vAxE box = this.graph.QjaU(this.node);
				// The node box is grown by each inset on its own side.
				shape.mlpL(box.X - insets.plqu, box.Y - insets.ilqY, box.Width + insets.plqu + insets.ilqO, box.Height + insets.ilqY + insets.Mlq3);
			}
		}

		/// <summary>
		/// Falls back to Wlql.Alqj when there is no data, or when the entry for the node is null.
		/// </summary>
		private Wlql GetInsets(IDataProvider insetData)
		{
			if (insetData != null)
			{
				Wlql insets = (Wlql)insetData.Get(this.node);
				if (insets != null)
				{
					return insets;
				}
			}
			return Wlql.Alqj;
		}

		private sealed class LabelEntry : IComparable
		{
			internal YlAN Label;

			internal int Index;

			private bool reversed;

			internal LabelEntry(YlAN label, int index, bool reversed)
			{
				this.Label = label;
				this.Index = index;
				this.reversed = reversed;
			}

			/// <summary>
			/// The rank is -1 for Sjfb, 0 for sjfe, and 1 otherwise. Both ranks are negated when
			/// this entry's edge is reversed. Example: Sjfb against neither gives -2, or 2 when
			/// reversed.
			/// </summary>
			public int CompareTo(object obj)
			{
				wATn.LabelEntry other = (wATn.LabelEntry)obj;
				YlRY preferences = this.Label.mj2H;
				YlRY otherPreferences = other.Label.mj2H;
				int rank = preferences.Sjfb() ? -1 : (preferences.sjfe() ? 0 : 1);
				if (this.reversed)
				{
					rank *= -1;
				}
				int otherRank = otherPreferences.Sjfb() ? -1 : (otherPreferences.sjfe() ? 0 : 1);
				if (this.reversed)
				{
					otherRank *= -1;
				}
				return rank - otherRank;
			}
		}
	}
}
