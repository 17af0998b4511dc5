/*
 * Reshapes routed edge segments around each node and wires any split pieces back into the routing
 * graph. RouteAllEdges visits every unmarked node, takes the segment GetLongestSegment picks from
 * each of four side lists in the node's EdgeInfo, and passes it to RouteNodeEdges. RouteNodeEdges
 * sorts that segment's grid-node edges, then walks the neighbouring segments, clipping or
 * splitting those that overlap the node and moving one onto an offset line at the requested
 * distance. Split pieces are linked in through ConnectSegments, and ResetSegmentSides with
 * AddSegmentToSides and RemoveSegment takes a segment out of its neighbours' side lists. The steps
 * share groupMap, nodeInfoMap, gridRouter, edgeRouteSelection and costMap, while
 * CreateRouteBuilder separately configures a RoutingContext.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter : RouterBase
	{
		#region implementation stuff
		/// <summary>
		/// distributes the edges on all four sides of every node.
		/// </summary>
		/// <param name="d">distance between the paths of two edges.</param>
		private void RouteAllEdges(double d)
		{
			// for all nodes in the graph...
			INodeCursor _nodes = graphData.khrgpfroknjss();
			// Visits each node once; nodes for which HasNodeMarker is true are skipped entirely.
			while (_nodes.IsValid)
			{
				Node _node = _nodes.Node;
				if (!HasNodeMarker(_node))
				{
					// One comparator per node, reused for all four sides, built from
					// graphData.llidgjmdj(node) and edgeRouteSelection.
					TrackComparer _comparator = new TrackComparer(graphData.llidgjmdj(_node), edgeRouteSelection);
					// The four side lists are handed over in the order dbv, dbx, dbz, dcb; dbw,
					// dby, dca and dcc are not visited here.
					EdgeInfo _nfo = (EdgeInfo) groupMap.Get(_node);
					// ... get the segments on all four sides ...
					foreach (PointPath _side in new PointPath[]{_nfo.dbv, _nfo.dbx, _nfo.dbz, _nfo.dcb})
					{
						NodeRouteInfo2 _delta_node = GetLongestSegment(_side);
						// A side with no segment to pick is skipped, so a node with four empty
						// sides is left untouched.
						if (_delta_node == null)
						{
							continue;
						}

						// ... and rearrange them.
						RouteNodeEdges(_node, _delta_node, _comparator, d);
					}
				}

				_nodes.Next();
			}
		}

		/// <summary>
		/// rearranges the edges of a delta node. Called by RouteAllEdges()
		/// </summary>
		/// <param name="node"> the node the delta node belongs to</param>
		/// <param name="deltaNode"> the delta Node to be rearranged</param>
		/// <param name="comparator"> the comparator to be used for sorting
		///  the edges</param>
		/// <param name="distance"> distance between paths of two edges in this group</param>
		private void RouteNodeEdges(Node node, NodeRouteInfo2 deltaNode, TrackComparer comparator,
			double distance)
		{
			// at first, sort the edges of the delta node.
			Node deltaNode_p = (Node) gridRouter.Get(deltaNode);
			// The comparator is given the segment's grid node before the sort below uses it.
			comparator.a(deltaNode_p);
			// Neighbouring segments are reached through the grid node's edges and visited in
			// comparator order.
			EdgeList _opositeNodes = new EdgeList(deltaNode_p.qetabofqmmnpr());
			_opositeNodes.Sort(comparator);

			bool _north;
			double _distance;
			// Set once a segment has been moved onto the offset line; it ends the walk after that
			// edge's cleanup, so at most one segment per call is moved.
			bool _flag_0 = false;
			NodeRouteInfo _pa;
			// When deltaNode.aa() is true, the offset line is measured from hkab and lksofokrf and
			// the node's span is ffaj to ffaj+aqqlphgj on the .a components; the else branch swaps
			// those roles.
			if (deltaNode.aa())
			{
				// The offset line lies `distance` before hkab(node) when _north, else `distance`
				// past hkab+lksofokrf. Example: hkab 100, lksofokrf 40, distance 10 gives 90 or
				// 150.
				_north = deltaNode.r() < graphData.llidgjmdj(node).b;
				if (_north)
				{
					_distance = graphData.hkab(node) - distance;
				}
				else
				{
					_distance = graphData.hkab(node) + graphData.lksofokrf(node) + distance;
				}

				IEdgeCursor _edges = _opositeNodes.Edges();
				while (_edges.IsValid && !_flag_0)
				{
					Edge _edge = _edges.Edge;
					// A neighbour without a segment in edgeRouteSelection is not reshaped but
					// still goes through CleanUpNodeEdges below.
					NodeRouteInfo2 _currDN = (NodeRouteInfo2) edgeRouteSelection.Get(_edge.ronektcm(deltaNode_p));
					if (_currDN != null)
					{
						bool _passed = _north ? _currDN.q() <= _distance : _currDN.z() >= _distance;
						if (_passed)
						{
							return;
						}

						// With q() north of the line, this checks whether z() also reaches it
						// (reversed when not _north); false leads to the branch that moves an
						// endpoint onto the line.
						bool _overDistance = _north ? _currDN.z() >= _distance : _currDN.q() <= _distance;
						// Four-point polyline handed to the Trace*Sightpatch calls: the segment's
						// deq end, the node's two ffaj bounds at deq.b and b.b, then the b end.
						double[] _xCoords = new double[4];
						double[] _yCoords = new double[4];
						_xCoords[0] = _currDN.deq.a;
						_xCoords[1] = graphData.ffaj(node);
						_xCoords[2] = graphData.ffaj(node) + graphData.aqqlphgj(node);
						_xCoords[3] = _currDN.b.a;
						_yCoords[0] = _currDN.deq.b;
						_yCoords[1] = _currDN.deq.b;
						_yCoords[2] = _currDN.b.b;
						_yCoords[3] = _currDN.b.b;

						if (_overDistance)
						{
							// The segment's .a range must strictly contain a node bound; an
							// endpoint exactly on ffaj(node) counts as no crossing. Example:
							// 0..200 over ffaj 50, aqqlphgj 30 crosses both bounds.
							bool _crossesLow = _currDN.deq.a < graphData.ffaj(node)
								&& _currDN.b.a > graphData.ffaj(node);
							bool _crossesHigh = _currDN.b.a > graphData.ffaj(node) + graphData.aqqlphgj(node)
								&& _currDN.deq.a < graphData.ffaj(node) + graphData.aqqlphgj(node);
							// Compact routing trims the existing segment in place; otherwise new
							// NodeRouteInfo pieces are created for the parts outside the node.
							if (compactRouting)
							{
								// Spanning both bounds: the lower part is traced, side 8 is reset,
								// and deq is moved to the high bound, so only the part past the
								// node remains.
								if (_crossesLow && _crossesHigh)
								{
									TraceLowerSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
									ResetSegmentSides(_currDN, (sbyte) 8);
									_currDN.deq = new Point2D(graphData.ffaj(node) + graphData.aqqlphgj(node), _currDN.deq.b);
								}
								else if (_crossesLow)
								{
									// Only the low bound crossed: b is clipped back to ffaj(node)
									// and side 4 is reset.
									_currDN.b = new Point2D(graphData.ffaj(node), _currDN.b.b);
									ResetSegmentSides(_currDN, (sbyte) 4);
								}
								else if (_crossesHigh)
								{
									_currDN.deq = new Point2D(graphData.ffaj(node) + graphData.aqqlphgj(node), _currDN.deq.b);
									ResetSegmentSides(_currDN, (sbyte) 8);
								}
								else if (preferVertical)
								{
									_currDN.deq = new Point2D(graphData.ffaj(node), _currDN.deq.b);
									_currDN.b = new Point2D(graphData.ffaj(node) + graphData.aqqlphgj(node), _currDN.deq.b);
								}
								else
								{
									// Otherwise b only takes over deq.b, leaving b.a where it was.
									_currDN.b = new Point2D(_currDN.b.a, _currDN.deq.b);
								}
							}
							else
							{
								if (_crossesLow)
								{
									// Piece from deq.a to ffaj(node), keeping the deq.b..b.b
									// range; side 8 is used for cell ownership only when the
									// segment also crosses the high bound.
									_pa = new NodeRouteInfo(_currDN.deq.a, _currDN.deq.b,
										graphData.ffaj(node), _currDN.b.b, _currDN.aa());
									if (_crossesHigh)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 8);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									// The true flag marks the low piece; ConnectSegments then
									// gives the piece its own grid node and links it to
									// overlapping neighbours.
									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), true);
									ConnectSegments(_currDN, _pa);
								}

								if (_crossesHigh)
								{
									// Piece from the high bound to b.a; side 4 ownership only when
									// the low bound is also crossed, and the false flag marks it
									// as the high piece.
									_pa = new NodeRouteInfo(graphData.ffaj(node) + graphData.aqqlphgj(node),
										_currDN.deq.b, _currDN.b.a, _currDN.b.b, _currDN.aa());
									if (_crossesLow)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 4);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), false);
									ConnectSegments(_currDN, _pa);
								}

								// Unlike the compact path, this clamp runs after the pieces
								// whether or not any bound was crossed.
								if (preferVertical)
								{
									_currDN.deq = new Point2D(graphData.ffaj(node), _currDN.deq.b);
									_currDN.b = new Point2D(graphData.ffaj(node) + graphData.aqqlphgj(node), _currDN.deq.b);
								}
								else
								{
									_currDN.b = new Point2D(_currDN.b.a, _currDN.deq.b);
								}
							}
						}
						else
						{
							// The span between the offset line and the segment's far end: north
							// gives [_distance, b.b], else [deq.b, _distance]. Compact mode writes
							// it into _yCoords, the other mode into _pos1/_pos2.
							double _pos1 = 0d;
							double _pos2 = 0d;
							if (compactRouting)
							{
								if (_north)
								{
									_yCoords[1] = _distance;
									_yCoords[2] = _currDN.b.b;
								}
								else
								{
									_yCoords[1] = _currDN.deq.b;
									_yCoords[2] = _distance;
								}
							}
							else
							{
								if (_north)
								{
									_pos1 = _distance;
									_pos2 = _currDN.b.b;
								}
								else
								{
									_pos1 = _currDN.deq.b;
									_pos2 = _distance;
								}
							}

							bool _crossesLow = _currDN.deq.a < graphData.ffaj(node)
								&& _currDN.b.a > graphData.ffaj(node);
							bool _crossesHigh = _currDN.b.a > graphData.ffaj(node) + graphData.aqqlphgj(node)
								&& _currDN.deq.a < graphData.ffaj(node) + graphData.aqqlphgj(node);
							if (compactRouting)
							{
								// In compact mode nothing is split; each crossed bound only traces
								// its sightpatch.
								if (_crossesLow && _crossesHigh)
								{
									TraceLowerSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
									TraceUpperSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
								}
								else if (_crossesLow)
								{
									TraceLowerSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
								}
								else if (_crossesHigh)
								{
									TraceUpperSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
								}
							}
							else
							{
								if (_crossesLow)
								{
									// As in the crossing branch above, but the pieces take
									// _pos1.._pos2 as their .b range instead of deq.b..b.b.
									_pa = new NodeRouteInfo(_currDN.deq.a, _pos1, graphData.ffaj(node), _pos2, _currDN.aa());
									if (_crossesHigh)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 8);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), true);
									ConnectSegments(_currDN, _pa);
								}

								if (_crossesHigh)
								{
									_pa = new NodeRouteInfo(graphData.ffaj(node) + graphData.aqqlphgj(node), _pos1,
										_currDN.b.a, _pos2, _currDN.aa());
									if (_crossesLow)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 4);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), false);
									ConnectSegments(_currDN, _pa);
								}
							}

							// ... now adjust the coordinates of the parallel segment.
							if (compactRouting)
							{
								if (_north)
								{
									_currDN.b = new Point2D(_currDN.b.a, _distance);
								}
								else
								{
									_currDN.deq = new Point2D(_currDN.deq.a, _distance);
								}
							}
							else
							{
								if (_north)
								{
									_currDN.b = new Point2D(_currDN.b.a, _pos1);
								}
								else
								{
									_currDN.deq = new Point2D(_currDN.deq.a, _pos2);
								}
							}

							_flag_0 = true;
						}
					}

					// Runs for every neighbour reached, including those without a segment, before
					// the cursor advances.
					CleanUpNodeEdges(_edge.ronektcm(deltaNode_p));
					_edges.Next();
				}
			}
			else
			{
				// Mirror of the branch above: s() is compared with llidgjmdj(node).a, the line is
				// offset from ffaj/aqqlphgj, and the node span hkab..hkab+lksofokrf is checked on
				// .b components.
				_north = deltaNode.s() < graphData.llidgjmdj(node).a;
				if (_north)
				{
					_distance = graphData.ffaj(node) - distance;
				}
				else
				{
					_distance = graphData.ffaj(node) + graphData.aqqlphgj(node) + distance;
				}

				IEdgeCursor _edges = _opositeNodes.Edges();
				while (_edges.IsValid && !_flag_0)
				{
					Edge _edge = _edges.Edge;
					NodeRouteInfo2 _currDN = (NodeRouteInfo2) edgeRouteSelection.Get(_edge.ronektcm(deltaNode_p));
					if (_currDN != null)
					{
						bool _passed = _north ? _currDN.q() <= _distance : _currDN.z() >= _distance;
						if (_passed)
						{
							return;
						}

						bool _overDistance = _north ? _currDN.z() >= _distance : _currDN.q() <= _distance;
						// Polyline: deq end, the two hkab bounds at deq.a and b.a, then the b end.
						double[] _xCoords = new double[4];
						double[] _yCoords = new double[4];
						_xCoords[0] = _currDN.deq.a;
						_xCoords[1] = _currDN.deq.a;
						_xCoords[2] = _currDN.b.a;
						_xCoords[3] = _currDN.b.a;
						_yCoords[0] = _currDN.deq.b;
						_yCoords[1] = graphData.hkab(node);
						_yCoords[2] = graphData.hkab(node) + graphData.lksofokrf(node);
						_yCoords[3] = _currDN.b.b;

						if (_overDistance)
						{
							// Strict containment again, on the segment's .b range from deq.b to
							// b.b.
							bool _crossesLow = _currDN.deq.b < graphData.hkab(node)
								&& _currDN.b.b > graphData.hkab(node);
							bool _crossesHigh = _currDN.b.b > graphData.hkab(node) + graphData.lksofokrf(node)
								&& _currDN.deq.b < graphData.hkab(node) + graphData.lksofokrf(node);
							if (compactRouting)
							{
								// Same cases as the compact path above, with side codes 1 and 2 in
								// place of 8 and 4.
								if (_crossesLow && _crossesHigh)
								{
									TraceLowerSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
									ResetSegmentSides(_currDN, (sbyte) 1);
									_currDN.deq = new Point2D(_currDN.deq.a, graphData.hkab(node) + graphData.lksofokrf(node));
								}
								else if (_crossesLow)
								{
									_currDN.b = new Point2D(_currDN.b.a, graphData.hkab(node));
									ResetSegmentSides(_currDN, (sbyte) 2);
								}
								else if (_crossesHigh)
								{
									_currDN.deq = new Point2D(_currDN.deq.a, graphData.hkab(node) + graphData.lksofokrf(node));
									ResetSegmentSides(_currDN, (sbyte) 1);
								}
								else if (preferVertical)
								{
									_currDN.deq = new Point2D(_currDN.deq.a, graphData.hkab(node));
									// The reset keeps deq.a for both ends and spans
									// hkab..hkab+lksofokrf.
									_currDN.b = new Point2D(_currDN.deq.a, graphData.hkab(node) + graphData.lksofokrf(node));
								}
								else
								{
									_currDN.b = new Point2D(_currDN.deq.a, _currDN.b.b);
								}
							}
							else
							{
								if (_crossesLow)
								{
									// Low piece runs from deq.b to hkab(node), high piece from
									// hkab+lksofokrf to b.b; both keep the deq.a/b.a values.
									_pa = new NodeRouteInfo(_currDN.deq.a, _currDN.deq.b, _currDN.b.a,
										graphData.hkab(node), _currDN.aa());
									if (_crossesHigh)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 1);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), true);
									ConnectSegments(_currDN, _pa);
								}

								if (_crossesHigh)
								{
									_pa = new NodeRouteInfo(_currDN.deq.a, graphData.hkab(node) + graphData.lksofokrf(node),
										_currDN.b.a, _currDN.b.b, _currDN.aa());
									if (_crossesLow)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 2);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), false);
									ConnectSegments(_currDN, _pa);
								}

								if (preferVertical)
								{
									_currDN.deq = new Point2D(_currDN.deq.a, graphData.hkab(node));
									_currDN.b = new Point2D(_currDN.deq.a, graphData.hkab(node) + graphData.lksofokrf(node));
								}
								else
								{
									_currDN.b = new Point2D(_currDN.deq.a, _currDN.b.b);
								}
							}
						}
						else
						{
							// North gives [_distance, b.a], else [deq.a, _distance], used below as
							// the .a range of pieces or written into _xCoords.
							double _pos1 = 0d;
							double _pos2 = 0d;
							if (compactRouting)
							{
								if (_north)
								{
									_xCoords[1] = _distance;
									_xCoords[2] = _currDN.b.a;
								}
								else
								{
									_xCoords[1] = _currDN.deq.a;
									_xCoords[2] = _distance;
								}
							}
							else
							{
								if (_north)
								{
									_pos1 = _distance;
									_pos2 = _currDN.b.a;
								}
								else
								{
									_pos1 = _currDN.deq.a;
									_pos2 = _distance;
								}
							}

							bool _crossesLow = _currDN.deq.b < graphData.hkab(node)
								&& _currDN.b.b > graphData.hkab(node);
							bool _crossesHigh = _currDN.b.b > graphData.hkab(node) + graphData.lksofokrf(node)
								&& _currDN.deq.b < graphData.hkab(node) + graphData.lksofokrf(node);
							if (compactRouting)
							{
								if (_crossesLow && _crossesHigh)
								{
									TraceLowerSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
									TraceUpperSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
								}
								else if (_crossesLow)
								{
									TraceLowerSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
								}
								else if (_crossesHigh)
								{
									TraceUpperSightpatch(_currDN, _xCoords, _yCoords, _currDN.aa());
								}
							}
							else
							{
								if (_crossesLow)
								{
									_pa = new NodeRouteInfo(_pos1, _currDN.deq.b, _pos2, graphData.hkab(node), _currDN.aa());
									if (_crossesHigh)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 1);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), true);
									ConnectSegments(_currDN, _pa);
								}

								if (_crossesHigh)
								{
									_pa = new NodeRouteInfo(_pos1, graphData.hkab(node) + graphData.lksofokrf(node),
										_pos2, _currDN.b.b, _currDN.aa());
									if (_crossesLow)
									{
										UpdateCellOwnersBySide(_currDN, _pa, (sbyte) 2);
									}
									else
									{
										UpdateCellOwners(_currDN, _pa);
									}

									CopyBendsWithSides(_currDN, _pa, _currDN.aa(), false);
									ConnectSegments(_currDN, _pa);
								}
							}

							// ... now adjust the coordinates of the parallel segment.
							if (compactRouting)
							{
								if (_north)
								{
									// The moved endpoint's .a component is set to the offset line;
									// the .b component is kept.
									_currDN.b = new Point2D(_distance, _currDN.b.b);
								}
								else
								{
									_currDN.deq = new Point2D(_distance, _currDN.deq.b);
								}
							}
							else
							{
								if (_north)
								{
									_currDN.b = new Point2D(_pos1, _currDN.b.b);
								}
								else
								{
									_currDN.deq = new Point2D(_pos2, _currDN.deq.b);
								}
							}

							_flag_0 = true;
						}
					}

					CleanUpNodeEdges(_edge.ronektcm(deltaNode_p));
					_edges.Next();
				}
			}
		}

		/// <summary>
		/// removes the given delta node from the given list.
		/// </summary>
		/// <param name="list">the list to remove the delta node from</param>
		/// <param name="dn">the delta node to remove</param>
		private void RemoveSegment(PointPath list, NodeRouteInfo2 dn)
		{
			// Matching is by reference through the object cast, so every entry that is this exact
			// segment is removed, and equal but distinct objects stay.
			ICursor _cursor = list.Cursor();
			while (_cursor.IsValid)
			{
				if (_cursor.Current == (object) dn)
				{
					list.RemoveAt(_cursor);
				}

				_cursor.Next();
			}
		}

		/// <summary>
		/// removes the given delta node from the selected side list of every node in the list.
		/// </summary>
		/// <param name="list">the nodes whose side lists are updated</param>
		/// <param name="dn">the delta node to remove</param>
		/// <param name="what">the side list to update</param>
		private void AddSegmentToSides(PointPath list, NodeRouteInfo2 dn, sbyte what)
		{
			// Removes dn from one list in the EdgeInfo of each listed node: 1 dbv, 10 dbw, 2 dbx,
			// 20 dby, 4 dcb, 40 dcc, 8 dbz, 80 dca; any other code changes nothing.
			ICursor _cursor = list.Cursor();
			while (_cursor.IsValid)
			{
				EdgeInfo _node_info = (EdgeInfo) groupMap.Get((Node) _cursor.Current);
				switch (what)
				{
					case 1:
						RemoveSegment(_node_info.dbv, dn);
						break;
					case 10:
						RemoveSegment(_node_info.dbw, dn);
						break;
					case 2:
						RemoveSegment(_node_info.dbx, dn);
						break;
					case 20:
						RemoveSegment(_node_info.dby, dn);
						break;
					case 4:
						RemoveSegment(_node_info.dcb, dn);
						break;
					case 40:
						RemoveSegment(_node_info.dcc, dn);
						break;
					case 8:
						RemoveSegment(_node_info.dbz, dn);
						break;
					case 80:
						RemoveSegment(_node_info.dca, dn);
						break;
				}

				_cursor.Next();
			}
		}

		/// <summary>
		/// removes the given delta node from the lists of its neighbours on one side
		/// and clears its own lists for that side.
		/// </summary>
		/// <param name="dn">the delta node</param>
		/// <param name="what">the side to reset</param>
		private void ResetSegmentSides(NodeRouteInfo2 dn, sbyte what)
		{
			// Looked up in nodeInfoMap, not groupMap; a null result makes the call a no-op.
			EdgeInfo _node_info = (EdgeInfo) nodeInfoMap.Get(dn);

			if (_node_info == null)
			{
				// everything removed already.
				return;
			}

			// Codes pair up: 1 with 2, 4 with 8, 10 with 20, 40 with 80. Example: code 8 removes
			// dn from the dcb of each node in its dbz and from the dca nodes' dcc, then clears
			// both, so a repeat call finds nothing left to remove.
			switch (what)
			{
				case 1:
					AddSegmentToSides(_node_info.dbv, dn, (sbyte) 2);
					_node_info.dbv.Clear();
					AddSegmentToSides(_node_info.dbw, dn, (sbyte) 20);
					_node_info.dbw.Clear();
					return;
				case 2:
					AddSegmentToSides(_node_info.dbx, dn, (sbyte) 1);
					_node_info.dbx.Clear();
					AddSegmentToSides(_node_info.dby, dn, (sbyte) 10);
					_node_info.dby.Clear();
					return;
				case 4:
					AddSegmentToSides(_node_info.dcb, dn, (sbyte) 8);
					_node_info.dcb.Clear();
					AddSegmentToSides(_node_info.dcc, dn, (sbyte) 80);
					_node_info.dcc.Clear();
					return;
				case 8:
					AddSegmentToSides(_node_info.dbz, dn, (sbyte) 4);
					_node_info.dbz.Clear();
					AddSegmentToSides(_node_info.dca, dn, (sbyte) 40);
					_node_info.dca.Clear();
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// creates a node for the new delta node and connects it with those
		/// neighbours of the original delta node that overlap it.
		/// </summary>
		/// <param name="dp">the original delta node</param>
		/// <param name="dn">the new delta node</param>
		private void ConnectSegments(NodeRouteInfo2 dp, NodeRouteInfo2 dn)
		{
			// Overlap test interval is dn.u() to dn.w().
			double[] _coords = new double[2];
			double _min_c_o = dn.u();
			double _max_c_u = dn.w();
			Node _p_dummy = (Node) gridRouter.Get(dp);
			Node _n_dummy = graph.tpeofjrqdn();
			// Registered both ways, so later gridRouter.Get(dn) and edgeRouteSelection.Get(node)
			// calls, as in RouteNodeEdges, resolve to each other.
			edgeRouteSelection.Set(_n_dummy, dn);
			gridRouter.a(dn, _n_dummy);
			IEdgeCursor _edges = _p_dummy.qetabofqmmnpr();
			while (_edges.IsValid)
			{
				Edge _edge = _edges.Edge;
				Node _next = _edge.ronektcm(_p_dummy);
				NodeRouteInfo2 _inode = (NodeRouteInfo2) edgeRouteSelection.Get(_next);
				if (_inode != null)
				{
					// When dp.aa() is false, neighbours are compared on their .a components,
					// otherwise on .b.
					if (!dp.aa())
					{
						_coords[0] = _inode.deq.a;
						_coords[1] = _inode.b.a;
					}
					else
					{
						_coords[0] = _inode.deq.b;
						_coords[1] = _inode.b.b;
					}

					// Strict overlap with u..w. Example: u 10, w 20; a neighbour spanning 20..30
					// gets no edge because 20 < 20 fails, while 15..30 does.
					if (_coords[0] < _max_c_u && _coords[1] > _min_c_o)
					{
						Edge _new_e = graph.CreateEdge(_n_dummy, _next);
						// The new edge takes the cost of the edge it mirrors, so routing costs
						// carry over to the split piece.
						costMap.Set(_new_e, costMap.Get(_edge));
					}
				}

				_edges.Next();
			}
		}

		/// <summary>
		/// Builds and configures the RoutingContext; sweeplineInstantiationTimer is replaced on
		/// each call and its e() runs once the context exists.
		/// </summary>
		private RoutingContext CreateRouteBuilder()
		{
			sweeplineInstantiationTimer = new PathBuilder();
			RoutingContext _route_handler;
			// With a nonzero edgeState, the first SplitEdgesByFlag list goes to routingGraphView
			// and the second to the context, unless skipDistanceCheck passes an empty list
			// instead.
			if (edgeState != 0)
			{
				EdgeList[] _sorted_routes = SplitEdgesByFlag();
				routingGraphView = _sorted_routes[0];
				EdgeList l2 = _sorted_routes[1];
				if (!skipDistanceCheck)
				{
					_route_handler = new RoutingContext(graphData, l2);
				}
				else
				{
					_route_handler = new RoutingContext(graphData, new EdgeList());
				}
			}
			else
			{
				_route_handler = new RoutingContext(graphData, new EdgeList());
			}

			sweeplineInstantiationTimer.e();

			int _capacity;
			if (useCustomBorderCapacity)
			{
				_capacity = customBorderCapacity;
			}
			else
			{
				// Without a custom value, the border capacity defaults to 5.
				_capacity = 5;
			}

			double _distance;
			// Example: capacity 5 with baseStep 4 gives 20; without grid routing and bendPenalty 3
			// it gives 30. MinimumDistanceToNode is added only when CoupledDistances is false.
			if (gridRouting)
			{
				_distance = _capacity * baseStep;
			}
			else
			{
				_distance = _capacity * 2 * bendPenalty;
			}

			if (!CoupledDistances)
			{
				_distance += MinimumDistanceToNode;
			}

			_route_handler.b(_distance);

			double _factor;
			if (gridRouting)
			{
				// The factor is a fixed 0.5 in grid routing and follows bendPenalty otherwise.
				_factor = 0.5;
			}
			else
			{
				_factor = bendPenalty;
			}

			_route_handler.a(_factor);
			_route_handler.a(true);
			_route_handler.a((sbyte) 8);
			return _route_handler;
		}
		#endregion
	}
}
