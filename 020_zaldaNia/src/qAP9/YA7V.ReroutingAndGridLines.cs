/*
 * Reroutes edges with crossings and splits routing nodes into copies, one per group of adjacent
 * channels. ad scores the selected edges by their crossings with lower-priority segments and picks
 * the worst ones. ac marks those edges, plus the edges at their d()-flagged endpoints, and
 * installs that marking as the provider under key r(). It then reruns the routing steps with mode
 * bA7p set to 1 and restores the previous provider and mode. The remaining methods back the path
 * search: node splitting, channel-width and path helpers, a fallback orthogonal route, descriptor
 * lookup by position, and grid-line counting that penalises channels too narrow for their edges.
 */
using System;
using System.Collections.Generic;
using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	internal partial class YA7V : nAvr
	{
		/// <summary>
		/// Splits node's edges, sorted by DAcT, into consecutive groups. Every group except the one
		/// that reaches target moves to a new copy of node that shares node's descriptor. The
		/// copies are chained by edges costing BAkn, and every copy maps to node in copies. Nothing
		/// happens when node has no descriptor or is already in copies.
		/// </summary>
		internal virtual void a(rAp6 node, rAp6 target, NqCc copies, rAp6 reference, rAp6 sink, XqXT edgeCosts)
		{
			aAgi nodeInfo = (aAgi)wA7k.Get(node);
			_ = (aAgi)wA7k.Get(target);
			if (nodeInfo == null || copies.Get(node) != null)
			{
				return;
			}

			IComparer<object> comparer = new YA7V.DAcT(this, node, reference, nodeInfo);
			// A shared buffer from a(int), sized by EApx(); only the first edgeCount entries are
			// sorted and read.
			Edge[] edges = this.a(node.EApx());
			int edgeCount = 0;
			for (Edge edge = node.CApn; edge != null; edge = edge.cAyg)
			{
				edges[edgeCount++] = edge;
			}
			for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
			{
				edges[edgeCount++] = edge;
			}
			Mqfm.b((Array)edges, 0, edgeCount, comparer);

			rAp6 previousCopy = null;
			int firstUnassigned = 0;
			bool containsTarget = false;
			for (int i = 0; i < edgeCount; i++)
			{
				rAp6 opposite = edges[i].jAye(node);
				aAgi currentInfo = (aAgi)wA7k.Get(opposite);
				// A group closes in three cases. The first is the last edge. The second is a gap
				// above 0.01 between this interval's v and the next interval's u: v 20 with a next
				// u of 20.005 keeps the group open, while a next u of 25 closes it. The third is a
				// next descriptor with TAgd that overlaps node's interval between zAgx and VAgg
				// and whose vAkW parent is neither the source nor the target node.
				bool closeGroup = i == edgeCount - 1;
				if (!closeGroup)
				{
					aAgi nextInfo = (aAgi)wA7k.Get(edges[i + 1].jAye(node));
					if (nextInfo != null)
					{
						if (currentInfo != null && nextInfo.u() - currentInfo.v() > 0.01)
						{
							closeGroup = true;
						}
						if (nextInfo.TAgd && nodeInfo.u() < nextInfo.VAgg && nodeInfo.v() > nextInfo.zAgx)
						{
							rAp6 parent = (rAp6)vAkW[nextInfo];
							if (parent != null && parent != vA7E && parent != rA7e)
							{
								closeGroup = true;
							}
						}
					}
				}
				if (opposite == target)
				{
					containsTarget = true;
				}
				if (!closeGroup)
				{
					continue;
				}

				rAp6 copy;
				// The group that holds target stays on node itself, so the running search keeps
				// its state there.
				if (containsTarget)
				{
					copy = node;
					copies.Set(copy, node);
				}
				else
				{
					copy = rAkD.a();
					wA7k.Set(copy, nodeInfo);
					copies.Set(copy, node);
					// A new copy starts UNVISITED with infinite forward and backward distances,
					// like a node the search has not reached.
					bAkw.SetInt(copy, 0);
					oAkZ.SetDouble(copy, double.PositiveInfinity);
					hAky.SetDouble(copy, double.PositiveInfinity);
					// Moves every edge from firstUnassigned up to i onto the copy, replacing the
					// node end and keeping the edge direction.
					while (firstUnassigned <= i)
					{
						Edge edge = edges[firstUnassigned++];
						if (edge.Source != node)
						{
							FA7v.xjbG(edge, edge.Source, copy);
						}
						else
						{
							FA7v.xjbG(edge, copy, edge.Target);
						}
					}
				}

				firstUnassigned = i + 1;
				if (previousCopy != null)
				{
					Edge link = rAkD.a(previousCopy, copy);
					edgeCosts.SetDouble(link, BAkn);
				}
				previousCopy = copy;
				containsTarget = false;
			}
		}

		/// <summary>
		/// Does nothing when ad selects no edge. The provider under r() and the mode bA7p are
		/// restored only after LjN3, v, x and AA7j have run, so those steps see only the marked
		/// edges.
		/// </summary>
		internal virtual void ac()
		{
			Phhn selected = ad();
			if (selected.kqOp())
			{
				return;
			}

			XqXT marked = PA7m.Cjb0();
			fqJR selectedCursor = selected.thhs();
			while (selectedCursor.vj5N())
			{
				Edge edge = selectedCursor.SjnK;
				marked.SetBool(edge, true);
				if (IAkk && !hAkX.GetBool(edge))
				{
					this.a(edge, PA7m);
				}
				selectedCursor.fj57();
			}

			fqJR edgeCursor = selected.thhs();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				// When an edge's endpoint has a LAMu value, all edges at that endpoint are marked
				// too and get rerouted with it.
				if (d(edge.Source))
				{
					for (fqJR sourceEdges = edge.Source.QApv(); sourceEdges.vj5N(); sourceEdges.fj57())
					{
						marked.SetBool(sourceEdges.SjnK, true);
					}
				}
				if (d(edge.Target))
				{
					for (fqJR targetEdges = edge.Target.QApv(); targetEdges.vj5N(); targetEdges.fj57())
					{
						marked.SetBool(targetEdges.SjnK, true);
					}
				}
				edgeCursor.fj57();
			}

			object key = r();
			IDataProvider previousData = PA7m.ijb7(key);
			sbyte previousMode = bA7p;
			bA7p = 1;
			PA7m.ujeh(key, marked);
			LjN3();
			v();
			x();
			AA7j();
			// Removes the temporary provider, puts back the earlier one if there was one, and
			// releases the marking map through Fjbv.
			bA7p = previousMode;
			PA7m.Ijbk(key);
			if (previousData != null)
			{
				PA7m.ujeh(key, previousData);
			}
			PA7m.Fjbv(marked);
		}

		/// <summary>
		/// Takes each edge selected under r() and charges every proper crossing between two of
		/// their segments to the edge whose group has the lower HANA. It then sorts the edges by
		/// that count, highest first, and returns edges from the top until it meets a count of zero
		/// or passes the limit.
		/// </summary>
		internal virtual Phhn ad()
		{
			int[] crossingCounts = new int[PA7m.E];
			IDataProvider selectedEdges = PA7m.ijb7(r());
			int remaining = lA7B.Count;
			Edge[] candidates = new Edge[remaining];
			// Fills candidates from the last slot down to index 0.
			for (fqJR cursor = PA7m.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				if (selectedEdges.GetBool(cursor.SjnK))
				{
					candidates[--remaining] = cursor.SjnK;
				}
			}

			IList<object> verticalSegments = new Lqf3(PA7m.E);
			IList<object> horizontalSegments = new Lqf3(PA7m.E);
			for (int i = 0; i < candidates.Length; i++)
			{
				Edge edge = candidates[i];
				qqOh path = PA7m.njav(edge);
				fhpl point = (fhpl)path.NqOT();
				fhpl neighbor = (fhpl)path.AqOs;
				eAYX box = PA7m.OjLx(edge.Target);
				// The end point moves onto the side of the node box that faces its neighbouring
				// bend. For box X 100, width 40 and a neighbour at x 150, the point's x becomes
				// 140. Only the first matching case applies.
				if (neighbor.rhp3 < box.X)
				{
					point = new fhpl(box.X, point.LhpO);
				}
				else if (neighbor.rhp3 > box.X + box.Aj2A)
				{
					point = new fhpl(box.X + box.Aj2A, point.LhpO);
				}
				else if (neighbor.LhpO < box.Y)
				{
					point = new fhpl(point.rhp3, box.Y);
				}
				else if (neighbor.LhpO > box.Y + box.Vj2V)
				{
					point = new fhpl(point.rhp3, box.Y + box.Vj2V);
				}
				path.Add(point);

				point = (fhpl)path.WqO9();
				neighbor = (fhpl)path.HqOL;
				box = PA7m.OjLx(edge.Source);
				if (neighbor.rhp3 < box.X)
				{
					point = new fhpl(box.X, point.LhpO);
				}
				else if (neighbor.rhp3 > box.X + box.Aj2A)
				{
					point = new fhpl(box.X + box.Aj2A, point.LhpO);
				}
				else if (neighbor.LhpO < box.Y)
				{
					point = new fhpl(point.rhp3, box.Y);
				}
				else if (neighbor.LhpO > box.Y + box.Vj2V)
				{
					point = new fhpl(point.rhp3, box.Y + box.Vj2V);
				}

				// Consumes path into consecutive segments. End points whose x values differ by
				// less than 0.01 make a vertical segment; anything else is horizontal.
				while (!path.kqOp())
				{
					neighbor = (fhpl)path.WqO9();
					YA7V.SAcb segment = new YA7V.SAcb(point, neighbor, edge);
					if (Math.Abs(point.rhp3 - neighbor.rhp3) < 0.01)
					{
						verticalSegments.Add(segment);
					}
					else
					{
						horizontalSegments.Add(segment);
					}
					point = neighbor;
				}
			}

			IComparer<object> comparer = new YA7V.kAcE();
			Eqfc.a(horizontalSegments, comparer);
			YA7V.SAcb lowerKey = new YA7V.SAcb(null, null, null);
			YA7V.SAcb upperKey = new YA7V.SAcb(null, null, null);
			for (int i = 0; i < verticalSegments.Count; i++)
			{
				YA7V.SAcb vertical = (YA7V.SAcb)verticalSegments[i];
				int verticalPriority = ((TAMn)pA7d.Get(vertical.dAcN)).HANA;
				double x = vertical.CAci.rhp3;
				double minY, maxY;
				if (vertical.CAci.LhpO < vertical.rAcM.LhpO)
				{
					minY = vertical.CAci.LhpO;
					maxY = vertical.rAcM.LhpO;
					lowerKey.CAci = vertical.CAci;
					upperKey.CAci = vertical.rAcM;
				}
				else
				{
					minY = vertical.rAcM.LhpO;
					maxY = vertical.CAci.LhpO;
					lowerKey.CAci = vertical.rAcM;
					upperKey.CAci = vertical.CAci;
				}

				// A binary search on y finds the horizontals that lie between the vertical's ends.
				// A negative result -(p)-1 is turned into the insertion point p.
				int from = Eqfc.a(horizontalSegments, (object)lowerKey, comparer);
				if (from < 0)
				{
					from = -from - 1;
				}
				int to = Eqfc.a(horizontalSegments, (object)upperKey, comparer);
				if (to < 0)
				{
					to = -to - 1;
				}

				for (int k = from; k < to; k++)
				{
					YA7V.SAcb horizontal = (YA7V.SAcb)horizontalSegments[k];
					// Only strict interior crossings count: a horizontal at minY or maxY, or one
					// that ends at x, is skipped.
					if (horizontal.CAci.LhpO <= minY || horizontal.CAci.LhpO >= maxY)
					{
						continue;
					}
					double left = horizontal.CAci.rhp3;
					double right = horizontal.rAcM.rhp3;
					if (left > right)
					{
						right = horizontal.CAci.rhp3;
						left = horizontal.rAcM.rhp3;
					}
					if (!(left < x) || !(right > x))
					{
						continue;
					}
					int horizontalPriority = ((TAMn)pA7d.Get(horizontal.dAcN)).HANA;
					// The edge with the smaller HANA gets the crossing, so 3 against 1 adds one to
					// the horizontal edge. Equal HANA values count for neither edge.
					if (verticalPriority > horizontalPriority)
					{
						crossingCounts[horizontal.dAcN.nAyb()]++;
					}
					else if (verticalPriority < horizontalPriority)
					{
						crossingCounts[vertical.dAcN.nAyb()]++;
					}
				}
			}

			Mqfm.a((Array)candidates, (IComparer<object>)new YA7V.OAce(crossingCounts));
			Phhn result = new Phhn();
			// The limit is 10 percent of E but at least 5, so E 200 gives 20 and E 30 gives 5.
			// Because the check is Count > limit, one more than floor(limit) edges can be taken,
			// for example 6 when the limit is 5.
			double limit = Math.Max(0.1 * PA7m.E, 5d);
			for (int i = 0; i < candidates.Length; i++)
			{
				Edge edge = candidates[i];
				if (crossingCounts[edge.nAyb()] == 0 || result.Count > limit)
				{
					break;
				}
				result.Add(edge);
			}
			return result;
		}

		/// <summary>
		/// Returns the largest extent, along node's axis as given by y(), of the descriptors at
		/// node's neighbours. Edges where gAy7() holds and neighbours without a descriptor are
		/// skipped, and the result is 0 when none are left. node itself must have a descriptor.
		/// </summary>
		private double a(rAp6 node)
		{
			double maximum = 0d;
			bool vertical = ((aAgi)wA7k.Get(node)).y();
			for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
			{
				if (edge.gAy7())
				{
					continue;
				}
				aAgi info = (aAgi)wA7k.Get(edge.jAye(node));
				if (info != null)
				{
					double extent = vertical ? info.OAgN.LhpO - info.eAgM.LhpO : info.OAgN.rhp3 - info.eAgM.rhp3;
					if (extent > maximum)
					{
						maximum = extent;
					}
				}
			}
			for (Edge edge = node.CApn; edge != null; edge = edge.cAyg)
			{
				if (edge.gAy7())
				{
					continue;
				}
				aAgi info = (aAgi)wA7k.Get(edge.jAye(node));
				if (info == null)
				{
					continue;
				}
				double extent = vertical ? info.OAgN.LhpO - info.eAgM.LhpO : info.OAgN.rhp3 - info.eAgM.rhp3;
				if (extent > maximum)
				{
					maximum = extent;
				}
			}
			return maximum;
		}

		/// <summary>
		/// Joins two predecessor chains. The forward chain mAkI is followed from middle back to
		/// start and then reversed; the backward chain wAkf is followed from middle to end. The
		/// result lists the edges in order from start to end.
		/// </summary>
		private Phhn a(rAp6 start, rAp6 middle, rAp6 end)
		{
			rAp6 current;
			Edge edge;
			Phhn path = new Phhn();

			current = middle;
			while (current != start)
			{
				edge = (Edge)mAkI.Get(current);
				path.Add(edge);
				current = edge.jAye(current);
			}
			path.LqOx();

			current = middle;
			while (current != end)
			{
				edge = (Edge)wAkf.Get(current);
				path.Add(edge);
				current = edge.jAye(current);
			}

			return path;
		}

		/// <summary>
		/// Sets a plain orthogonal route. For gAy7 edges it leaves source's box above or below at a
		/// distance of max(10, lA70), crosses over, and enters target from the side its end point
		/// is on. Other edges get one bend at (source x, target y) when the end points share
		/// neither coordinate, so (0,0) to (50,30) bends at (0,30).
		/// </summary>
		private void b(Edge edge)
		{
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			qqOh points = new qqOh();
			fhpl sourcePoint = PA7m.ajbS(edge);
			fhpl targetPoint = PA7m.wjaN(edge);
			points.Add(sourcePoint);
			if (edge.gAy7())
			{
				double distance = Math.Max(10d, lA70);
				eAYX box = PA7m.OjLx(source);
				double y = sourcePoint.LhpO > PA7m.EjKF(source) ? box.Y + box.Vj2V + distance : box.Y - distance;
				box = PA7m.OjLx(target);
				double x = targetPoint.rhp3 > PA7m.ajKU(target) ? box.X + box.Aj2A + distance : box.X - distance;
				points.Add(new fhpl(sourcePoint.rhp3, y));
				points.Add(new fhpl(x, y));
				points.Add(new fhpl(x, targetPoint.LhpO));
			}
			else if (sourcePoint.rhp3 != targetPoint.rhp3 && sourcePoint.LhpO != targetPoint.LhpO)
			{
				points.Add(new fhpl(sourcePoint.rhp3, targetPoint.LhpO));
			}
			points.Add(targetPoint);
			PA7m.HjaB(edge, points);
		}

		/// <summary>
		/// Finds the descriptor of node on side 1, 4, 2 or 8 whose interval holds position. The
		/// first match in the main list wins. Otherwise it takes, from the fallback list, the
		/// containing descriptor whose w() is closest to node's centre coordinate, with later ones
		/// winning ties. Returns null when no descriptor contains position.
		/// </summary>
		private aAgi a(rAp6 node, double position, sbyte side)
		{
			qqOh candidates = null;
			qqOh fallbacks = null;
			double center = 0d;
			double bestDistance = 0d;
			bool found = false;
			aAgi info;
			aAgi result = null;
			vANU data = (vANU)pA7M.Get(node);

			switch (side)
			{
				case 1:
					candidates = data.dANF;
					fallbacks = data.PANT;
					center = PA7m.rjaO(node);
					break;
				case 4:
					candidates = data.AANE;
					fallbacks = data.RANe;
					center = PA7m.nja3(node);
					break;
				case 2:
					candidates = data.uAN0;
					fallbacks = data.PAN6;
					center = PA7m.rjaO(node);
					break;
				case 8:
					candidates = data.XANv;
					fallbacks = data.fANB;
					center = PA7m.nja3(node);
					break;
			}

			for (WVYw cursor = candidates.Cursor(); cursor.vj5N() && !found; cursor.fj57())
			{
				info = (aAgi)cursor.sj55;
				if (position >= info.u() && position <= info.v())
				{
					result = info;
					found = true;
				}
			}

			bestDistance = double.MaxValue;
			if (found)
			{
				return result;
			}

			for (WVYw cursor = fallbacks.Cursor(); cursor.vj5N(); cursor.fj57())
			{
				info = (aAgi)cursor.sj55;
				if (position >= info.u() && position <= info.v() && Math.Abs(center - info.w()) <= bestDistance)
				{
					bestDistance = Math.Abs(center - info.w());
					result = info;
				}
			}

			return result;
		}

		/// <summary>
		/// Lists the grid lines with spacing iA7T, anchored at LA7U, that fall in [from, to). With
		/// origin 0, spacing 10, from 13 and to 40, the first line moves from 10 to 20 and the last
		/// from 40 to 30, giving 20 and 30. From 13 to 20 gives no line.
		/// </summary>
		private qqOh a(double from, double to, bool horizontal)
		{
			qqOh lines = null;
			double origin = horizontal ? LA7U.rhp3 : LA7U.LhpO;

			double first = gqw7.a(Math.Floor((from - origin) / iA7T)) * iA7T + origin;
			if (first < from)
			{
				first += iA7T;
			}
			double last = gqw7.a(Math.Floor((to - origin) / iA7T)) * iA7T + origin;
			if (last >= to)
			{
				last -= iA7T;
			}

			if (first >= from && last < to)
			{
				lines = new qqOh();
				for (double line = first; line <= last; line += iA7T)
				{
					lines.Add((object)line);
				}
			}

			return lines;
		}

		private qqOh JA73(aAgi info)
		{
			return this.a(info.u(), info.v(), info.y());
		}

		/// <summary>
		/// Counts the grid lines in the descriptor's interval that have a channel segment within
		/// 0.5 of them. Each line is removed once hit, so it is counted at most once.
		/// </summary>
		private int qA7O(aAgi info)
		{
			int count = 0;
			hAg9 channel = (hAg9)(object)info;
			if (channel.GjMK())
			{
				qqOh lines = JA73(info);
				if (lines != null)
				{
					for (WVYw segments = channel.l().Cursor(); segments.vj5N() && !lines.kqOp(); segments.fj57())
					{
						double position = ((hAg9.FAg5)segments.sj55).WAgW;
						for (WVYw cursor = lines.Cursor(); cursor.vj5N(); cursor.fj57())
						{
							double line = gqw7.f((IConvertible)(double?)cursor.sj55);
							if (Math.Abs(position - line) <= 0.5)
							{
								lines.GqON(cursor);
								count++;
							}
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Counts the grid multiples of iA7T in [from, to), without using LA7U. With spacing 10, 13
		/// to 40 gives 4 - 1 - 1 = 2, and 10 to 40 gives 4 - 1 + 1 - 1 = 3.
		/// </summary>
		private int a(double from, double to)
		{
			int correction = 0;
			double first = Math.Floor(from / iA7T);
			if (from - first * iA7T == 0d)
			{
				correction++;
			}
			double last = Math.Floor(to / iA7T);
			if (to - last * iA7T == 0d)
			{
				correction--;
			}
			return gqw7.a(last - first) + correction;
		}

		/// <summary>
		/// Checks the capacity of the channels along the list and returns false when the list is
		/// empty or any checked channel is too tight. End channels with TAgd are skipped, as are
		/// the ends the flags name. Each tight channel sets rA7N to 100 on all edges at its node
		/// and, when uAku is set, flags that node in BA7x.
		/// </summary>
		private bool a(qqOh channels, bool skipFirst, bool skipLast)
		{
			if (channels.kqOp())
			{
				return false;
			}

			aAgi info = (aAgi)channels.HqOL;
			if (info.TAgd)
			{
				skipFirst = true;
			}
			info = (aAgi)channels.AqOs;
			if (info.TAgd)
			{
				skipLast = true;
			}

			bool result = true;
			int start = skipFirst ? 1 : 0;
			int end = channels.Count - (skipLast ? 1 : 0);
			rAp6 node;

			if (!eA79)
			{
				// Without the grid (eA79 false), a channel narrower than 2 * kA76 is penalised
				// when it is also narrower than kA76 + 1, or when a(channels, minimalWidth, i)
				// fails. With kA76 5 the thresholds are 10 and 6, so width 5.5 is penalised
				// outright and width 8 depends on that check.
				double minimalWidth = 2d * kA76;
				for (int i = start; i < end; i++)
				{
					info = (aAgi)channels.nqO0(i);
					if (info == null)
					{
						continue;
					}
					node = (rAp6)BA77.Get(info);
					if (!(info.q() < minimalWidth))
					{
						continue;
					}
					if (info.q() < kA76 + 1d || !this.a(channels, minimalWidth, i))
					{
						for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
						{
							rA7N.SetDouble(edges.SjnK, 100d);
						}
						if (uAku)
						{
							BA7x.SetBool(node, true);
						}
						result = false;
					}
				}
			}
			else
			{
				for (int i = start; i < end; i++)
				{
					info = (aAgi)channels.nqO0(i);
					if (info == null)
					{
						continue;
					}
					node = (rAp6)BA77.Get(info);
					// With the grid, a channel is penalised when its grid-line count minus its
					// occupied lines is below 1, that is, when no free line is left.
					if (this.a(info.u(), info.v()) - qA7O(info) >= 1)
					{
						continue;
					}
					for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
					{
						rA7N.SetDouble(edges.SjnK, 100d);
					}
					if (uAku)
					{
						BA7x.SetBool(node, true);
					}
					result = false;
				}
			}

			return result;
		}
	}
}
