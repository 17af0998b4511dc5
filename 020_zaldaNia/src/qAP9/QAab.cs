/*
 * Splits each flagged edge whose segment info marks only some of its bend segments into a chain of
 * pieces joined by new split nodes, and later merges the pieces back into that edge. The static a
 * that takes layout data builds a TAag per split edge, with one TAaX per run of equally marked
 * segments. Pieces for marked runs carry the fjbI flag. Pieces for unmarked runs keep their old
 * points and get side or detour constraints where they meet a flagged piece. The two-argument a
 * takes back the extra spacing given to flagged pieces, and the three-argument a restores the
 * edge, joins the piece paths, maps help infos back and removes the split nodes. EjN2 and QjNc are
 * a pair: the first detaches the path lists of grouped edges into pendingGroups, and the second
 * puts them back.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class QAab : qAoN
	{
		/// <summary>
		/// Bit values: 1, 2, 4 and 8 equal the codes GetPortSide returns for top, bottom, right and
		/// left, and 255 sets all four bits.
		/// </summary>
		private static readonly lqzF NorthSide = (lqzF)1;
		private static readonly lqzF SouthSide = (lqzF)2;
		private static readonly lqzF EastSide = (lqzF)4;
		private static readonly lqzF WestSide = (lqzF)8;
		private static readonly lqzF AnySide = (lqzF)255;
		private static readonly EdgeRouteStyle ExtraSpacingStyle = (EdgeRouteStyle)1;
		/// <summary>
		/// Slack, in layout units, by which a port may lie off the node border and still get a side
		/// in GetPortSide.
		/// </summary>
		private const double SideTolerance = 0.51;

		/// <summary>
		/// Path lists that EjN2 took out of the DALB map, each with its owner edge appended last.
		/// It is null when the step's edge is its own group.
		/// </summary>
		private Lqf3 pendingGroups;

		/// <summary>
		/// Only acts when the step's edge belongs to a group other than itself. Each other
		/// unflagged edge of that group loses its DALB path list: c() is called on each item, the
		/// map entry is cleared, and the list is kept for QjNc. Resetting pendingGroups first stops
		/// a list from an earlier step from being restored twice.
		/// </summary>
		protected internal override void EjN2(DlNB step)
		{
			Edge edge = step.RYh1();
			eAsJ edgeData = XjNv().Hjkq();
			object group = edgeData.BjeZ(edge);
			pendingGroups = null;
			if (group != (object)edge)
			{
				pendingGroups = new Lqf3();
				LqyC graph = XjNv().XjKM;
				CAMh pathMap = (CAMh)graph.ijb7(bALm.DALB);
				fqJR it = graph.Cjbp();
				while (it.vj5N())
				{
					Edge other = it.SjnK;
					if (edgeData.BjeZ(other) == group && !edgeData.fjbI(other))
					{
						Lqf3 list = (Lqf3)pathMap.Get(other);
						if (list != null)
						{
							for (int i = 0; i < list.get_Count(); i++)
							{
								((MAXY.LAXM)list.get_Item(i)).c();
							}
							pathMap.Set(other, null);
							// The owner edge rides at the end of the list so that QjNc can recover
							// it with rm before walking the items.
							list.Add(other);
							pendingGroups.Add(list);
						}
					}
					it.fj57();
				}
			}
		}

		/// <summary>
		/// Undoes EjN2 and does nothing unless EjN2 saved lists. The appended owner is removed
		/// first, so the a() loop sees only the original items, and then the list is stored again
		/// under that edge.
		/// </summary>
		protected internal override void QjNc(DlNB step)
		{
			if (pendingGroups != null)
			{
				CAMh pathMap = (CAMh)step.XjNv().XjKM.ijb7(bALm.DALB);
				IIterator groupIt = pendingGroups.ri();
				while (groupIt.HasNext())
				{
					Lqf3 list = (Lqf3)groupIt.Next();
					object owner = list.rm(list.get_Count() - 1);
					for (int i = 0; i < list.get_Count(); i++)
					{
						((MAXY.LAXM)list.get_Item(i)).a();
					}
					pathMap.Set(owner, list);
				}
			}
		}

		/// <summary>
		/// Returns one TAag per split edge, or an empty list when nothing was split. That list is
		/// the input both undo overloads of a expect. Indices outside the bend list are ignored, so
		/// a list that holds only out-of-range indices leaves the edge untouched.
		/// </summary>
		internal static Lqf3 a(LqyC graph, bALm layoutData, eAsJ edgeData, XqXT helpEdgeMap)
		{
			Lqf3 result = new Lqf3();
			flHX helpAccessor;
			IDataProvider helpEdgeProvider;
			fqJR edgeIt = new Phhn(graph.Cjbp()).thhs();
			while (edgeIt.vj5N())
			{
				Edge edge = edgeIt.SjnK;
				if (edgeData.fjbI(edge))
				{
					sA54 segmentInfo = layoutData.Fjc3(edge);
					Lqf3 crossingIndices = segmentInfo != null ? segmentInfo.d() : null;
					if (crossingIndices != null && !crossingIndices.rr())
					{
						mhpm bendList = graph.hja6(edge);
						bool noneMarked = true;
						bool[] marked = new bool[bendList.Khp2()];
						IIterator indexIt = crossingIndices.ri();
						while (indexIt.HasNext())
						{
							int? boxedIndex = (int?)indexIt.Next();
							int index = gqw7.b(boxedIndex);
							if (index >= 0 && index < bendList.Khp2())
							{
								marked[index] = true;
								noneMarked = false;
							}
						}
						if (!noneMarked)
						{
							// With every segment marked the edge is not split. Because the target
							// equals the edge here, existing constraints stay as they are, and
							// port bends are only created at an end that has none.
							if (AllTrue(marked))
							{
								if (segmentInfo.a(0) != null)
								{
									CopyPortConstraints(graph, edgeData, edge, edge, edgeData.b(edge), true);
								}
								if (segmentInfo.a(marked.Length - 1) != null)
								{
									CopyPortConstraints(graph, edgeData, edge, edge, edgeData.b(edge), false);
								}
							}
							else
							{
								// Walk with marked = [F,T,T,F]. At index 1 the mark changes, so a
								// piece for segment 0 is cut at a split node from segment 1's
								// mjxT; its run was unmarked, so it keeps its points. At index 3 a
								// flagged piece for segments 1..2 is cut. Index 3 is also the
								// last, so a final unmarked piece for 3..3 runs to the target.
								QAab.TAag dummyInfo = new QAab.TAag(edge);
								result.Add(dummyInfo);
								int segmentIndex = 0;
								int firstIndex = 0;
								rAp6 lastNode = edge.Source;
								ohmq segmentIt = bendList.ShpT();
								while (segmentIt.vj5N())
								{
									AA4F segment = segmentIt.xYv3;
									if (segmentIndex > 0)
									{
										if (marked[segmentIndex] != marked[segmentIndex - 1])
										{
											rAp6 splitNode = edgeData.a(segment.mjxT);
											dummyInfo.SAaW.Add(splitNode);
											Edge dummyEdge = edgeData.b(lastNode, splitNode);
											dummyInfo.nAao.Add(new QAab.TAaX(dummyEdge, firstIndex, segmentIndex - 1));
											edgeData.a(dummyEdge, (object)edge);
											// Each piece starts from a YjbH copy of the original
											// descriptor. Only a piece that starts at the original
											// source inherits its source port and constraints; the
											// others get 0 via OjNS.
											qAKz descriptor = edgeData.b(edge).YjbH();
											if (edge.Source == dummyEdge.Source)
											{
												graph.Ija7(dummyEdge, bendList.UhpB);
												CopyPortConstraints(graph, edgeData, edge, dummyEdge, descriptor, true);
											}
											else
											{
												descriptor.OjNS(0d);
											}
											descriptor.IjNQ(0d);
											descriptor.Ej75 = null;
											edgeData.b(dummyEdge, descriptor);
											// A mark on the current segment means the run just
											// closed was unmarked, so that piece is unflagged and
											// gets its old points.
											if (marked[segmentIndex])
											{
												edgeData.e(dummyEdge, false);
												ApplySegmentBends(graph, dummyEdge, bendList, firstIndex, segmentIndex);
											}
											else
											{
												edgeData.e(dummyEdge, true);
											}
											lastNode = splitNode;
											firstIndex = segmentIndex;
										}
										// The last piece always ends at the original target and
										// inherits the target port and constraints. It covers
										// segments firstIndex through the last one.
										if (segmentIndex == bendList.Khp2() - 1)
										{
											Edge lastEdge = edgeData.b(lastNode, edge.Target);
											edgeData.a(lastEdge, (object)edge);
											graph.djak(lastEdge, bendList.ihpe);
											if (marked[segmentIndex])
											{
												edgeData.e(lastEdge, true);
											}
											else
											{
												edgeData.e(lastEdge, false);
												// The end index is one past the last segment so that
												// the last segment's end point is included.
												ApplySegmentBends(graph, lastEdge, bendList, firstIndex, segmentIndex + 1);
											}
											qAKz lastDescriptor = edgeData.b(edge).YjbH();
											if (edge.Source == lastEdge.Source)
											{
												graph.Ija7(lastEdge, bendList.UhpB);
												CopyPortConstraints(graph, edgeData, edge, lastEdge, lastDescriptor, true);
											}
											else
											{
												lastDescriptor.OjNS(0d);
											}
											CopyPortConstraints(graph, edgeData, edge, lastEdge, lastDescriptor, false);
											lastDescriptor.Ej75 = null;
											edgeData.b(lastEdge, lastDescriptor);
											dummyInfo.nAao.Add(new QAab.TAaX(lastEdge, firstIndex, segmentIndex));
										}
									}
									segmentIt.fj57();
									segmentIndex++;
								}
							}
						}
					}
				}
				edgeIt.fj57();
			}
			// Nothing was split, so help data and the provider registration are left alone.
			if (result.rr())
			{
				return result;
			}

			helpAccessor = null;
			helpEdgeProvider = graph.ijb7(DlAc.flAd);
			if (layoutData.yALS)
			{
				// Lookups now check helpEdgeMap, where help edges moved to pieces are stored,
				// before the provider that was registered before.
				graph.ujeh(DlAc.flAd, new ChainedHelpEdgeProvider(helpEdgeMap, helpEdgeProvider));
			}
			IIterator infoIt = result.ri();
			while (infoIt.HasNext())
			{
				QAab.TAag info = (QAab.TAag)infoIt.Next();
				// Help edges are moved when yALS holds, and help infos when it does not and njM3
				// does. The helpAccessor is created at most once per call.
				if (layoutData.Ejkv() || layoutData.njM3())
				{
					sA54 originalSegments = layoutData.Fjc3(info.zAa5);
					if (layoutData.yALS)
					{
						if (helpEdgeProvider != null && helpEdgeProvider.Get(info.zAa5) != null)
						{
							YlAN[] helpEdges = (YlAN[])helpEdgeProvider.Get(info.zAa5);
							if (helpEdges.Length != 0)
							{
								if (helpAccessor == null)
								{
									helpAccessor = VlAI.zlAf(graph);
								}
								TransferHelpEdges(graph, edgeData, helpAccessor, helpEdgeMap, info, helpEdges, originalSegments);
							}
						}
					}
					else if (layoutData.njM3())
					{
						PAYe[] helpInfos = graph.tj2G(info.zAa5);
						if (helpInfos != null && helpInfos.Length != 0)
						{
							if (helpAccessor == null)
							{
								helpAccessor = VlAI.zlAf(graph);
							}
							TransferHelpInfos(graph, (AAEX)originalSegments, helpAccessor, info, helpInfos);
						}
					}
				}
				// xjbP is applied to the original edge after its help data has moved; the
				// three-argument a calls Ajbj on it when merging back.
				graph.xjbP(info.zAa5);
				QAab.TAaX previous = null;
				for (int i = 0; i < info.nAao.get_Count(); i++)
				{
					QAab.TAaX current = (QAab.TAaX)info.nAao.get_Item(i);
					Edge currentEdge = current.GAaJ;
					sA54 segments = layoutData.Fjc3(info.zAa5);
					// Where an unflagged piece meets a flagged one, the flagged end gets
					// constraints: at its source when it follows an unflagged piece, and at its
					// target when an unflagged piece follows. The side comes from the segment info
					// at the boundary segment. Without a side, detour bends around the
					// neighbouring unflagged segment are used.
					if (previous != null)
					{
						if (!edgeData.fjbI(previous.GAaJ) && edgeData.fjbI(currentEdge))
						{
							mhpm previousBends = graph.hja6(previous.GAaJ);
							AA4F lastSegment = previousBends.chp0(previousBends.Khp2() - 1);
							hqSe side = segments.a(current.KAaK);
							Lqf3 bends;
							if (side != null)
							{
								bends = CreateSideBends(side, lastSegment, false, edgeData.b(currentEdge).xj7x.GetGroupNodeCornerDistancePenalty());
							}
							else
							{
								bends = CreateDetourBends(lastSegment, false, edgeData.b(currentEdge));
							}
							edgeData.a(currentEdge, (ICollection<object>)bends, true);
						}
						else if (edgeData.fjbI(previous.GAaJ) && !edgeData.fjbI(currentEdge))
						{
							AA4F firstSegment = graph.hja6(currentEdge).chp0(0);
							hqSe side = segments.a(previous.EAaC);
							Lqf3 bends;
							if (side != null)
							{
								bends = CreateSideBends(side.HqSk, firstSegment, true, edgeData.b(previous.GAaJ).xj7x.GetGroupNodeCornerDistancePenalty());
							}
							else
							{
								bends = CreateDetourBends(firstSegment, true, edgeData.b(previous.GAaJ));
							}
							edgeData.a(previous.GAaJ, (ICollection<object>)bends, false);
						}
					}
					if (edgeData.fjbI(currentEdge))
					{
						qAKz descriptor = edgeData.b(currentEdge);
						// Flagged ExtraSpacingStyle pieces get 5 added to both OjNS and IjNQ. The
						// two-argument a subtracts the same 5, so each call needs exactly one such
						// undo.
						if (descriptor.Wj7h() == ExtraSpacingStyle)
						{
							descriptor.OjNS(descriptor.ljNy() + 5d);
							descriptor.IjNQ(descriptor.ajN4() + 5d);
						}
					}
					previous = current;
				}
			}
			return result;
		}

		/// <summary>
		/// If the original has either kind of constraint at that end, both are copied to a
		/// different target. If it has neither, port bends are derived from the port position. A
		/// port that is not on the node border adds nothing.
		/// </summary>
		private static void CopyPortConstraints(LqyC graph, eAsJ edgeData, Edge original, Edge target, qAKz descriptor, bool atSource)
		{
			ICollection<object> constraints = edgeData.a(original, atSource);
			if (constraints != null || edgeData.b(original, atSource) != null)
			{
				if (target != original)
				{
					edgeData.a(target, constraints, atSource);
					edgeData.a(target, edgeData.b(original, atSource), atSource);
				}
			}
			else
			{
				Lqf3 bends = CreatePortBends(graph, original, descriptor, atSource);
				if (bends != null)
				{
					edgeData.a(target, (ICollection<object>)bends, atSource);
				}
			}
		}

		/// <summary>
		/// Returns null when the port lies off the node border. Otherwise it adds a fixed bend at
		/// the port on its side, but only when the corner distance penalty is positive, and then
		/// always adds an AnySide entry built with that penalty.
		/// </summary>
		private static Lqf3 CreatePortBends(LqyC graph, Edge edge, qAKz descriptor, bool atSource)
		{
			fhpl portPos = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
			rAp6 node = atSource ? edge.Source : edge.Target;
			int side = GetPortSide(graph.yj2l(node), portPos);
			if (side == -1)
			{
				return null;
			}
			Lqf3 newBends = new Lqf3(2);
			if (descriptor.xj7x.GetGroupNodeCornerDistancePenalty() > 0d)
			{
				LllN bp = LllN.nllc(portPos.X, portPos.Y, (lqzF)side, 0d);
				newBends.Add(bp);
			}
			newBends.Add(LllN.wllk(AnySide, descriptor.xj7x.GetGroupNodeCornerDistancePenalty()));
			return newBends;
		}

		/// <summary>
		/// Positions are relative to the node centre. For a 40×20 node and the port (19.8, 3): it
		/// is inside the box grown by 0.51 and on no border exactly. The distances are 13 to top,
		/// 0.2 to right, 7 to bottom and 39.8 to left, so right (4) wins because 0.2 &lt; 0.51.
		/// </summary>
		private static int GetPortSide(eAYX nodeLayout, fhpl position)
		{
			double left = -nodeLayout.Aj2A * 0.5;
			double right = nodeLayout.Aj2A * 0.5;
			double top = -nodeLayout.Vj2V * 0.5;
			double bottom = nodeLayout.Vj2V * 0.5;

			if (Math.Abs(position.X) > nodeLayout.Aj2A * 0.5 + SideTolerance)
			{
				return -1;
			}
			if (Math.Abs(position.Y) > nodeLayout.Vj2V * 0.5 + SideTolerance)
			{
				return -1;
			}
			// Exact border hits are tested in the order top, right, bottom, left, and the first
			// one wins. So a bottom-right corner counts as right.
			if (position.Y == top)
			{
				return 1;
			}
			if (position.X == right)
			{
				return 4;
			}
			if (position.Y == bottom)
			{
				return 2;
			}
			if (position.X == left)
			{
				return 8;
			}

			// The nearest border wins. Strict comparisons keep the earlier side on ties, in the
			// order top, right, bottom, left.
			int result = 1;
			double min = Math.Abs(top - position.Y);

			double rightDist = Math.Abs(right - position.X);
			if (rightDist < min)
			{
				result = 4;
				min = rightDist;
			}
			double bottDist = Math.Abs(bottom - position.Y);
			if (bottDist < min)
			{
				result = 2;
				min = bottDist;
			}
			double leftDist = Math.Abs(left - position.X);
			if (leftDist < min)
			{
				result = 8;
				min = leftDist;
			}
			if (min < SideTolerance)
			{
				return result;
			}
			return -1;
		}

		/// <summary>
		/// Yields up to three side entries. The first lies on the given side with distance 0. For a
		/// top or bottom side, the next is West or East, chosen by the sign of zjxd against
		/// atSource when KjxF holds, followed by the opposite vertical side. Otherwise the next two
		/// are West then East. Left and right sides mirror this using njx9 and Wjxg.
		/// </summary>
		private static Lqf3 CreateSideBends(hqSe side, AA4F segment, bool atSource, double distance)
		{
			Lqf3 newBends = new Lqf3(3);
			if (hqSe.cqSx.Equals(side) || hqSe.nqSg.Equals(side))
			{
				bool isFirst = hqSe.cqSx.Equals(side);
				newBends.Add(LllN.nllc(0d, 0d, isFirst ? NorthSide : SouthSide, 0d));
				if (segment.KjxF())
				{
					if ((segment.zjxd() > 0d) == atSource)
					{
						newBends.Add(LllN.nllc(0d, 0d, WestSide, distance));
					}
					else
					{
						newBends.Add(LllN.nllc(0d, 0d, EastSide, distance));
					}

					newBends.Add(LllN.nllc(0d, 0d, isFirst ? SouthSide : NorthSide, distance));
				}
				else
				{
					newBends.Add(LllN.nllc(0d, 0d, WestSide, distance));
					newBends.Add(LllN.nllc(0d, 0d, EastSide, distance));
				}
			}
			else
			{
				bool isRight = hqSe.Right.Equals(side);
				newBends.Add(LllN.nllc(0d, 0d, isRight ? EastSide : WestSide, 0d));
				if (segment.njx9())
				{
					if ((segment.Wjxg() > 0d) == atSource)
					{
						newBends.Add(LllN.nllc(0d, 0d, NorthSide, distance));
					}
					else
					{
						newBends.Add(LllN.nllc(0d, 0d, SouthSide, distance));
					}
					newBends.Add(LllN.nllc(0d, 0d, isRight ? WestSide : EastSide, distance));
				}
				else
				{
					newBends.Add(LllN.nllc(0d, 0d, SouthSide, distance));
					newBends.Add(LllN.nllc(0d, 0d, NorthSide, distance));
				}
			}
			return newBends;
		}

		/// <summary>
		/// Relies on the i-th help edge pairing with the i-th tj2G entry of the original edge. A
		/// help edge on a flagged piece is queued in helpEdgeMap when segments.d(i) holds.
		/// Otherwise its point is computed on the original edge, copied into a new help info on the
		/// piece, and written into the help edge.
		/// </summary>
		private static void TransferHelpEdges(LqyC graph, eAsJ edgeData, flHX helpAccessor, XqXT helpEdgeMap, QAab.TAag info, YlAN[] helpEdges, sA54 segments)
		{
			Edge originalEdge = info.zAa5;
			for (int i = 0; i < helpEdges.Length; i++)
			{
				YlAN helpEdge = helpEdges[i];
				QAab.TAaX dummyInfo = info.a(segments.c(i));
				if (segments.d(i) && edgeData.fjbI(dummyInfo.GAaJ))
				{
					AddHelpEdge(dummyInfo.GAaJ, helpEdge, helpEdgeMap);
					continue;
				}
				PAYe helpInfo = graph.tj2G(originalEdge)[i];
				nhmK helpPoint = helpInfo.hjez.HjEM(helpInfo.CjeS.lj5o, graph.Pj2h(originalEdge), graph.yj2l(originalEdge.Source), graph.yj2l(originalEdge.Target), helpInfo.djeQ);
				PAYe newHelpInfo = helpAccessor.Cjao(dummyInfo.GAaJ, new nhmK(helpPoint), helpInfo.hjez, helpInfo.mj2H);
				helpAccessor.wjag(dummyInfo.GAaJ, newHelpInfo);

				helpEdge.zj8T.cY6s(helpPoint);
			}
		}

		/// <summary>
		/// Grows the stored array by one and copies it, keeping the order in which help edges were
		/// added.
		/// </summary>
		private static void AddHelpEdge(Edge edge, YlAN helpEdge, XqXT helpEdgeMap)
		{
			YlAN[] arr;
			if (helpEdgeMap.Get(edge) == null)
			{
				arr = new YlAN[] {helpEdge};
				helpEdgeMap.Set(edge, arr);
			}
			else
			{
				YlAN[] oldHelpEdges = (YlAN[])helpEdgeMap.Get(edge);
				arr = new YlAN[oldHelpEdges.Length + 1];

				Array.Copy(oldHelpEdges, 0, arr, 0, oldHelpEdges.Length);
				arr[arr.Length - 1] = helpEdge;
				helpEdgeMap.Set(edge, arr);
			}
		}

		/// <summary>
		/// Indices whose segment is in segments.d() are skipped. Each moved help info is recorded
		/// in the piece's KAar in the same order as the new infos are added to the piece, so the
		/// merge can pair them by position.
		/// </summary>
		private static void TransferHelpInfos(LqyC graph, AAEX segments, flHX helpAccessor, QAab.TAag info, PAYe[] helpInfos)
		{
			oqwb skipped = new oqwb((ICollection<object>)segments.d());
			for (int i = 0; i < helpInfos.Length; i++)
			{
				PAYe helpInfo = helpInfos[i];
				if (skipped.Contains((object)segments.c(i)))
				{
					continue;
				}
				QAab.TAaX dummyInfo = info.a(segments.c(i));
				Edge edge = graph.AjLW(helpInfo);
				nhmK hp = helpInfo.hjez.HjEM(helpInfo.CjeS.lj5o, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), helpInfo.djeQ);
				PAYe hi2 = helpAccessor.Cjao(dummyInfo.GAaJ, hp, helpInfo.hjez, helpInfo.mj2H);
				helpAccessor.wjag(dummyInfo.GAaJ, hi2);

				dummyInfo.a(helpInfo);
			}
		}

		/// <summary>
		/// For startIndex 0 and endIndex 2 the points are seg0.mjxT, seg1.mjxT and seg1.djx6, that
		/// is one point per segment plus djx6 of the last one.
		/// </summary>
		private static void ApplySegmentBends(LqyC graph, Edge edge, mhpm bendList, int startIndex, int endIndex)
		{
			qqOh newBends = new qqOh();
			for (int i = startIndex; i < endIndex; i++)
			{
				AA4F bp = bendList.chp0(i);
				newBends.Add(bp.mjxT);
				if (i == endIndex - 1)
				{
					newBends.Add(bp.djx6);
				}
			}
			graph.HjaB(edge, newBends);
		}

		/// <summary>
		/// 10^6 makes Round keep six decimal places.
		/// </summary>
		private static readonly double RoundingFactor = Math.Pow(10d, 6d);
		/// <summary>
		/// The gap is the bend penalty, plus max(2·penalty, 5) for ExtraSpacingStyle. A penalty of
		/// 2 gives 2 + 5 = 7, and a penalty of 3 gives 3 + 6 = 9. Which horizontal or vertical side
		/// comes first follows the segment's direction sign against atSource. A segment matching
		/// neither bALm test gets a single AnySide entry.
		/// </summary>
		private static Lqf3 CreateDetourBends(AA4F segment, bool atSource, qAKz descriptor)
		{
			double width = descriptor.xj7x.GetBendPenalty();
			double borderGap = descriptor.Wj7h() == ExtraSpacingStyle ? Math.Max(2d * width, 5d) : 0d;
			double verticalGap = width + borderGap;
			Lqf3 newBends = new Lqf3(3);
			if (bALm.b(segment))
			{
				if ((segment.zjxd() > 0d) != atSource)
				{
					newBends.Add(LllN.nllc(0d, 0d, EastSide, 0d));
				}
				else
				{
					newBends.Add(LllN.nllc(0d, 0d, WestSide, 0d));
				}
				newBends.Add(LllN.nllc(0d, 0d, NorthSide, verticalGap));
				newBends.Add(LllN.nllc(0d, 0d, SouthSide, verticalGap));
			}
			else if (bALm.c(segment))
			{
				if ((segment.Wjxg() > 0d) != atSource)
				{
					newBends.Add(LllN.nllc(0d, 0d, SouthSide, 0d));
				}
				else
				{
					newBends.Add(LllN.nllc(0d, 0d, NorthSide, 0d));
				}
				newBends.Add(LllN.nllc(0d, 0d, EastSide, verticalGap));
				newBends.Add(LllN.nllc(0d, 0d, WestSide, verticalGap));
			}
			else
			{
				newBends.Add(LllN.nllc(0d, 0d, AnySide, 0d));
			}
			return newBends;
		}

		/// <summary>
		/// Subtracts the 5 that the layout-data overload of a added to flagged ExtraSpacingStyle
		/// pieces. It does nothing on a null or empty list.
		/// </summary>
		internal static void a(eAsJ edgeData, Lqf3 dummyInfos)
		{
			if (dummyInfos == null || dummyInfos.rr())
			{
				return;
			}
			IIterator infoIt = dummyInfos.ri();
			while (infoIt.HasNext())
			{
				QAab.TAag dummyInfo = (QAab.TAag)infoIt.Next();
				for (int i = 0; i < dummyInfo.nAao.get_Count(); i++)
				{
					Edge edge = ((QAab.TAaX)dummyInfo.nAao.get_Item(i)).GAaJ;
					if (!edgeData.fjbI(edge))
					{
						continue;
					}
					qAKz descriptor = edgeData.b(edge);
					if (descriptor.Wj7h() == ExtraSpacingStyle)
					{
						descriptor.OjNS(descriptor.ljNy() - 5d);
						descriptor.IjNQ(descriptor.ajN4() - 5d);
					}
				}
			}
		}

		/// <summary>
		/// Restores each original edge and builds its path from the pieces in order, simplifying
		/// the flagged pieces first. It then maps help infos back and removes the split nodes.
		/// </summary>
		internal static void a(LqyC graph, eAsJ edgeData, Lqf3 dummyInfos)
		{
			if (dummyInfos == null || dummyInfos.rr())
			{
				return;
			}
			IIterator infoIt = dummyInfos.ri();
			while (infoIt.HasNext())
			{
				QAab.TAag dummyInfo = (QAab.TAag)infoIt.Next();
				Edge sourceEdge = dummyInfo.zAa5;
				graph.Ajbj(sourceEdge);
				qqOh sourceBends = new qqOh();
				for (int i = 0; i < dummyInfo.nAao.get_Count(); i++)
				{
					Edge edge = ((QAab.TAaX)dummyInfo.nAao.get_Item(i)).GAaJ;
					qqOh bends = graph.njav(edge);
					if (edgeData.fjbI(edge))
					{
						a(bends);
					}
					// At every junction after the first, NqOT is applied to the path built so far.
					// The piece's first point is dropped when it is collinear with AqOs and the
					// piece's second point.
					if (!sourceBends.kqOp())
					{
						sourceBends.NqOT();
						fhpl p0 = (fhpl)sourceBends.AqOs;
						fhpl p1 = (fhpl)bends.HqOL;
						fhpl p2 = (fhpl)bends.kqOD.ShGg().AhGX;
						if (AreCollinear(p0, p1, p2))
						{
							bends.WqO9();
						}
					}
					sourceBends.WqOY(bends);
				}
				graph.HjaB(sourceEdge, sourceBends);
				for (int i = 0; i < dummyInfo.nAao.get_Count(); i++)
				{
					QAab.TAaX dummyEdgeInfo = (QAab.TAaX)dummyInfo.nAao.get_Item(i);
					Edge edge = dummyEdgeInfo.GAaJ;
					// KAar is only set by TransferHelpInfos. Entry j of the piece's help infos
					// pairs with entry j of KAar. Its point is measured on the routed piece and
					// converted by GjEb into a value relative to the original edge.
					if (dummyEdgeInfo.KAar != null)
					{
						PAYe[] helpValues = graph.tj2G(edge);
						for (int j = 0; j < helpValues.Length; j++)
						{
							PAYe helpInfo = helpValues[j];
							nhmK helpPoint = helpInfo.hjez.HjEM(helpInfo.CjeS.lj5o, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), helpInfo.djeQ);
							PAYe i2 = (PAYe)dummyEdgeInfo.KAar.get_Item(j);
							object sourceMapsValue = i2.hjez.GjEb(helpPoint, graph.Pj2h(sourceEdge), graph.yj2l(sourceEdge.Source), graph.yj2l(sourceEdge.Target));
							i2.djeQ = sourceMapsValue;
							i2.CjeS.cY6s(helpPoint);
						}
					}
				}
				gqJh nodeIt = dummyInfo.SAaW.iqsw();
				while (nodeIt.vj5N())
				{
					graph.ejbq(nodeIt.qjnJ);
					nodeIt.fj57();
				}
			}
		}

		/// <summary>
		/// Removes the middle point of collinear triples while keeping the earlier anchor. The
		/// points (0,0),(5,0),(10,0),(10,5) become (0,0),(10,0),(10,5). Lists with fewer than three
		/// points are unchanged.
		/// </summary>
		internal static void a(qqOh points)
		{
			if (points.Count < 3)
			{
				return;
			}
			HhGx lastBend = points.kqOD;
			HhGx nextBend = lastBend.ShGg();
			HhGx nextNextBend = nextBend.ShGg();
			while (nextNextBend != null)
			{
				fhpl p0 = (fhpl)lastBend.AhGX;
				fhpl p1 = (fhpl)nextBend.AhGX;
				fhpl p2 = (fhpl)nextNextBend.AhGX;
				if (AreCollinear(p0, p1, p2))
				{
					points.WqOM(nextBend);
				}
				else
				{
					lastBend = nextBend;
				}
				nextBend = nextNextBend;
				nextNextBend = nextBend.ShGg();
			}
		}

		/// <summary>
		/// Accepts an exact zero orientation or a zero after rounding to six decimals, so tiny
		/// floating errors still count as collinear.
		/// </summary>
		private static bool AreCollinear(fhpl p0, fhpl p1, fhpl p2)
		{
			return ih1s.Orientation(p0.rhp3, p0.LhpO, p1.rhp3, p1.LhpO, p2.rhp3, p2.LhpO) == 0 ||
				ih1s.Orientation(Round(p0.rhp3), Round(p0.LhpO), Round(p1.rhp3), Round(p1.LhpO), Round(p2.rhp3), Round(p2.LhpO)) == 0;
		}

		private static double Round(double value)
		{
			return gqw7.e(value * RoundingFactor) / RoundingFactor;
		}

		private static bool AllTrue(bool[] values)
		{
			for (int j = 0; j < values.Length; j++)
			{
				if (!values[j])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Answers from primary first and asks fallback only when primary holds null; with no
		/// fallback it yields null.
		/// </summary>
		private sealed class ChainedHelpEdgeProvider : DataProviderBase
		{
			private readonly XqXT primary;
			private readonly IDataProvider fallback;

			public ChainedHelpEdgeProvider(XqXT primary, IDataProvider fallback)
			{
				this.primary = primary;
				this.fallback = fallback;
			}

			public override object Get(object key)
			{
				object obj = primary.Get(key);
				if (obj != null)
				{
					return obj;
				}
				if (fallback != null)
				{
					return fallback.Get(key);
				}
				return null;
			}
		}

		/// <summary>
		/// Holds the split edge zAa5, its pieces nAao in source-to-target order, and the split
		/// nodes SAaW that the merge removes.
		/// </summary>
		internal class TAag
		{
			internal Edge zAa5;
			internal Lqf3 nAao;
			internal Cqsf SAaW;

			internal TAag(Edge originalEdge)
			{
				nAao = new Lqf3(4);
				SAaW = new Cqsf();
				zAa5 = originalEdge;
			}

			/// <summary>
			/// Returns the first piece whose inclusive range KAaK..EAaC holds the index, and throws
			/// when none does.
			/// </summary>
			internal virtual QAab.TAaX a(int segmentIndex)
			{
				for (int i = 0; i < nAao.get_Count(); i++)
				{
					QAab.TAaX dummyInfo = (QAab.TAaX)nAao.get_Item(i);
					if (segmentIndex < dummyInfo.KAaK)
					{
						continue;
					}
					if (segmentIndex <= dummyInfo.EAaC)
					{
						return dummyInfo;
					}
				}
				throw new System.InvalidOperationException("No dummy edge found for segment index " + segmentIndex);
			}
		}

		/// <summary>
		/// Stores a piece edge, the inclusive range of original segments it covers, and in KAar the
		/// original help infos moved onto it.
		/// </summary>
		internal class TAaX
		{
			internal Edge GAaJ;
			internal int KAaK;
			internal int EAaC;
			internal Lqf3 KAar;

			internal TAaX(Edge edge, int firstSegment, int lastSegment)
			{
				GAaJ = edge;
				KAaK = firstSegment;
				EAaC = lastSegment;
			}

			internal virtual void a(PAYe helpInfo)
			{
				if (KAar == null)
				{
					KAar = new Lqf3(3);
				}
				KAar.Add(helpInfo);
			}
		}
	}
}
