namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	#pragma warning disable 1591

	using zaldaNia.jalsaTro.Layout;
	using zaldaNia.jalsaTro.Layout.Router;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Algorithms.Util;
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Algorithms;
	using System;
	using IComparer = System.Collections.IComparer;

	///<summary>
	/// Distributes the orthogonal segments of routed edges to horizontal and vertical channels
	/// and assigns the final location of each segment within its channel.
	/// </summary>
	public class PolylineChannelRouter
	{
		
		internal const int MinimumSegmentIndex = 1;
		private PolylineRoutingContext context;
		private HashMapping segmentChannels;
		
		///<summary>
		/// Initializes the algorithm with the given configuration.
		/// </summary>
		/// <param name="configuration">the configuration to use.</param>
		public virtual void Initialize(PolylineRoutingContext configuration)
		{
			context = configuration;
		}
		
		///<summary>
		/// Cleans up any state modifications that might have been performed due to prior runs.
		/// </summary>
		public virtual void Reset()
		{
			segmentChannels.Clear();
			context = null;
		}
		
		///<summary>
		/// The configuration that is used for the current call.
		/// </summary>
		protected virtual PolylineRoutingContext Configuration
		{
			get
			{
				return context;
			}
		}
		
		///<summary>
		/// Returns the graph of the current configuration.
		/// </summary>
		private LayoutGraph GetGraph()
		{
			return context.Graph;
		}
		
		///<summary>
		/// Distributes the segments of the edges to the channels, assigns their locations
		/// and writes the resulting paths to the graph.
		/// </summary>
		/// <param name="edges">the edges whose paths are written to the graph.</param>
		/// <param name="pathSearchResult">the original path-search result</param>
		public virtual void RouteEdges(EdgeList edges, PathInfoCache pathSearchResult)
		{
			LayoutGraph graph = GetGraph();
			if (graph.EdgeCount == 0)
			{
				return;
			}
			
			DoublyLinkedList channels = null;
			bool hasOverlaps = false;
			// Runs at most two passes. The first pass builds, sorts and groups the channels, then
			// tries to split overlapping segments with jogs. If no jog was inserted, the loop
			// stops after the first pass. Otherwise a second pass rebuilds every channel from the
			// changed routes. That pass does not look for overlaps again, because hasOverlaps is
			// already true.
			for (int pass = 0; pass < 2; pass++)
			{
				// The map from segment info to channel is filled again by BuildChannels. Entries
				// from the previous pass must not remain, because GetFreeRange would otherwise
				// resolve neighbors to stale channels.
				segmentChannels.Clear();
				channels = CreateChannels(pathSearchResult);
				
				InitializeMinimalDistances(channels);
				IComparer comparer = CreateChannelComparer(channels, pathSearchResult, context);
				SortChannels(channels, comparer);
				
				// Jogs are inserted only once. A second overlap search on the rebuilt channels
				// would run over segments that were already shifted.
				if (!hasOverlaps)
				{
					hasOverlaps = JoinOverlappingSegments(channels, pathSearchResult);
					if (!hasOverlaps)
					{
						// Segment groups are set during grouping in SortChannels. They are cleared
						// on both exits of the pass so the next pass or ApplyLocations does not
						// see groups from a previous sort.
						ClearSegmentGroups(channels);
						break;
					}
				}
				ClearSegmentGroups(channels);
			}
			
			// Locations are applied only to the channels of the last pass, so the written routes
			// reflect any inserted jogs.
			ApplyLocations(channels);
			
			IEdgeCursor cursor = edges.Edges();
			while (cursor.Ok)
			{
				Edge edge = cursor.Edge;
				PolylineEdgeRoute2 route = pathSearchResult.GetPathInfo(edge);
				graph.SetPath(edge, route.CreatePointList());
				cursor.Next();
			}
			// The flag is true whenever at least one jog was inserted, even though the second pass
			// rebuilt the channels afterwards.
			pathSearchResult.SetHasOverlappingSegments(hasOverlaps);
		}
		
		///<summary>
		/// Resets the segment groups of all segment infos in the given channels.
		/// </summary>
		/// <param name="channels">The channels to access the segment infos</param>
		private void ClearSegmentGroups(DoublyLinkedList channels)
		{
			// This walks the list with Previous() starting from FirstCell, unlike the other loops,
			// which go forward.
			for (LinkedNode cell = channels.FirstCell; cell != null; cell = cell.Previous())
			{
				Channel channel = (Channel) cell.Info;
				IIterator infos = channel.GetSegments().GetIterator();
				while (infos.HasNext)
				{
					CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
					info.SetSegmentGroup(null);
				}
			}
		}
		
		///<summary>
		/// Inserts jogs for overlapping segment infos in all given channels.
		/// </summary>
		/// <param name="channels">the channels to work with</param>
		/// <returns>whether any segment was changed</returns>
		private bool JoinOverlappingSegments(DoublyLinkedList channels, PathInfoCache pathSearchResult)
		{
			bool changed = false;
			IIterator iterator = channels.GetIterator();
			
			while (true)
			{
				
				if (!(iterator.HasNext))
				{
					break;
				}
				Channel channel = (Channel) iterator.Next();
				changed |= JoinOverlappingSegments(channel, pathSearchResult);
			}
			return changed;
		}
		
		///<summary>
		/// Looks for neighboring segment infos of the channel that share the same coordinate and
		/// whose free ranges overlap partially. One of the two segments is moved away by inserting a jog.
		/// </summary>
		/// <returns>whether any segment was changed</returns>
		private bool JoinOverlappingSegments(Channel channel, PathInfoCache pathSearchResult)
		{
			bool changed = false;
			IList infos = channel.GetSegments();
			CompositeSegmentInfo previous = null;
			IIterator iterator = infos.GetIterator();
			
			while (iterator.HasNext)
			{
				CompositeSegmentInfo current = (CompositeSegmentInfo) iterator.Next();
				
				// A pair is considered only when at least one of the two is movable and neither is
				// already part of a sorted fixed group. They must also belong to different
				// location groups and lie on the same coordinate. The neighbors come from the
				// sorted channel list, so only adjacent entries are compared.
				if (previous != null
					&& !(previous.Fixed && current.Fixed)
					&& previous.GetSegmentGroup() == null
					&& current.GetSegmentGroup() == null
					&& IsDifferentGroup(previous, current)
					&& HaveSameCoordinate(previous, current, channel))
				{
					PolylineEdgeRoute2 previousRoute = GetRoute(previous, pathSearchResult);
					PolylineEdgeRoute2 currentRoute = GetRoute(current, pathSearchResult);
					Interval previousRange = GetFreeRange(previous, previousRoute);
					Interval currentRange = GetFreeRange(current, currentRoute);
					
					// Both free ranges must be known, and their distance must be zero, which means
					// they touch or overlap.
					if (previousRange != null && currentRange != null && previousRange.DistanceTo(currentRange) == 0.0)
					{
						Interval overlap = Interval.Intersection(previousRange, currentRange);
						// A jog is useful only for a partial overlap. If the overlap equals either
						// whole range, one range contains the other and nothing is split. For
						// example, ranges [0,10] and [5,20] give overlap [5,10], which is smaller
						// than both, so a jog is tried.
						if (overlap.Size < previousRange.Size && overlap.Size < currentRange.Size)
						{
							// "lower" is the segment whose free range starts first. Its extension
							// is measured below the overlap, and the extension of "upper" is
							// measured above it.
							bool previousFirst = previousRange.Min < currentRange.Min;
							CompositeSegmentInfo lower = previousFirst ? previous : current;
							CompositeSegmentInfo upper = previousFirst ? current : previous;
							
							Interval lowerExtension = GetLowerExtension(overlap, lower);
							Interval upperExtension = GetUpperExtension(overlap, upper);
							
							// A segment running in the negative direction reaches the lower end of
							// its range through its previous segment. A positive one reaches it
							// through its next segment. The upper segment uses the opposite rule.
							bool lowerTowardsPrevious = !IsPositiveDirection(lower);
							bool lowerMovable = CanInsertJog(lower, lowerExtension, lowerTowardsPrevious, pathSearchResult);
							bool upperTowardsPrevious = IsPositiveDirection(upper);
							bool upperMovable = CanInsertJog(upper, upperExtension, upperTowardsPrevious, pathSearchResult);
							
							if (lowerMovable || upperMovable)
							{
								// The lower segment is preferred when both can move and its
								// extension is at least as large. Ties go to the lower one.
								bool useLower = lowerMovable && (!upperMovable || lowerExtension.Size >= upperExtension.Size);
								CompositeSegmentInfo moved = useLower ? lower : upper;
								bool movedPositive = IsPositiveDirection(moved);
								// If useLower equals previousFirst, the moved segment is the
								// previous one; otherwise it is the current one. The XOR selects
								// the matching route.
								PolylineEdgeRoute2 movedRoute = (useLower ^ previousFirst) ? currentRoute : previousRoute;
								bool towardsPrevious = useLower ? lowerTowardsPrevious : upperTowardsPrevious;
								int neighborIndex = towardsPrevious ? moved.SegmentIndex - 1 : moved.SegmentIndex + 1;
								Interval extension = useLower ? lowerExtension : upperExtension;
								
								CompositeSegmentInfo neighbor = movedRoute.GetSegment(neighborIndex);
								bool neighborPositive = IsPositiveDirection(neighbor);
								// These XORs decide on which side of the moved segment the jog
								// goes and at which end of the neighbor's extension the connector
								// attaches. Both depend on the directions of the moved segment and
								// its neighbor.
								bool jogBefore = useLower ^ movedPositive;
								bool connectAtMinimum = jogBefore ^ neighborPositive;
								InsertJog(moved, neighbor, connectAtMinimum, jogBefore, extension, overlap, pathSearchResult);
								changed = true;
							}
						}
					}
				}
				
				previous = current;
			}
			return changed;
		}
		
		private static Interval GetUpperExtension(Interval overlap, CompositeSegmentInfo segment)
		{
			Interval extension = null;
			
			// When a minimal extension is present, the extension is computed from it, and only if
			// it lies entirely beyond the overlap. Otherwise the result stays null and
			// CanInsertJog rejects the segment.
			if (segment.MinExtension != null)
			{
				if (overlap.Max < segment.MinExtension.Min)
				{
					extension = Interval.Union(segment.MinExtension, Interval.CalcGap(segment.MinExtension, overlap));
				}
			}
			else
			{
				// Without a minimal extension, the usable space runs from the top of the overlap
				// to the end of the maximal extension.
				extension = new Interval(overlap.Max, segment.MaxExtension.Max);
			}
			return extension;
		}
		
		private static Interval GetLowerExtension(Interval overlap, CompositeSegmentInfo segment)
		{
			Interval extension = null;
			
			if (segment.MinExtension != null)
			{
				if (segment.MinExtension.Max < overlap.Min)
				{
					extension = Interval.Union(segment.MinExtension, Interval.CalcGap(segment.MinExtension, overlap));
				}
			}
			else
			{
				// The mirror of GetUpperExtension: without a minimal extension, the usable space
				// runs from the start of the maximal extension up to the overlap.
				extension = new Interval(segment.MaxExtension.Min, overlap.Min);
			}
			return extension;
		}
		
		///<summary>
		/// Determines whether the two segments share the same coordinate
		/// with a certain precision.
		/// </summary>
		/// <param name="segmentA">a</param>
		/// <param name="segmentB">b</param>
		/// <param name="reference">the channel that holds the segments</param>
		private static bool HaveSameCoordinate(CompositeSegmentInfo segmentA, CompositeSegmentInfo segmentB, Channel reference)
		{
			// Coordinates closer than one unit count as equal. For example, 10.0 and 10.6 match,
			// but 10.0 and 11.0 do not.
			return Math.Abs(reference.GetLocation(segmentA) - reference.GetLocation(segmentB)) < 1.0;
		}
		
		private static bool IsDifferentGroup(CompositeSegmentInfo segmentA, CompositeSegmentInfo segmentB)
		{
			// Segments without a group always count as different. Grouped segments are compared by
			// reference.
			return segmentA.FixedLocationSegmentGroup == null || !(segmentA.FixedLocationSegmentGroup == segmentB.FixedLocationSegmentGroup);
		}
		
		///<summary>
		/// Inserts a jog between the given segment and its neighbor. If the segments belong to a
		/// group, a jog is inserted for every edge of the group.
		/// </summary>
		private void InsertJog(CompositeSegmentInfo segment, CompositeSegmentInfo neighbor, bool connectAtMinimum, bool jogBefore, Interval extension, Interval overlap, PathInfoCache pathSearchResult)
		{
			int segmentIndex = segment.SegmentIndex;
			int neighborIndex = neighbor.SegmentIndex;
			
			// The group is taken from whichever of the two segments comes first in the route. That
			// group then defines which edges receive the jog together.
			FixedLocationSegmentGroup group = segmentIndex < neighborIndex ? segment.FixedLocationSegmentGroup : neighbor.FixedLocationSegmentGroup;
			
			if (group == null)
			{
				PolylineEdgeRoute2 route = pathSearchResult.GetPathInfo(segment.Edge);
				CompositeSegmentInfo connector = CreateConnector(segment, neighbor, connectAtMinimum, extension);
				CompositeSegmentInfo shiftedSegment = CreateShiftedSegment(segment, neighbor, jogBefore, extension, overlap);
				
				Interval segmentExtension = segment.MinExtension;
				if (segmentExtension != null)
				{
					// A segment that is not moved gets its minimal extension collapsed to a single
					// point at the end where the jog attaches, so it no longer spans the overlap.
					double location = (jogBefore ^ IsPositiveDirection(segment)) ? segmentExtension.Min : segmentExtension.Max;
					segment.SetLocationRange(new Interval(location, location));
				}
				
				Interval neighborExtension = neighbor.MinExtension;
				if (neighborExtension != null)
				{
					double location = connectAtMinimum ? neighborExtension.Max : neighborExtension.Min;
					neighbor.SetLocationRange(new Interval(location, location));
				}
				
				// The connector and the shifted segment are inserted together. Indexes after them
				// therefore grow by two.
				route.InsertSegment(connector, shiftedSegment);
				return;
			}
			
			DoublyLinkedList connectors = new DoublyLinkedList();
			FixedLocationSegmentGroup connectorGroup = new FixedLocationSegmentGroup(extension, connectors);
			DoublyLinkedList shiftedSegments = new DoublyLinkedList();
			FixedLocationSegmentGroup shiftedGroup = new FixedLocationSegmentGroup(null, shiftedSegments);
			
			double minLocation = double.MaxValue;
			double maxLocation = double.MinValue;
			
			IIterator members = group.SegmentInfos.GetIterator();
			while (members.HasNext)
			{
				Edge edge = ((CompositeSegmentInfo) members.Next()).Edge;
				PolylineEdgeRoute2 route = pathSearchResult.GetPathInfo(edge);
				CompositeSegmentInfo first = route.GetSegment(segmentIndex);
				CompositeSegmentInfo second = route.GetSegment(neighborIndex);
				
				// Group members whose routes lack either index are skipped, so the group may end
				// up with fewer jogs than members.
				if (first == null || second == null)
				{
					continue;
				}
				
				CompositeSegmentInfo connector = CreateConnector(first, second, connectAtMinimum, extension);
				connector.FixedLocationSegmentGroup = connectorGroup;
				connectors.Add(connector);
				
				CompositeSegmentInfo shiftedSegment = CreateShiftedSegment(first, second, jogBefore, extension, overlap);
				shiftedSegments.Add(shiftedSegment);
				
				// The common range of the shifted group covers the location ranges of all shifted
				// segments.
				minLocation = Math.Min(minLocation, shiftedSegment.LocationRange.Min);
				maxLocation = Math.Max(maxLocation, shiftedSegment.LocationRange.Max);
				
				Interval firstExtension = first.MinExtension;
				if (firstExtension != null)
				{
					double location = (jogBefore ^ IsPositiveDirection(first)) ? firstExtension.Min : firstExtension.Max;
					first.SetLocationRange(new Interval(location, location));
				}
				
				Interval secondExtension = second.MinExtension;
				if (secondExtension != null)
				{
					double location = connectAtMinimum ? secondExtension.Max : secondExtension.Min;
					second.SetLocationRange(new Interval(location, location));
				}
				
				route.InsertSegment(connector, shiftedSegment);
			}
			
			// The connector group is given the extension as its range when it is created. The
			// shifted group gets its range only after all members are known.
			connectorGroup.ComputeCommonLocation();
			shiftedGroup.SetCommonLocationRange(new Interval(minLocation, maxLocation));
			
			IIterator shifted = shiftedSegments.GetIterator();
			while (shifted.HasNext)
			{
				CompositeSegmentInfo shiftedSegment = (CompositeSegmentInfo) shifted.Next();
				shiftedSegment.FixedLocationSegmentGroup = shiftedGroup;
			}
			
			shiftedGroup.ComputeCommonLocation();
		}
		
		private CompositeSegmentInfo CreateShiftedSegment(CompositeSegmentInfo segment, CompositeSegmentInfo neighbor, bool jogBefore, Interval extension, Interval overlap)
		{
			// The shifted segment must lie strictly inside the neighbor's maximal extension, with
			// one unit kept free at each end. For example, an extension of [0,50] gives the range
			// [1,49].
			Interval range = new Interval(neighbor.MaxExtension.Min + 1.0, neighbor.MaxExtension.Max - 1.0);
			
			// If the jog goes before the segment, the shifted copy takes the old index. Otherwise
			// it follows the connector, two places on.
			int index = jogBefore ? segment.SegmentIndex : segment.SegmentIndex + 2;
			
			return new CompositeSegmentInfo(segment.Edge, index, segment.Direction, range, overlap, Interval.Union(extension, overlap), null);
		}
		
		private CompositeSegmentInfo CreateConnector(CompositeSegmentInfo segment, CompositeSegmentInfo neighbor, bool connectAtMinimum, Interval extension)
		{
			Interval location;
			
			if (connectAtMinimum)
			{
				location = new Interval(neighbor.MaxExtension.Min, neighbor.MaxExtension.Min);
			}
			else
			{
				location = new Interval(neighbor.MaxExtension.Max, neighbor.MaxExtension.Max);
			}
			
			// The connector sits at index +1, runs in the neighbor's direction, and is pinned to
			// one end of the neighbor's maximal extension.
			return new CompositeSegmentInfo(segment.Edge, segment.SegmentIndex + 1, neighbor.Direction, extension, location, neighbor.MaxExtension, null);
		}
		
		///<summary>
		/// Determines whether a jog can be inserted next to the given segment, i.e. whether all
		/// segments of its group have a neighboring segment with the same direction.
		/// </summary>
		private bool CanInsertJog(CompositeSegmentInfo segment, Interval extension, bool towardsPrevious, PathInfoCache pathSearchResult)
		{
			if (extension == null)
			{
				return false;
			}
			
			if (segment.FixedLocationSegmentGroup == null)
			{
				return true;
			}
			
			Direction direction = Direction.None;
			int index = towardsPrevious ? segment.SegmentIndex - 1 : segment.SegmentIndex + 1;
			
			// A segment at index 0 has no previous segment toward which a jog could go.
			if (index < 0)
			{
				return false;
			}
			
			IIterator members = segment.FixedLocationSegmentGroup.SegmentInfos.GetIterator();
			while (members.HasNext)
			{
				CompositeSegmentInfo member = (CompositeSegmentInfo) members.Next();
				
				PolylineEdgeRoute2 route = pathSearchResult.GetPathInfo(member.Edge);
				
				// Every member must have a segment at the target index, and all of those segments
				// must share one direction. Otherwise the group cannot be jogged uniformly.
				if (route.GetSegmentCount() <= index)
				{
					return false;
				}
				
				Direction neighborDirection = route.GetSegment(index).Direction;
				if (direction == Direction.None)
				{
					direction = neighborDirection;
				}
				else if (!direction.Equals(neighborDirection))
				{
					return false;
				}
			}
			
			return true;
		}
		
		private PolylineEdgeRoute2 GetRoute(CompositeSegmentInfo segment, PathInfoCache pathSearchResult)
		{
			PolylineEdgeRoute2 route;
			
			if (segment.Edge == null)
			{
				// Common infos of groups carry no edge. Their route is taken from the first
				// member, so the group is assumed to be non-empty.
				CompositeSegmentInfo member = (CompositeSegmentInfo) segment.FixedLocationSegmentGroup.SegmentInfos.Get(0);
				return GetRoute(member, pathSearchResult);
			}
			
			route = pathSearchResult.GetPathInfo(segment.Edge);
			
			return route;
		}
		
		private bool IsPositiveDirection(CompositeSegmentInfo segment)
		{
			return segment.Direction == Direction.Right || segment.Direction == Direction.Down;
		}
		
		///<summary>
		/// Returns the range between the locations of the previous and the next segment of the route,
		/// or <c>null</c> if one of them has no channel.
		/// </summary>
		private Interval GetFreeRange(CompositeSegmentInfo segment, PolylineEdgeRoute2 route)
		{
			int index = segment.SegmentIndex;
			double start;
			double end;
			
			// The first segment of a route has no previous segment. Its start is the end of its
			// maximal extension that lies opposite its direction.
			if (index == 0)
			{
				if (!IsPositiveDirection(segment))
				{
					start = segment.MaxExtension.Max;
				}
				else
				{
					start = segment.MaxExtension.Min;
				}
			}
			else
			{
				CompositeSegmentInfo previous = route.GetSegment(index - 1);
				
				// A sorted group or location group replaces its members in the channel, so the
				// neighbor is looked up through its common info.
				if (previous.GetSegmentGroup() != null)
				{
					previous = previous.GetSegmentGroup().CommonSegmentInfo;
				}
				else if (previous.FixedLocationSegmentGroup != null)
				{
					previous = previous.FixedLocationSegmentGroup.CommonSegmentInfo;
				}
				
				Channel previousChannel = (Channel) segmentChannels.Get(previous);
				if (previousChannel == null)
				{
					// A neighbor that was not assigned to any channel makes the free range
					// unknown. Overlap handling then skips the pair.
					return null;
				}
				
				// In this channel kind the stored Location is read directly. Otherwise the channel
				// computes the coordinate.
				if (previousChannel.IsOnlyContainingSegmentsOfFixedEdges())
				{
					start = previous.Location;
				}
				else
				{
					start = previousChannel.GetLocation(previous);
				}
			}
			
			// The last segment has no next segment, so its end is the end of its maximal extension
			// in its direction.
			if (index == route.GetSegmentCount() - 1)
			{
				if (!IsPositiveDirection(segment))
				{
					end = segment.MaxExtension.Min;
				}
				else
				{
					end = segment.MaxExtension.Max;
				}
			}
			else
			{
				CompositeSegmentInfo next = route.GetSegment(index + 1);
				
				if (next.GetSegmentGroup() != null)
				{
					next = next.GetSegmentGroup().CommonSegmentInfo;
				}
				else if (next.FixedLocationSegmentGroup != null)
				{
					next = next.FixedLocationSegmentGroup.CommonSegmentInfo;
				}
				
				Channel nextChannel = (Channel) segmentChannels.Get(next);
				if (nextChannel == null)
				{
					return null;
				}
				
				if (nextChannel.IsOnlyContainingSegmentsOfFixedEdges())
				{
					end = next.Location;
				}
				else
				{
					end = nextChannel.GetLocation(next);
				}
			}
			
			// The interval is built from start and end as given, whatever the route's direction.
			return new Interval(start, end);
		}
		
		///<summary>
		/// Sets the minimal edge to edge distance of all segment infos of the
		/// given channels to the distance of their edges.
		/// </summary>
		private void InitializeMinimalDistances(DoublyLinkedList channels)
		{
			IIterator channelIterator = channels.GetIterator();
			while (channelIterator.HasNext)
			{
				Channel channel = (Channel) channelIterator.Next();
				IIterator infos = channel.GetSegments().GetIterator();
				while (infos.HasNext)
				{
					CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
					PolylineRouterSettings settings = context.Edgerouter.GetEdgeLayoutDescriptor(info.Edge);
					info.SetMinimalEdgeToEdgeDistance(settings.MinimalEdgeToEdgeDistance);
				}
			}
		}
		
		///<summary>
		/// Creates a comparator used to sort the segment infos of the given channels.
		/// </summary>
		/// <returns>the comparator class</returns>
		protected virtual IComparer CreateChannelComparer(DoublyLinkedList channels, PathInfoCache pathSearchResult, PolylineRoutingContext configuration)
		{
			return new ChannelOrderComparer(channels, pathSearchResult, configuration);
		}
		
		///<summary>
		/// Whether the two segment infos interleave in the current layout.
		/// </summary>
		/// <param name="segA">a segment info</param>
		/// <param name="segB">a segment info</param>
		/// <returns>whether they interleave</returns>
		private bool AreInterleaving(CompositeSegmentInfo segA, CompositeSegmentInfo segB)
		{
			EdgeRouter descriptors = context.Edgerouter;
			double distanceA = descriptors.GetEdgeLayoutDescriptor(segA.Edge).MinimalEdgeToEdgeDistance;
			double distanceB = descriptors.GetEdgeLayoutDescriptor(segB.Edge).MinimalEdgeToEdgeDistance;
			// The larger of the two edge distances applies. Segments interleave only if their
			// maximal extensions meet and their location ranges are closer than that distance.
			double distance = Math.Max(distanceA, distanceB);
			return segA.MaxExtension.Intersects(segB.MaxExtension) && segA.LocationRange.DistanceTo(segB.LocationRange) < distance;
		}
		
		///<summary>
		/// Distributes the given segment infos to channels.
		/// </summary>
		private DoublyLinkedList BuildChannels(IList segmentInfos)
		{
			// The infos are sorted by the start of their location range, so a channel whose end
			// plus spacing lies before the current start can never intersect a later info and is
			// closed.
			ListSorter.a(segmentInfos, LocationComparer);
			DoublyLinkedList closedChannels = new DoublyLinkedList();
			DoublyLinkedList openChannels = new DoublyLinkedList();
			IIterator infos = segmentInfos.GetIterator();
			
			while (infos.HasNext)
			{
				CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
				double start = info.LocationRange.Min;
				
				DoublyLinkedList finished = new DoublyLinkedList();
				ICursor openCursor = openChannels.Cursor();
				while (openCursor.Ok)
				{
					Channel channel = (Channel) openCursor.Current;
					double distance = GetMaximalEdgeToEdgeDistance(channel);
					if (channel.WidthInterval.Max + distance < start)
					{
						finished.Add(channel);
					}
					openCursor.Next();
				}
				
				openChannels.RemoveAll(finished);
				closedChannels.AppendAll(finished);
				
				DoublyLinkedList intersecting = new DoublyLinkedList();
				ICursor intersectCursor = openChannels.Cursor();
				while (intersectCursor.Ok)
				{
					Channel channel = (Channel) intersectCursor.Current;
					if (IntersectsAny(channel, info))
					{
						intersecting.Add(channel);
					}
					intersectCursor.Next();
				}
				
				// An info that touches no open channel starts a new one. One that touches exactly
				// one joins it. One that touches several channels merges them all into a new
				// channel, since it links them.
				if (intersecting.Count == 0)
				{
					Channel channel = new Channel(info);
					openChannels.Add(channel);
				}
				else if (intersecting.Count == 1)
				{
					Channel channel = (Channel) intersecting.Get(0);
					channel.AddSegment(info);
				}
				else
				{
					Channel merged = new Channel(info);
					ICursor mergeCursor = intersecting.Cursor();
					while (mergeCursor.Ok)
					{
						Channel channel = (Channel) mergeCursor.Current;
						merged.Splice(channel);
						mergeCursor.Next();
					}
					openChannels.RemoveAll(intersecting);
					openChannels.Add(merged);
				}
			}
			
			// Open channels are still valid at the end and are added after the closed ones.
			closedChannels.AppendAll(openChannels);
			
			IIterator channelIterator = closedChannels.GetIterator();
			while (channelIterator.HasNext)
			{
				Channel channel = (Channel) channelIterator.Next();
				bool allMatch = true;
				IIterator channelInfos = channel.GetSegments().GetIterator();
				while (channelInfos.HasNext)
				{
					CompositeSegmentInfo channelInfo = (CompositeSegmentInfo) channelInfos.Next();
					segmentChannels.Put(channelInfo, channel);
					// The channel flag is true only if every info in it passes the check. An empty
					// channel would keep it true.
					if (!channelInfo.Fixed)
					{
						allMatch = false;
					}
				}
				channel.SetOnlyContainingSegmentsOfFixedEdges(allMatch);
			}
			
			return closedChannels;
		}
		
		///<summary>
		/// Returns the max of all minimal edge to edge distances of the segment infos.
		/// </summary>
		/// <param name="channel">the channel to work with</param>
		/// <returns>the max of all minimal edge to edge distances of the segment infos</returns>
		private double GetMaximalEdgeToEdgeDistance(Channel channel)
		{
			// The value starts at zero, so an empty channel adds no spacing.
			double maximum = 0.0;
			IIterator infos = channel.GetSegments().GetIterator();
			
			while (true)
			{
				
				if (!(infos.HasNext))
				{
					break;
				}
				CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
				double distance = context.Edgerouter.GetEdgeLayoutDescriptor(info.Edge).MinimalEdgeToEdgeDistance;
				maximum = Math.Max(maximum, distance);
			}
			return maximum;
		}
		
		///<summary>
		/// Determines if a segment interleaves with any segment of the given channel
		/// </summary>
		/// <param name="channel">the channel</param>
		/// <param name="info">an info</param>
		/// <returns>whether they do interleave</returns>
		private bool IntersectsAny(Channel channel, CompositeSegmentInfo info)
		{
			IIterator infos = channel.GetSegments().GetIterator();
			
			while (infos.HasNext)
			{
				CompositeSegmentInfo other = (CompositeSegmentInfo) infos.Next();
				
				if (AreInterleaving(info, other))
				{
					return true;
				}
			}
			
			return false;
		}
		
		///<summary>
		/// Creates the horizontal and vertical channels for the segments of all routed edges.
		/// </summary>
		private DoublyLinkedList CreateChannels(PathInfoCache pathSearchResult)
		{
			ObjectList horizontal = new ObjectList();
			ObjectList vertical = new ObjectList();
			
			IEdgeCursor cursor = GetGraph().CreateEdgeCursor();
			
			while (cursor.Ok)
			{
				Edge edge = cursor.Edge;
				
				PolylineEdgeRoute2 route = pathSearchResult.GetPathInfo(edge);
				
				if (route != null)
				{
					for (int i = 0; i < route.GetSegmentCount(); i++)
					{
						CompositeSegmentInfo segment = route.GetSegment(i);
						
						if (!segment.Vertical)
						{
							horizontal.Add(segment);
						}
						else
						{
							vertical.Add(segment);
						}
					}
				}
				
				cursor.Next();
			}
			
			// Horizontal and vertical segments are built into separate channels and then joined
			// into one list, horizontal first.
			DoublyLinkedList horizontalChannels = BuildChannels(horizontal);
			DoublyLinkedList verticalChannels = BuildChannels(vertical);
			
			DoublyLinkedList channels = horizontalChannels;
			channels.AppendAll(verticalChannels);
			
			return channels;
		}
		
		///<summary>
		/// Sorts the segment infos in the given channels using
		/// <paramref name="segmentInfoComparator" /> and assigns their tracks.
		/// </summary>
		/// <param name="segmentInfoComparator">the segment info comparator to use</param>
		private void SortChannels(DoublyLinkedList channels, IComparer segmentInfoComparator)
		{
			ICursor cursor = channels.Cursor();
			
			while (cursor.Ok)
			{
				Channel channel = (Channel) cursor.Current;
				
				// Channels with this flag set keep their stored locations and are not sorted or
				// given tracks.
				if (!channel.IsOnlyContainingSegmentsOfFixedEdges())
				{
					ProcessChannel(channel, segmentInfoComparator);
				}
				
				cursor.Next();
			}
		}
		
		private void ProcessChannel(Channel channel, IComparer segmentInfoComparator)
		{
			IList infos = channel.GetSegments();
			
			// The order of the steps matters. The list must be sorted before fixed runs are
			// grouped, and tracks are assigned to the grouped list before compaction.
			SortSegmentInfos(infos, segmentInfoComparator);
			
			GroupFixedSegments(channel);
			
			AssignTracks(channel);
			CompactTracks(channel);
			FinalizeChannel(channel);
		}
		
		///<summary>
		/// Sorts the given segment infos with respect to the given comparator.
		/// </summary>
		/// <remarks>
		/// This routine uses <i>Insertion sort</i> to sort the list.
		/// </remarks>
		/// <param name="segmentInfos">the list to sort</param>
		/// <param name="segmentInfoComparator">an Interval comparator</param>
		protected virtual void SortSegmentInfos(IList segmentInfos, IComparer segmentInfoComparator)
		{
			DoublyLinkedList sorted = new DoublyLinkedList();
			IIterator infos = segmentInfos.GetIterator();
			
			while (infos.HasNext)
			{
				CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
				
				LinkedNode insertBefore = null;
				LinkedNode cell = sorted.LastCell;
				
				// Despite its name, the walk starts at LastCell and steps with Next(). It stops at
				// the first element that sorts before the info. The info then goes before the last
				// element it sorted strictly ahead of; if there is none, it goes to the end. Ties
				// therefore keep insertion order.
				while (cell != null)
				{
					int comparison = segmentInfoComparator.Compare(info, cell.Info);
					if (comparison > 0)
					{
						break;
					}
					if (comparison < 0)
					{
						insertBefore = cell;
					}
					cell = cell.Next();
				}
				
				if (insertBefore == null)
				{
					sorted.AddLast(info);
				}
				else
				{
					sorted.InsertBefore(info, insertBefore);
				}
			}
			
			// The sort works on a copy and then replaces the list contents in place, so callers
			// that hold the list see the new order.
			segmentInfos.Clear();
			segmentInfos.AddAll(sorted);
		}
		
		///<summary>
		/// Assigns the location of each segment info of the given channels.
		/// </summary>
		/// <param name="channels">the channels to work with</param>
		private void ApplyLocations(DoublyLinkedList channels)
		{
			IIterator channelIterator = channels.GetIterator();
			
			while (true)
			{
				
				if (!(channelIterator.HasNext))
				{
					break;
				}
				Channel channel = (Channel) channelIterator.Next();
				
				InitializeLocations(channel);
				// Member locations are copied from the group's common info only after the
				// channel's own locations have been set.
				ApplyGroupLocations(channel);
			}
		}
		
		///<summary>
		/// Groups the fixed segment infos of the channel that share a location and replaces
		/// each group by its common segment info.
		/// </summary>
		private void GroupFixedSegments(Channel channel)
		{
			IList infos = channel.GetSegments();
			ObjectList groups = new ObjectList();
			HashMapping groupMap = new HashMapping();
			CompositeSegmentInfo lastFixed = null;
			ObjectList run = new ObjectList();
			
			IIterator infoIterator = infos.GetIterator();
			while (infoIterator.HasNext)
			{
				CompositeSegmentInfo info = (CompositeSegmentInfo) infoIterator.Next();
				
				FixedLocationSegmentGroup group = info.FixedLocationSegmentGroup;
				// Existing groups are collected once each. The map makes membership tests run by
				// reference.
				if (group != null && !groupMap.ContainsKey(group))
				{
					groupMap.Put(group, group);
					groups.Add(group);
				}
				
				if (!info.Fixed)
				{
					continue;
				}
				
				// Fixed infos whose locations differ by at least 1e-6 start a new run. Unfixed
				// infos between them do not break a run.
				if (lastFixed != null && Math.Abs(info.Location - lastFixed.Location) >= 1e-6)
				{
					MergeGroups(run, groups, groupMap);
					run.Clear();
				}
				
				run.Add(info);
				lastFixed = info;
			}
			
			// The last run has no following info to end it, so it is merged after the loop.
			MergeGroups(run, groups, groupMap);
			run.Clear();
			
			IIterator groupIterator = groups.GetIterator();
			while (groupIterator.HasNext)
			{
				FixedLocationSegmentGroup group = (FixedLocationSegmentGroup) groupIterator.Next();
				// The common info takes the largest edge distance of its members, so the group
				// keeps the widest spacing any member needs.
				double distance = group.CommonSegmentInfo.GetMinimalEdgeToEdgeDistance();
				IIterator members = group.SegmentInfos.GetIterator();
				while (members.HasNext)
				{
					CompositeSegmentInfo member = (CompositeSegmentInfo) members.Next();
					distance = Math.Max(distance, member.GetMinimalEdgeToEdgeDistance());
				}
				group.CommonSegmentInfo.SetMinimalEdgeToEdgeDistance(distance);
			}
			
			IIterator replaceIterator = groups.GetIterator();
			while (replaceIterator.HasNext)
			{
				FixedLocationSegmentGroup group = (FixedLocationSegmentGroup) replaceIterator.Next();
				
				int index = 0;
				IIterator members = group.SegmentInfos.GetIterator();
				while (members.HasNext)
				{
					CompositeSegmentInfo member = (CompositeSegmentInfo) members.Next();
					// The common info is inserted at the average list position of its members. For
					// example, positions 2, 3 and 7 give 12 / 3 = 4. Insertion happens before
					// removal, so the positions refer to the list as it was.
					index += infos.IndexOf(member);
				}
				index /= group.SegmentInfos.Count;
				
				CompositeSegmentInfo common = group.CommonSegmentInfo;
				segmentChannels.Put(common, channel);
				infos.Add(index, common);
				infos.RemoveAll(group.SegmentInfos);
				channel.AddSplice(group);
			}
		}
		
		///<summary>
		/// Helper method responsible for
		/// creating a new group from the segment infos in <c>run</c>
		/// and the groups they already belong to.
		/// </summary>
		/// <param name="run">the segment infos to process</param>
		/// <param name="groups">the list containing the groups</param>
		/// <param name="groupMap">a map that resolves groups to the group that replaced them</param>
		/// <returns>the new group or <c>null</c> if there were less than two segment infos</returns>
		private static FixedLocationSegmentGroup MergeGroups(ObjectList run, ObjectList groups, HashMapping groupMap)
		{
			// Runs of fewer than two infos create no group.
			if (run.Count > 1)
			{
				Interval range = ((CompositeSegmentInfo) run.Get(0)).LocationRange;
				FixedLocationSegmentGroup merged = new FixedLocationSegmentGroup(range, new DoublyLinkedList());
				
				groupMap.Put(merged, merged);
				groups.Add(merged);
				
				IIterator infos = run.GetIterator();
				while (infos.HasNext)
				{
					CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
					
					FixedLocationSegmentGroup group = info.FixedLocationSegmentGroup;
					
					if (group == null)
					{
						merged.SegmentInfos.Add(info);
						info.SetSegmentGroup(merged);
						continue;
					}
					
					// Only groups that have not yet been replaced are absorbed. The map then
					// redirects them to the merged group.
					if (group == groupMap.Get(group))
					{
						groupMap.Put(group, merged);
						groups.Remove(group);
						
						IList members = group.SegmentInfos;
						IIterator memberIterator = members.GetIterator();
						while (memberIterator.HasNext)
						{
							CompositeSegmentInfo member = (CompositeSegmentInfo) memberIterator.Next();
							member.SetSegmentGroup(merged);
							merged.SegmentInfos.Add(member);
						}
					}
				}
				
				merged.ComputeCommonLocation();
				CompositeSegmentInfo common = merged.CommonSegmentInfo;
				// The common info sits at the center of its computed range.
				common.Location = common.LocationRange.Center;
				
				return merged;
			}
			return null;
		}
		
		///<summary>
		/// Assigns the tracks of the segment infos of the given channel.
		/// </summary>
		/// <param name="channel">the channel to work with</param>
		protected virtual void AssignTracks(Channel channel)
		{
			new ChannelTrackAssigner(channel, context).d();
		}
		
		///<summary>
		/// Adjusts the spacing between the segment infos in the given channel.
		/// </summary>
		/// <param name="channel">the channel to work with</param>
		protected virtual void CompactTracks(Channel channel)
		{
			new ChannelTrackAssigner(channel, context).e();
		}
		
		///<summary>
		/// A final stage, adjusting the segment info positions of the given channel.
		/// </summary>
		/// <param name="channel">the channel to work with</param>
		protected virtual void FinalizeChannel(Channel channel)
		{
			ChannelTrackAssigner.a(channel, context);
		}
		
		private void InitializeLocations(Channel channel)
		{
			IIterator infos = channel.GetSegments().GetIterator();
			
			while (infos.HasNext)
			{
				CompositeSegmentInfo info = (CompositeSegmentInfo) infos.Next();
				
				// Fixed infos keep their location. Only free ones take the channel coordinate.
				if (info.Fixed)
				{
					continue;
				}
				
				double location = channel.GetLocation(info);
				
				info.Location = location;
			}
		}
		
		private void ApplyGroupLocations(Channel channel)
		{
			IList infos = channel.GetSegments();
			int count = channel.SpliceCount();
			
			for (int i = 0; i < count; i++)
			{
				FixedLocationSegmentGroup group = channel.GetSegmentGroup(i);
				CompositeSegmentInfo common = group.CommonSegmentInfo;
				int index = infos.IndexOf(common);
				
				// A group whose common info is no longer in the list is left unexpanded.
				if (index > -1)
				{
					infos.Remove(common);
					
					IIterator members = group.SegmentInfos.GetIterator();
					while (members.HasNext)
					{
						CompositeSegmentInfo member = (CompositeSegmentInfo) members.Next();
						if (member.Fixed)
						{
							continue;
						}
						member.Location = common.Location;
					}
					
					// Members are put back at the common info's position. Fixed members are
					// included but keep their own location.
					infos.AddAll(index, group.SegmentInfos);
				}
			}
		}
		
		private static readonly PolylineChannelRouter.SegmentLocationComparer LocationComparer = new PolylineChannelRouter.SegmentLocationComparer();
		
		///<summary>
		/// Initializes a new instance of the <see cref="PolylineChannelRouter" /> class.
		/// </summary>
		public PolylineChannelRouter()
		{
			segmentChannels = new HashMapping();
		}
		
		///<summary>
		/// Orders segment infos by the start of their location range.
		/// </summary>
		private class SegmentLocationComparer : IComparer
		{
			
			public virtual int Compare(object o1, object o2)
			{
				CompositeSegmentInfo first = (CompositeSegmentInfo) o1;
				CompositeSegmentInfo second = (CompositeSegmentInfo) o2;
				double difference = first.LocationRange.Min - second.LocationRange.Min;
				// Exactly equal starts compare as zero, so ties keep the order the sorter gives
				// them.
				if (difference == 0.0)
				{
					return 0;
				}
				
				return difference < 0.0 ? -1 : 1;
			}
		}
	}
}
