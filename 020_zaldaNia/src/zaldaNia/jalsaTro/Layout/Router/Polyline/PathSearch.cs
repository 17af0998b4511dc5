using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Base class for the edge routing algorithm that uses a shortest path search for routing
	/// through the cells of a partition grid.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The costs of the search are contributed by the registered <see cref="PathSearchPolicy" /> instances,
	/// the intervals at which a neighbor cell can be entered are contributed by the registered
	/// <see cref="IEntranceVisitor" /> instances.
	/// </para>
	/// <para>
	/// <see cref="FindPaths(EdgeRoutingContext)" /> handles the searching process and delegates to the other methods.
	/// </para>
	/// </remarks>
    public class PathSearch
    {
        private const double Epsilon = 1.0E-06;
        private const bool Verbose = false;
        private zaldaNia.jalsaTro.Algorithms.IEdgeMap paths;
        internal int entranceCount;
        private PolylineRoutingContext routingContext;
        private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList extensions;
        private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList entryStateListeners;
        private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList intervalCalculators;
        private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList visitedCells;
        private EntranceQueue queue;
        private StepBudget budget;

		/// <summary>
		/// Sets up the mechanism and data structures needed for the path searching.
		/// </summary>
		/// <remarks>
		/// Note that some configuration will take place while the search is running
		/// and has to be cleaned up following every run (<see cref="Clear" />).
		/// </remarks>
		public PathSearch()
		{
			extensions           = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			entryStateListeners  = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			intervalCalculators  = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			visitedCells         = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			queue                = new EntranceQueue();
		}

        /// <summary>
        /// Gets the list of <see cref="PathSearchPolicy" />s.
        /// </summary>
        /// <returns>The list of <see cref="PathSearchPolicy" />s.</returns>
        internal virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList GetExtensions()
        {
            return extensions;
        }


        /// <summary>
        /// Adds a <see cref="PathSearchPolicy" /> to the list of registered instances.
        /// </summary>
        /// <returns>Whether the list changed.</returns>
        public virtual bool AddExtension( PathSearchPolicy extension )
        {
            return extensions.Add( extension );
        }


        /// <summary>
        /// Removes a certain <see cref="PathSearchPolicy" /> from the list of registered instances.
        /// </summary>
        /// <returns>Whether the <see cref="PathSearchPolicy" /> was registered before this method was called.</returns>
        public virtual bool RemoveExtension( PathSearchPolicy extension )
        {
            return extensions.Remove( extension );
        }


        /// <summary>
        /// Gets the list of <see cref="EntryStateListener" />s.
        /// </summary>
        /// <returns>The list of <see cref="EntryStateListener" />s.</returns>
        internal virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList GetEntryStateListeners()
        {
            return entryStateListeners;
        }


        /// <summary>
        /// Adds an <see cref="EntryStateListener" />.
        /// </summary>
        internal virtual bool AddEntryStateListener( EntryStateListener entryStateChangeListener )
        {
            return entryStateListeners.Add( entryStateChangeListener );
        }


        /// <summary>
        /// Removes an <see cref="EntryStateListener" />.
        /// </summary>
        internal virtual bool RemoveEntryStateListener( EntryStateListener entryStateChangeListener )
        {
            return entryStateListeners.Remove( entryStateChangeListener );
        }


        /// <summary>
        /// The states used here are 1 when an entrance is queued, 0 when it is taken out as minimum
        /// and 2 when its priority is lowered.
        /// </summary>
        private void NotifyEntryStateListeners( SearchEntrance entrance, EdgeRoutingContext context, sbyte state )
        {
            zaldaNia.jalsaTro.Algorithms.ICursor listenerCursor = GetEntryStateListeners().Cursor();

            while( listenerCursor.Ok )
            {
                ( ( EntryStateListener )listenerCursor.Current ).OnEntryStateChanged( entrance, context, state );
                listenerCursor.Next();
            }
        }


        /// <summary>
        /// Gets the list of <see cref="IEntranceVisitor" />s.
        /// </summary>
        /// <returns>The list of <see cref="IEntranceVisitor" />s.</returns>
        internal virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList GetIntervalCalculators()
        {
            return intervalCalculators;
        }


        /// <summary>
        /// Adds an <see cref="IEntranceVisitor" />.
        /// </summary>
        /// <param name="enterIntervalCalculator">the <see cref="IEntranceVisitor" /> to add</param>
        /// <returns>whether the list changed</returns>
        public virtual bool AddIntervalCalculator( IEntranceVisitor enterIntervalCalculator )
        {
            return intervalCalculators.Add( enterIntervalCalculator );
        }


        /// <summary>
        /// Removes an <see cref="IEntranceVisitor" />.
        /// </summary>
        /// <param name="enterIntervalCalculator">the <see cref="IEntranceVisitor" /> to remove</param>
        /// <returns>true if it has previously been installed, false otherwise</returns>
        public virtual bool RemoveIntervalCalculator( IEntranceVisitor enterIntervalCalculator )
        {
            return intervalCalculators.Remove( enterIntervalCalculator );
        }


        /// <summary>
        /// Called before any graph is treated in the core layout algorithm to set up the
        /// data structures.
        /// </summary>
        /// <param name="configuration">the context data to configure for the next
        /// graph to come</param>
        /// <remarks>
        /// This method also initializes all installed <see cref="PathSearchPolicy" />s.
        /// </remarks>
        public virtual void Initialize( PolylineRoutingContext configuration ) {
            routingContext = configuration;
            paths = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedEdgeMap();
            // The neighbor count starts again for every graph.
            entranceCount     = 0;

            zaldaNia.jalsaTro.Util.IIterator it2 = extensions.GetIterator();
            while( it2.HasNext )
            {
                PathSearchPolicy extension = ( PathSearchPolicy )it2.Next();
                extension.Initialize( configuration );
            }
        }


        /// <summary>
        /// Called after every graph has been routed. Cleans up all installed
        /// <see cref="PathSearchPolicy" />s and the data structures of the search.
        /// </summary>
        public virtual void Clear()
        {
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList extensionList = GetExtensions();
            zaldaNia.jalsaTro.Algorithms.ICursor extensionCursor = extensionList.Cursor();
            while( extensionCursor.Ok )
            {
                ( ( PathSearchPolicy )extensionCursor.Current ).Cleanup();
                extensionCursor.Next();
            }

            // Policies are unregistered after cleanup, so the list has to be filled again before
            // the next Initialize.
            extensionList.Clear();
            // The graph must be read before the routing context is released below.
            LayoutGraph graph = routingContext.Graph;
            entryStateListeners.Clear();
            intervalCalculators.Clear();
            visitedCells.Clear();
            queue.Clear();
            budget = null;
            routingContext = null;
            this.paths = null;

            zaldaNia.jalsaTro.Algorithms.IDataAccessor accessor = graph.GetDataProvider( VisitedNeighborsKey );
            if( accessor != null )
            {
                zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IRankable visitedNeighbors = ( zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IRankable )accessor.Get( graph );
                if( visitedNeighbors != null )
                {
                    // The total number of examined neighbors is published only when the graph
                    // offers a provider under this key.
                    visitedNeighbors.Value = entranceCount;
                }
            }
        }


        /// <summary>
        /// Stores the <see cref="Path" /> found for an edge.
        /// </summary>
        /// <param name="edge">the edge the path belongs to</param>
        /// <param name="path">the <see cref="Path" /> of <paramref name="edge" /></param>
        internal virtual void SetPath( zaldaNia.jalsaTro.Algorithms.Edge edge, Path path )
        {
            this.paths.Set( edge, path );
        }


        /// <summary>
        /// Gets the search <see cref="Path" /> for one specific edge.
        /// </summary>
        /// <param name="edge">the edge of interest</param>
        /// <returns>
        /// the <see cref="Path" /> for <paramref name="edge" /> or <c>null</c> if there is none
        /// </returns>
        public virtual Path GetPath( zaldaNia.jalsaTro.Algorithms.Edge edge )
        {
            return ( Path )this.paths.Get( edge );
        }


        /// <summary>
        /// Searches a path for the current edge of the context. If the step budget runs out before
        /// a path is found, the penalties are gradually decreased and the search is repeated.
        /// </summary>
        /// <param name="context">the dynamic context information</param>
        protected virtual void RouteCurrentEdge( EdgeRoutingContext context )
        {
            zaldaNia.jalsaTro.Algorithms.Edge edge = context.CurrentEdge;
            bool pathFound = false;
            PolylineRouterSettings ceDescriptor = context.CurrentEdgeLayoutDescriptor;
            PenaltySettings oldPenaltySettings = ceDescriptor.PenaltySettings;
            double decreaseFactor = 0;

            while( !pathFound )
            {
                // Policies are told about every round, including relaxed repeats for the same
                // edge.
                zaldaNia.jalsaTro.Algorithms.ICursor roundCursor = GetExtensions().Cursor();
                while( roundCursor.Ok )
                {
                    ( ( PathSearchPolicy )roundCursor.Current ).BeforeEdgeLayout( context );
                    roundCursor.Next();
                }

                zaldaNia.jalsaTro.Util.IIterator startIterator = CreateStartEntrances( context ).GetIterator();
                while( startIterator.HasNext )
                {
                    SearchEntrance start = ( SearchEntrance )startIterator.Next();
                    // The heuristic estimate is folded into Costs itself before queuing. Later
                    // step costs in ExpandNeighborCell are added on top of this value.
                    start.Costs = start.Costs + CalculateF( start );
                    queue.Add( start, start.Costs );
                    start.SetIsInQueue( true );
                    NotifyEntryStateListeners( start, context, 1 );
                }

                while( !queue.IsEmpty() )
                {
                    SearchEntrance entrance = queue.RemoveMin();
                    NotifyEntryStateListeners( entrance, context, 0 );
                    entrance.SetIsInQueue( false );
                    PartitionCell cell = entrance.Cell;

                    // A target cell ends the search only if every policy accepts the entrance.
                    // Otherwise the entrance is expanded like any other.
                    if( context.ContainsTarget( cell ) && IsValidTarget( entrance ) )
                    {
                        pathFound = true;
                        Path path = BuildPath( entrance, context.CurrentEdge );
                        OnPathFound( path );
                        SetPath( edge, path );
                        break;
                    }

                    zaldaNia.jalsaTro.Util.IList neighbors = routingContext.Edgerouter.Partition.GetNeighbors( cell );
                    // entranceCount sums the neighbors examined across all edges and rounds.
                    entranceCount += neighbors.Count;
                    zaldaNia.jalsaTro.Util.IIterator neighborIterator = neighbors.GetIterator();
                    while( neighborIterator.HasNext )
                    {
                        ExpandNeighborCell( entrance, ( PartitionCell )neighborIterator.Next(), context );
                    }

                    // At full relaxation (decreaseFactor 1.0) the budget is no longer consulted.
                    // The last round then runs until a target is accepted or the queue drains, so
                    // it cannot end in another relaxation step.
                    if( decreaseFactor < 1.0 && budget.Advance() )
                        break;
                }

                if( pathFound )
                {
                    // A relaxed round replaced the descriptor's settings with a scaled clone. The
                    // original object must be put back so the next edge starts unrelaxed.
                    if( !ReferenceEquals( ceDescriptor.PenaltySettings, oldPenaltySettings ) )
                        ceDescriptor.PenaltySettings = oldPenaltySettings;
                    // pathFound is now true, so this continue ends the outer loop and proceeds to
                    // FinishEdge.
                    continue;
                }

                zaldaNia.jalsaTro.Algorithms.ICursor failedCursor = GetExtensions().Cursor();
                while( failedCursor.Ok )
                {
                    ( ( PathSearchPolicy )failedCursor.Current ).EdgeLayoutFinished( context );
                    failedCursor.Next();
                }

                // An empty queue means the search space was exhausted rather than cut off by the
                // budget. Relaxing penalties cannot help then, so the edge is left without a path
                // and the original settings are restored.
                if( queue.IsEmpty() )
                {
                    if( !ReferenceEquals( ceDescriptor.PenaltySettings, oldPenaltySettings ) )
                        ceDescriptor.PenaltySettings = oldPenaltySettings;
                    break;
                }

                // Scaling always starts from a clone of the original settings, so the factors do
                // not compound across rounds. The caller's settings object is never modified.
                PenaltySettings penaltySettings = oldPenaltySettings.Clone();
                // The factor grows by 0.25 per failed round (0.25, 0.5, 0.75, 1.0), so at most
                // four relaxed rounds follow the first one.
                decreaseFactor = System.Math.Min( 1.0, decreaseFactor + 0.25 );
                ScalePenalties( penaltySettings, decreaseFactor, context );
                ceDescriptor.PenaltySettings = penaltySettings;
            }

            zaldaNia.jalsaTro.Algorithms.ICursor finishCursor = GetExtensions().Cursor();
            while( finishCursor.Ok )
            {
                ( ( PathSearchPolicy )finishCursor.Current ).EdgeLayoutFinished( context );
                finishCursor.Next();
            }

            // Neighbor information is reset only here, once per edge. Entrances registered across
            // all relaxation rounds of this edge stay visible to GetEntrancesWithin until this
            // call.
            ClearList();
        }


        /// <summary>
        /// Called by <see cref="RouteCurrentEdge(EdgeRoutingContext)" /> to lower the penalties gradually in
        /// order to first try to generate a route that is as close to the ideal structure as
        /// possible.
        /// </summary>
        /// <param name="penaltySettings">the <see cref="PenaltySettings" /> to modify</param>
        /// <param name="decreaseFactor">the decrease coefficient</param>
        /// <param name="context">the dynamic context information</param>
        protected virtual void ScalePenalties( PenaltySettings penaltySettings, double decreaseFactor, EdgeRoutingContext context )
        {
            // Each penalty group fades at its own rate. At decreaseFactor 0.25 node crossings keep
            // factor 1, monotony, grouping and port penalties get 0.5, distance penalties get
            // 0.125 and edge and label crossings get 0. At 0.5 node crossings keep 0.6 and all
            // others are 0. At 0.75 node crossings keep 0.1, and at 1.0 every penalty is 0.
            double penalty = 1 - System.Math.Min( 1, System.Math.Max( 0, decreaseFactor - 0.3 ) * 2 );
            penaltySettings.NodeCrossingPenalty = (int) MathUtils.Round( penaltySettings.NodeCrossingPenalty * penalty );
            // Factor 2 halves these penalties at 0.25 and removes them from 0.5 on.
            penalty = 1 - System.Math.Min( 1, decreaseFactor * 2 );
            penaltySettings.MonotonyViolationPenalty = (int) MathUtils.Round( penaltySettings.MonotonyViolationPenalty * penalty );
            penaltySettings.InvalidEdgeGroupingPenalty = (int) MathUtils.Round( penaltySettings.InvalidEdgeGroupingPenalty * penalty );
            penaltySettings.PortViolationPenalty = (int) MathUtils.Round( penaltySettings.PortViolationPenalty * penalty );
            // Factor 3.5 drops these distance penalties to 0 once decreaseFactor reaches about
            // 0.286.
            penalty = 1 - System.Math.Min( 1, decreaseFactor * 3.5 );
            penaltySettings.BendsInNodeToEdgeDistancePenalty = (int) MathUtils.Round( penaltySettings.BendsInNodeToEdgeDistancePenalty * penalty );
            penaltySettings.MinimalEdgeToEdgeDistancePenalty = (int) MathUtils.Round( penaltySettings.MinimalEdgeToEdgeDistancePenalty * penalty );
            penaltySettings.MinimalNodeToEdgeDistancePenalty = (int) MathUtils.Round( penaltySettings.MinimalNodeToEdgeDistancePenalty * penalty );
            penaltySettings.MinimalGroupNodeToEdgeDistancePenalty = (int) MathUtils.Round( penaltySettings.MinimalGroupNodeToEdgeDistancePenalty * penalty );
            penaltySettings.MinimalNodeCornerDistancePenalty = (int) MathUtils.Round( penaltySettings.MinimalNodeCornerDistancePenalty * penalty );
            penaltySettings.MinimalFirstLastSegmentLengthPenalty = (int) MathUtils.Round( penaltySettings.MinimalFirstLastSegmentLengthPenalty * penalty );
            penaltySettings.PartitionGridCellReentrancePenalty = (int) MathUtils.Round( penaltySettings.PartitionGridCellReentrancePenalty * penalty );
            // Factor 10 means these crossing penalties already vanish at decreaseFactor 0.1 and
            // above.
            penalty = 1 - System.Math.Min( 1, decreaseFactor * 10 );
            penaltySettings.EdgeCrossingPenalty = (int) MathUtils.Round( penaltySettings.EdgeCrossingPenalty * penalty );
            penaltySettings.GroupNodeCrossingPenalty = (int) MathUtils.Round( penaltySettings.GroupNodeCrossingPenalty * penalty );
            penaltySettings.NodeLabelCrossingPenalty = (int) MathUtils.Round( penaltySettings.NodeLabelCrossingPenalty * penalty );
            penaltySettings.EdgeLabelCrossingPenalty = (int) MathUtils.Round( penaltySettings.EdgeLabelCrossingPenalty * penalty );
        }


        /// <summary>
        /// Estimates the remaining costs for a new <see cref="SearchEntrance" />.
        /// </summary>
        /// <param name="entry">the <see cref="SearchEntrance" /> to estimate costs for</param>
        /// <returns>the estimated cost for this entry</returns>
        private double CalculateF( SearchEntrance entry )
        {
            double f = 0.0;
            zaldaNia.jalsaTro.Algorithms.ICursor extensionCursor = GetExtensions().Cursor();

            while( extensionCursor.Ok ) {
                PathSearchPolicy extension  = ( PathSearchPolicy )extensionCursor.Current;
                f += extension.GetFastCosts( entry );
                extensionCursor.Next();
            }

            return f;
        }


        /// <summary>
        /// This method cleans up the neighbor information of already visited
        /// <see cref="PartitionCell" />s and empties the queue.
        /// </summary>
        private void ClearList()
        {
            zaldaNia.jalsaTro.Algorithms.ICursor visitedCellsCursor = visitedCells.Cursor();

            while( visitedCellsCursor.Ok )
            {
                ( ( PartitionCell )visitedCellsCursor.Current ).SetNeighborInfo( null );
                visitedCellsCursor.Next();
            }
            visitedCells.Clear();
            queue.Clear();
        }


        /// <summary>
        /// Searches a path for every edge of the context. Each edge gets a time budget that depends on
        /// the remaining time and the number of remaining edges; afterwards the found paths are stored
        /// in the path information of the context.
        /// </summary>
        /// <param name="context">the dynamic context information</param>
        public virtual void FindPaths( EdgeRoutingContext context )
        {
            int remainingEdges = context.Edges.Size;

            // Without edges, no policy receives BeginPathSearch or EndPathSearch.
            if ( remainingEdges == 0 ) return;

            long deadline = MathUtils.CurrentTimeMillis() + context.GetMaximumDurationForEdges();

            zaldaNia.jalsaTro.Algorithms.ICursor beginCursor = GetExtensions().Cursor();
            while( beginCursor.Ok )
            {
                ( ( PathSearchPolicy )beginCursor.Current ).BeforeRouting( context );
                beginCursor.Next();
            }

            zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = context.Edges;
            while ( edgeCursor.Ok )
            {
                zaldaNia.jalsaTro.Algorithms.Edge currentEdge = edgeCursor.Edge;
                context.CurrentEdge = currentEdge;

                // long.MaxValue as the minimal duration per edge selects the unlimited budget.
                if ( context.GetMinimalDurationPerEdge() != long.MaxValue )
                {
                    long now = MathUtils.CurrentTimeMillis();
                    // The remaining time is shared evenly among the edges still to route, so time
                    // left unused by fast edges goes to later ones. For example, 9000 ms left with
                    // 3 edges gives each 3000 ms, but never less than the minimal duration per
                    // edge. When the deadline has passed, the share is negative and the minimum
                    // applies.
                    long share = ( deadline - now ) / remainingEdges;
                    long end = now + System.Math.Max( share, context.GetMinimalDurationPerEdge() );
                    budget = new AdaptiveTimeBudget( now, end );
                }
                else
                {
                    budget = new UnlimitedBudget();
                }

                RouteCurrentEdge( context );
                remainingEdges--;
                edgeCursor.Next();
            }

            zaldaNia.jalsaTro.Algorithms.ICursor endCursor = GetExtensions().Cursor();
            while( endCursor.Ok )
            {
                ( ( PathSearchPolicy )endCursor.Current ).AfterRouting( context );
                endCursor.Next();
            }

            // Paths are copied into the path infos only after all edges are routed. Segments of
            // earlier edges are therefore not registered in the cells' segment managers while
            // later edges are searched.
            PathInfoCache pathInfos = context.PathInfos;
            zaldaNia.jalsaTro.Algorithms.IEdgeCursor resultCursor = context.Edges;
            while( resultCursor.Ok )
            {
                zaldaNia.jalsaTro.Algorithms.Edge resultEdge = resultCursor.Edge;
                Path path = GetPath( resultEdge );
                if( path != null )
                {
                    pathInfos.SetEdgePath( resultEdge, path );
                    PolylineEdgeRoute2 pathInfo = pathInfos.GetPathInfo( resultEdge );
                    if( pathInfo != null )
                    {
                        // Each edge cell info is added to the segment manager of its own cell.
                        RegisterEdgeCellInfos( pathInfo );
                    }
                }
                resultCursor.Next();
            }

            zaldaNia.jalsaTro.Algorithms.ICursor infoCursor = GetExtensions().Cursor();
            while( infoCursor.Ok )
            {
                ( ( PathSearchPolicy )infoCursor.Current ).ProcessPathSearchResult( pathInfos );
                infoCursor.Next();
            }
        }


        private void RegisterEdgeCellInfos( PolylineEdgeRoute2 pathInfo )
        {
            zaldaNia.jalsaTro.Util.IIterator it = pathInfo.EdgeCellInfos.GetIterator();

            while( it.HasNext )
            {
                PolylineEdgeRoute edgeCellInfo = ( PolylineEdgeRoute )it.Next();
                edgeCellInfo.Cell.GetSegmentManager().Add( edgeCellInfo );
            }
        }


        /// <summary>
        /// Informs all registered <see cref="PathSearchPolicy" />s about a found <see cref="Path" />.
        /// </summary>
        /// <param name="path">the found path</param>
        protected virtual void OnPathFound( Path path )
        {
            zaldaNia.jalsaTro.Algorithms.ICursor extensionCursor = GetExtensions().Cursor();

            while( extensionCursor.Ok )
            {
                ((PathSearchPolicy) extensionCursor.Current).CommitPath(path);
                extensionCursor.Next();
            }
        }


        /// <summary>
        /// Generates a list of <see cref="SearchEntrance" />s that represent the starting-points
        /// of a path search described by <paramref name="context" />.
        /// </summary>
        /// <param name="context">the <see cref="EdgeRoutingContext" /> for the search</param>
        /// <returns>a list of starting-points for a <see cref="Path" />-search</returns>
        private zaldaNia.jalsaTro.Algorithms.DoublyLinkedList CreateStartEntrances( EdgeRoutingContext context )
        {
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList entryCandList = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();

            zaldaNia.jalsaTro.Algorithms.ICursor extensionCursor = GetExtensions().Cursor();
            while( extensionCursor.Ok )
            {
                ( ( PathSearchPolicy )extensionCursor.Current ).Prepare( entryCandList );
                extensionCursor.Next();
            }

            for( int i = 0, count = context.GetSourceCellCount(); i < count; i++ )
            {
                PartitionCell sourceCell = context.GetSourceCell( i );
                SearchEntrance sourceEntrance = new SearchEntrance( sourceCell );
                GraphPartition partition = routingContext.Edgerouter.Partition;
                zaldaNia.jalsaTro.Util.IList neighbors = partition.GetNeighbors( sourceCell );
                zaldaNia.jalsaTro.Util.IIterator neighborIterator = neighbors.GetIterator();

                while( neighborIterator.HasNext )
                {
                    PartitionCell neighborCell = ( PartitionCell )neighborIterator.Next();

                    // A neighbor that is itself a source cell is not a start. Entering it would
                    // only move within the source area.
                    if( context.ContainsSourceCell( neighborCell ) )
                        continue;

                    SearchEntrance entrance = new SearchEntrance( neighborCell );
                    // The source cell gets a bare entrance with no costs and only serves as
                    // predecessor, giving the first real entrance its direction and interval.
                    entrance.PreviousEntrance = sourceEntrance;
                    entrance.EnterDirection = GetEntranceDirection( sourceEntrance, neighborCell );
                    entrance.EnterInterval = GetCellOverlap( sourceCell, neighborCell );
                    entryCandList.Add( entrance );
                }
            }

            return entryCandList;
        }


        private zaldaNia.jalsaTro.Util.IList GetEnterIntervals( SearchEntrance currentEntrance, PartitionCell neighborCell, Direction direction, EdgeRoutingContext context )
        {
            ObjectList queue = new ObjectList();
            CellInterval cellInfo = GetCellOverlap( currentEntrance.Cell, neighborCell );

            // Neighbors are expected to share a border with the current cell.
            if ( cellInfo == null )
                throw new System.ArgumentException( "neighborCell has no common border with the PartitionCell of currentEntrance" );

            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList calculators = GetIntervalCalculators();

            if ( !calculators.Empty ) {
                int[] partitionOutcome = new int[calculators.Count];
                int index = 0;

                // Each calculator's intervals form one contiguous group in the list, and
                // partitionOutcome records how many intervals each group holds.
                for( zaldaNia.jalsaTro.Algorithms.LinkedNode node = calculators.FirstCell; node != null; node = node.Previous() )
                {
                    IEntranceVisitor calculator = ( IEntranceVisitor )node.Info;
                    int sizeBefore = queue.Count;
                    calculator.Visit( currentEntrance, neighborCell, cellInfo, queue, context );
                    partitionOutcome[index++] = queue.Count - sizeBefore;
                }

                int queueSize = queue.Count;
                if( queueSize > 1 )
                {
                    int groupStart = 0;
                    for( int i = 0; i < partitionOutcome.Length; i++ )
                    {
                        int groupEnd = groupStart + partitionOutcome[i];
                        // Intervals are intersected only with those of later groups, so each pair
                        // from different calculators is combined once. Intervals from the same
                        // calculator are never intersected with each other.
                        for( int j = groupStart; j < groupEnd; j++ )
                        {
                            CellInterval first = ( CellInterval )queue.Get( j );
                            // The bound queueSize excludes intersections appended during this
                            // loop, so new intersections are not intersected again.
                            for( int k = groupEnd; k < queueSize; k++ )
                            {
                                CellInterval second = ( CellInterval )queue.Get( k );
                                // When one interval contains the other, the intersection would
                                // only repeat the smaller one, so it is skipped.
                                if( first.Contains( second ) || second.Contains( first ) )
                                    continue;

                                CellInterval intersection = CellInterval.Intersection( first, second );
                                if( intersection != null )
                                    queue.Add( intersection );
                            }
                        }
                        groupStart += partitionOutcome[i];
                    }
                }
            }

            // The whole shared border is always offered last, so every neighbor is enterable even
            // when no calculator contributes an interval.
            queue.Add( cellInfo );

            // Splitting around the previous enter interval happens only when the route keeps its
            // direction and that interval is known.
            if ( !ReferenceEquals( direction, currentEntrance.EnterDirection ) )
                return queue;

            if ( currentEntrance.EnterInterval == null )
                return queue;

            double location = cellInfo.Location;
            bool vertical = cellInfo.Vertical;
            Interval enterRange = currentEntrance.EnterInterval.Range;
            // The range is widened by 0.1 on each side so the split pieces stay clear of the enter
            // range. For example, enter range [10, 20] and border range [0, 30] yield [0, 9.9],
            // [20.1, 30] and [10, 20].
            Interval extendedRange = new Interval( enterRange.Min - 0.1, enterRange.Max + 0.1 );
            NodeSet knownRanges = new NodeSet();
            ObjectList result = new ObjectList();
            zaldaNia.jalsaTro.Util.IIterator it = queue.GetIterator();

            while( it.HasNext )
            {
                CellInterval interval = ( CellInterval )it.Next();
                Interval range = interval.Range;

                // A range that lies apart from the widened range, or fully contains the enter
                // range, is kept unsplit.
                if( extendedRange.DistanceTo( range ) > 0.0 || range.Contains( enterRange ) )
                {
                    // knownRanges drops intervals with a range already produced.
                    if( knownRanges.Add( range ) )
                        result.Add( interval );
                    continue;
                }

                if( range.Min < extendedRange.Min )
                {
                    Interval lower = new Interval( range.Min, extendedRange.Min );
                    if( knownRanges.Add( lower ) )
                        result.Add( new CellInterval( lower, location, vertical ) );
                }

                if( range.Max > extendedRange.Max )
                {
                    Interval upper = new Interval( extendedRange.Max, range.Max );
                    if( knownRanges.Add( upper ) )
                        result.Add( new CellInterval( upper, location, vertical ) );
                }

                Interval overlap = Interval.Intersection( enterRange, range );
                if( overlap != null && knownRanges.Add( overlap ) )
                    result.Add( new CellInterval( overlap, location, vertical ) );
            }

            return result;
        }


        private bool IsValidTarget( SearchEntrance entrance )
        {
            zaldaNia.jalsaTro.Algorithms.ICursor extensionCursor = GetExtensions().Cursor();

            while ( extensionCursor.Ok )
            {
                PathSearchPolicy extension = ( PathSearchPolicy )extensionCursor.Current;
                if ( !extension.IsSearchPossible( entrance ) )
                    return false;

                extensionCursor.Next();
            }
            return true;
        }


        /// <summary>
        /// Creates or updates the <see cref="SearchEntrance" />s into <paramref name="neighborCell" /> that
        /// are reached from <paramref name="currentEntrance" /> and puts them into the queue.
        /// </summary>
        /// <param name="currentEntrance">the entrance that is expanded</param>
        /// <param name="neighborCell">the neighbor cell to enter</param>
        /// <param name="context">the dynamic context information</param>
        protected virtual void ExpandNeighborCell( SearchEntrance currentEntrance, PartitionCell neighborCell, EdgeRoutingContext context )
        {
            Direction direction = GetEntranceDirection( currentEntrance, neighborCell );
            zaldaNia.jalsaTro.Util.IList enterCellQueue = GetEnterIntervals( currentEntrance, neighborCell, direction, context );

            SearchEntrance[] existingEntrances = new SearchEntrance[enterCellQueue.Count];
            NodeSet knownRanges = new NodeSet( enterCellQueue.Count );
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList candidates = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            int queueIndex = 0;

            zaldaNia.jalsaTro.Util.IIterator enteredCellIterator = enterCellQueue.GetIterator();
            while( enteredCellIterator.HasNext )
            {
                CellInterval enterInterval = ( CellInterval )enteredCellIterator.Next();
                // Duplicate ranges are expanded once, and only the first interval with a range is
                // used.
                if( !knownRanges.Add( enterInterval.Range ) )
                    continue;

                SearchEntrance cheapest = GetCheapestEntrance( currentEntrance, neighborCell, enterInterval );
                // An entrance that already covers this interval and is cheaper than the current
                // one cannot be improved, because step costs are only added on top of the current
                // costs.
                if( cheapest != null && cheapest.Costs < currentEntrance.Costs )
                    continue;

                existingEntrances[queueIndex++] = cheapest;
                candidates.Add( enterInterval );
            }

            zaldaNia.jalsaTro.Algorithms.Edge edge = context.CurrentEdge;
            PartitionCell cell = currentEntrance.Cell;
            // The first entrance of a route has no previous cell info, so 0 is used as the exit
            // segment.
            int entranceExit = currentEntrance.PreviousEdgeCellInfo == null ? 0 : currentEntrance.PreviousEdgeCellInfo.ExitSegmentNo;

            CellInterval[] enterIntervals = new CellInterval[candidates.Count];
            PolylineEdgeRoute[] edgeCellInfos = new PolylineEdgeRoute[candidates.Count];
            double[] maxAllowedCosts = new double[candidates.Count];
            queueIndex = 0;

            zaldaNia.jalsaTro.Util.IIterator candidateIterator = candidates.GetIterator();
            while( candidateIterator.HasNext )
            {
                CellInterval enterInterval = ( CellInterval )candidateIterator.Next();
                enterIntervals[queueIndex] = enterInterval;
                edgeCellInfos[queueIndex] = new PolylineEdgeRoute( edge, cell, currentEntrance.EnterInterval, enterInterval, currentEntrance.EnterDirection, direction, entranceExit );
                SearchEntrance existing = existingEntrances[queueIndex];
                // The cost cap is the gap to the best existing entrance. A step costing more
                // cannot win, so policies may stop computing early. Without an existing entrance
                // the cap is double.MaxValue, meaning unbounded.
                maxAllowedCosts[queueIndex] = existing != null ? existing.Costs - currentEntrance.Costs : double.MaxValue;
                queueIndex++;
            }

            double[] costs = ComputeCostsWithinBudget( currentEntrance, neighborCell, enterIntervals, edgeCellInfos, context, maxAllowedCosts );

            for( queueIndex = 0; queueIndex < enterIntervals.Length; queueIndex++ )
            {
                CellInterval enterInterval = enterIntervals[queueIndex];
                double currentCost = currentEntrance.Costs + costs[queueIndex];
                SearchEntrance existing = existingEntrances[queueIndex];
                SearchEntrance currentEntry;

                if( existing == null )
                {
                    currentEntry = new SearchEntrance( neighborCell );
                }
                else
                {
                    // Only strictly cheaper arrivals replace an existing entrance, so on equal
                    // costs the earlier predecessor is kept.
                    if( currentCost >= existing.Costs )
                        continue;

                    // An existing entrance is reused only for the identical range; a different
                    // range gets its own entrance.
                    if( existing.EnterInterval.HasSameRange( enterInterval ) )
                    {
                        currentEntry = existing;
                        currentEntry.ClearStateInformation( null );
                    }
                    else
                    {
                        currentEntry = new SearchEntrance( neighborCell );
                    }
                }

                currentEntry.PreviousEntrance = currentEntrance;
                currentEntry.EnterInterval = enterInterval;
                currentEntry.Costs = currentCost;
                currentEntry.PreviousEdgeCellInfo = edgeCellInfos[queueIndex];

                if( currentEntry.IsInQueue() )
                {
                    double extensionCosts = SumExtensionCosts( currentEntry, context );
                    queue.UpdatePriority( currentEntry, currentCost + extensionCosts );
                    NotifyEntryStateListeners( currentEntry, context, 2 );
                }
                else
                {
                    currentEntry.SetIsInQueue( true );
                    // The enter direction is set only on entrances newly queued. An entrance
                    // updated in place keeps its earlier direction.
                    currentEntry.EnterDirection = direction;
                    double extensionCosts = SumExtensionCosts( currentEntry, context );
                    queue.Add( currentEntry, currentCost + extensionCosts );
                    // The entrance is registered only when first queued. An entrance updated in
                    // the queue is already registered under its cell.
                    RegisterEntrance( currentEntry, currentEntrance );
                    NotifyEntryStateListeners( currentEntry, context, 1 );
                }

                zaldaNia.jalsaTro.Util.IList covered = GetEntrancesWithin( currentEntrance, neighborCell, enterInterval );
                if( covered == null )
                    continue;

                zaldaNia.jalsaTro.Util.IIterator coveredIterator = covered.GetIterator();
                while( coveredIterator.HasNext )
                {
                    SearchEntrance other = ( SearchEntrance )coveredIterator.Next();
                    if( other == currentEntry || !queue.Contains( other ) )
                        continue;

                    // Queued entrances whose interval contains the new one and that cost more are
                    // dropped from the queue, since they lead into the same place at higher cost.
                    if( other.Costs > currentCost )
                    {
                        queue.Remove( other );
                        other.SetIsInQueue( false );
                    }
                }
            }
        }


        private void RegisterEntrance( SearchEntrance entrance, SearchEntrance previousEntrance )
        {
            // Entrances are recorded on the cell they were entered from, keyed by the entered
            // cell. This is where GetEntrancesWithin looks them up.
            PartitionCell cell = previousEntrance.Cell;
            HashMapping neighborInfo = cell.GetNeighborInfo();

            if( neighborInfo == null )
            {
                neighborInfo = new HashMapping();
                // Cells are remembered only when first given neighbor info, so ClearList resets
                // each cell once.
                visitedCells.Add( cell );
                cell.SetNeighborInfo( neighborInfo );
            }

            PartitionCell enteredCell = entrance.Cell;
            ObjectList entryList = ( ObjectList )neighborInfo.Get( enteredCell );
            if( entryList == null )
            {
                entryList = new ObjectList();
                neighborInfo.Put( enteredCell, entryList );
            }

            entryList.Add( entrance );
        }


        private zaldaNia.jalsaTro.Util.IList GetEntrancesWithin(SearchEntrance entry, PartitionCell neighborCell, CellInterval interval)
        {
            HashMapping neighborInfo = entry.Cell.GetNeighborInfo();

            if (neighborInfo == null)
            {
                return null;
            }

            ObjectList cList = (ObjectList)neighborInfo.Get(neighborCell);
            if (cList == null)
            {
                return null;
            }

            ObjectList entryList = new ObjectList();
            zaldaNia.jalsaTro.Util.IIterator entryIt = cList.GetIterator();

            while (entryIt.HasNext)
            {
                SearchEntrance entranceState = (SearchEntrance)entryIt.Next();

                // Only entrances whose interval contains the given interval count as covering it.
                if (entranceState.EnterInterval.Contains(interval))
                {
                    entryList.Add(entranceState);
                }
            }

            return entryList;
        }


        private SearchEntrance GetCheapestEntrance( SearchEntrance currentEntrance, PartitionCell neighborCell, CellInterval e )
        {
            zaldaNia.jalsaTro.Util.IList entryList = this.GetEntrancesWithin(currentEntrance, neighborCell, e);

            if( entryList == null )
            {
                return null;
            }

            SearchEntrance queueBottom = null;
            zaldaNia.jalsaTro.Util.IIterator entryIt = entryList.GetIterator();

            while( entryIt.HasNext )
            {
                SearchEntrance resultEntry = ( SearchEntrance )entryIt.Next();
                // On equal costs the earlier registered entrance is kept.
                if( queueBottom == null || queueBottom.Costs > resultEntry.Costs )
                {
                    queueBottom = resultEntry;
                }
            }

            return queueBottom;
        }


        /// <summary>
        /// Gets the costs for entering <paramref name="enteredCell" /> through each of the given intervals.
        /// Each cost is at the same index as the interval. The registered <see cref="PathSearchPolicy" />s
        /// are asked in turn; each one gets the costs that are still allowed. As soon as no interval has any
        /// allowed costs left, the remaining policies are skipped.
        /// </summary>
        /// <param name="currentEntrance">the entrance we come from</param>
        /// <param name="enteredCell">the cell we are about to enter</param>
        /// <param name="enterIntervals">the intervals containing the points where we enter the cell</param>
        /// <param name="lastEdgeCellInfos">the edge cell information for each interval</param>
        /// <param name="context">the dynamic context information</param>
        /// <param name="maxAllowedCosts">the costs that each step may have at maximum</param>
        /// <returns>an array of costs for each interval</returns>
        protected virtual double[] ComputeCostsWithinBudget( SearchEntrance currentEntrance, PartitionCell enteredCell, CellInterval[] enterIntervals, PolylineEdgeRoute[] lastEdgeCellInfos, EdgeRoutingContext context, double[] maxAllowedCosts )
        {
            double[] costs = new double[enterIntervals.Length];
            double[] maxAllowedAdditionalCosts = new double[maxAllowedCosts.Length];
            System.Array.Copy( maxAllowedCosts, 0, maxAllowedAdditionalCosts, 0, maxAllowedCosts.Length );

            zaldaNia.jalsaTro.Algorithms.ICursor it2 = GetExtensions().Cursor();
            while( it2.Ok )
            {
                PathSearchPolicy extension = ( PathSearchPolicy ) it2.Current;
                double[] additionalCosts = extension.GetCostsBetweenEntrancesAndCells( currentEntrance, enteredCell, enterIntervals, lastEdgeCellInfos, maxAllowedAdditionalCosts );
                bool budgetExhausted = true;

                for( int i = 0; i < additionalCosts.Length; i++ )
                {
                    costs[i] += additionalCosts[i];
                    // double.MaxValue marks an unbounded interval. It is never reduced and always
                    // keeps the remaining policies running.
                    if( maxAllowedAdditionalCosts[i] == double.MaxValue )
                    {
                        budgetExhausted = false;
                        continue;
                    }

                    // The allowance shrinks by each policy's share and stops at 0. For example, an
                    // allowance of 5 after costs of 3 and 4 becomes 2 and then 0.
                    maxAllowedAdditionalCosts[i] -= additionalCosts[i];
                    if( maxAllowedAdditionalCosts[i] <= 0 )
                        maxAllowedAdditionalCosts[i] = 0;
                    else
                        budgetExhausted = false;
                }

                // Once every bounded interval reaches 0 and none is unbounded, the later policies
                // are skipped. The returned costs are then partial sums, which are high enough to
                // lose against the existing entrance.
                if( budgetExhausted )
                    return costs;

                it2.Next();
            }

            return costs;
        }


        /// <summary>
        /// Sums up the costs that all registered <see cref="PathSearchPolicy" />s assign to an entrance.
        /// </summary>
        /// <param name="entrance">the entrance to compute the costs for</param>
        /// <param name="context">the dynamic context information</param>
        /// <returns>the sum of the costs</returns>
        protected virtual double SumExtensionCosts( SearchEntrance entrance, EdgeRoutingContext context )
        {
            double costs = 0;
            PathSearchPolicy extension = null;
            zaldaNia.jalsaTro.Algorithms.ICursor extensionCursor = GetExtensions().Cursor();

            while ( extensionCursor.Ok )
            {
                extension = ( PathSearchPolicy )extensionCursor.Current;
                costs += extension.GetFastCosts( entrance );
                extensionCursor.Next();
            }

            return costs;
        }


        internal static CellInterval GetCellOverlap( PartitionCell entry, PartitionCell neighborCell )
        {
            // Max of the minima and min of the maxima give the common border. For side-by-side
            // cells one dimension collapses to a single coordinate, so the names are swapped
            // relative to their values.
            double xMax = System.Math.Max( neighborCell.MinX, entry.MinX );
            double xMin = System.Math.Min( neighborCell.MaxX, entry.MaxX );
            double yMax = System.Math.Max( neighborCell.MinY, entry.MinY );
            double yMin = System.Math.Min( neighborCell.MaxY, entry.MaxY );

            return new CellInterval( xMax, yMax, xMin, yMin );
        }


        internal static Direction GetEntranceDirection( SearchEntrance entrance, PartitionCell neighborCell )
        {
            PartitionCell cell = entrance.Cell;
            double xMax = System.Math.Max( cell.MinX, neighborCell.MinX );
            double xMin = System.Math.Min( cell.MaxX, neighborCell.MaxX );
            double yMax = System.Math.Max( cell.MinY, neighborCell.MinY );

            // A nonzero horizontal overlap means the cells touch on a horizontal border, so the
            // move is vertical. Down is chosen when the neighbor's top edge is the shared
            // coordinate.
            if( System.Math.Abs( xMax - xMin ) > Epsilon )
            {
                return System.Math.Abs( yMax - neighborCell.MinY ) < Epsilon ? Direction.Down : Direction.Up;
            }

            // On a vertical border, Right is chosen when the neighbor's left edge is the shared
            // coordinate.
            return System.Math.Abs( xMax - neighborCell.MinX ) < Epsilon ? Direction.Right : Direction.Left;
        }


        internal static Path BuildPath( SearchEntrance lastEntrance, zaldaNia.jalsaTro.Algorithms.Edge edge )
        {
            if( lastEntrance == null )
                return null;

            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList entrances = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            // The chain is walked from the target back to its start and prepended, so the list
            // runs from the start to the target.
            for( SearchEntrance entrance = lastEntrance; entrance != null; entrance = entrance.PreviousEntrance )
            {
                entrances.AddFirst( entrance );
            }

            // The path costs are those of the last entrance, including the start estimate added
            // before queuing.
            return new Path( edge, entrances, lastEntrance.Costs );
        }


        internal virtual zaldaNia.jalsaTro.Util.IList GetDeferredEntrances()
        {
            return null;
        }


        internal virtual zaldaNia.jalsaTro.Util.IList GetPendingEntrances()
        {
            return null;
        }


        /// <summary>
        /// Key of the data provider that receives the neighbor count in Clear.
        /// </summary>
        private static readonly string VisitedNeighborsKey = "y.layout.router.polyline.PathSearch.VISITED_NEIGHBORS";


        /// <summary>
        /// Counts the steps of a search and decides at which step the search has to stop.
        /// </summary>
        internal abstract class StepBudget
        {
            private long stepCount;

            /// <summary>
            /// Decides whether the search has to stop at the given step.
            /// </summary>
            /// <param name="step">the number of the step</param>
            /// <returns>whether the budget has run out</returns>
            protected abstract bool CheckStep( long step );

            /// <summary>
            /// Counts one step and checks it.
            /// </summary>
            /// <returns>whether the budget has run out</returns>
            public virtual bool Advance()
            {
                this.stepCount++;
                // The counter keeps running across rounds and is never reset by this class.
                return this.CheckStep( this.stepCount );
            }

            /// <summary>
            /// Gets the number of steps counted so far.
            /// </summary>
            public virtual long GetStepCount()
            {
                return this.stepCount;
            }

            protected StepBudget()
            {
            }
        }

        /// <summary>
        /// A budget that checks the time only at some steps and adapts the interval between these checks
        /// to the measured speed.
        /// </summary>
        internal class AdaptiveTimeBudget : StepBudget
        {
            private long nextCheckStep;
            private long lastCheckTime;
            private long startTime;
            private long endTime;
            private readonly long duration;
            private long lastCheckedStep;
            private int minimalInterval = 10;
            private long checkInterval = 50L;

            internal AdaptiveTimeBudget( long start, long end )
            {
                this.nextCheckStep = this.checkInterval;
                this.lastCheckTime = this.startTime = start;
                this.endTime = end;
                duration = end - start;
            }

            protected override bool CheckStep( long step )
            {
                // The clock is read only on scheduled steps. Every other step costs just a
                // comparison.
                if( step != this.nextCheckStep )
                    return false;

                lastCheckedStep = step;
                long now = MathUtils.CurrentTimeMillis();
                long elapsed = now - this.lastCheckTime;
                // The next check is aimed at about half of the time still left, and at least
                // minimalInterval ms.
                long remaining = System.Math.Max( ( long )minimalInterval, ( this.endTime - now ) / 2L );

                if( elapsed != 0L )
                {
                    // The step interval is rescaled by the measured speed. For example, with 50
                    // steps taking 20 ms and 100 ms targeted, the next interval is 100 / 20 * 50 =
                    // 250 steps.
                    this.checkInterval = System.Math.Max( 1L, (long) MathUtils.Round( ( double )remaining / ( double )elapsed * this.checkInterval ) );
                }
                else
                {
                    // When no time was measurable, the interval is multiplied by the targeted ms,
                    // which lets fast searches jump far ahead between clock reads.
                    this.checkInterval *= remaining;
                }

                this.nextCheckStep = step + this.checkInterval;
                this.lastCheckTime = now;

                if( now < this.endTime )
                    return false;

                // After the budget runs out, the end is moved a full duration ahead. The next
                // round after relaxing penalties therefore gets a fresh time window of the same
                // length.
                this.endTime = now + duration;
                return true;
            }

            public virtual long ElapsedTime()
            {
                return MathUtils.CurrentTimeMillis() - this.startTime;
            }
        }

        /// <summary>
        /// A budget that runs out at steps whose distances grow with every check.
        /// </summary>
        internal class GrowingStepBudget : StepBudget
        {
            private readonly long initialInterval;
            private long nextCheckStep;
            private int checkCount;

            internal GrowingStepBudget( long interval )
            {
                this.initialInterval = interval;
                this.nextCheckStep = this.initialInterval;
            }

            protected override bool CheckStep( long step )
            {
                if( step == this.nextCheckStep )
                {
                    this.checkCount++;
                    // Distances between exhausting steps grow linearly. With interval 100 the
                    // budget runs out at steps 100, 200, 400, 700, 1100, and so on.
                    this.nextCheckStep += this.initialInterval * this.checkCount;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A budget that never runs out.
        /// </summary>
        internal class UnlimitedBudget : StepBudget
        {
            protected override bool CheckStep( long step )
            {
                return false;
            }

            public UnlimitedBudget()
            {
            }
        }
    }
}
