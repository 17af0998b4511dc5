namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    using Algorithms;
    using System.Diagnostics.CodeAnalysis;
    using zaldaNia.jalsaTro.Util;


    /// <summary>
    /// Abstract base implementation of a policy that takes part in the path search. 
    /// </summary>
    /// <remarks>
    /// All cost functions of this implementation return zero, and all hooks do nothing but
    /// <see cref="BeforeRouting(EdgeRoutingContext)"/>, which keeps the context for <see cref="Context"/>.
    /// </remarks>
    public abstract class PathSearchPolicy
    {
        /// <summary>
        /// Both references are set by the routing before use and cleared by Cleanup, so they are
        /// null outside a routing run.
        /// </summary>
        private PolylineRoutingContext configuration;
        private EdgeRoutingContext context;
        /// <summary>
        /// Holds how many intervals of the current batch are still to be priced; it falls to zero
        /// when the batch ends.
        /// </summary>
        private int locatorInvocationCountDown;

        /// <returns>
        /// the configuration provided by <see cref="Initialize(PolylineRoutingContext)"/>.
        /// </returns>
        protected internal virtual PolylineRoutingContext Configuration
        {
            get
            {
                return configuration;
            }
        }

        /// <returns>
        /// the context provided by <see cref="SetContext(EdgeRoutingContext)"/>.
        /// </returns>
        protected virtual EdgeRoutingContext Context
        {
            get
            {
                return context;
            }
        }

        /// <summary>
        /// Stores the configuration of the routing.
        /// </summary>
        protected internal virtual void Initialize(PolylineRoutingContext configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Provides the policy with a reference to the 
        /// current routing context.
        /// </summary>
        /// <param name="context">the <see cref="EdgeRoutingContext"/> of the current edge routings.</param>
        protected internal virtual void SetContext(EdgeRoutingContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Hook that is invoked before the edges are routed.
        /// </summary>
        /// <param name="context">the <see cref="EdgeRoutingContext"/> of the current edge routings.</param>
        /// <seealso cref="AfterRouting(EdgeRoutingContext)"/>
        protected internal virtual void BeforeRouting(EdgeRoutingContext context)
        {
            // The path search hands the context on here only: the policies read it through Context.
            SetContext(context);
        }

        /// <summary>
        /// Hook that is invoked with all start entrances.
        /// </summary>
        /// <param name="allStartEntrances">the start entrances.</param>
        protected internal virtual void Prepare(IList allStartEntrances)
        {
        }

        /// <summary>
        /// Calculates the costs of using the specified <see cref="SearchEntrance"/> as source entrance for the path search.
        /// </summary>
        /// <param name="startEntrance">The source entrance of the search path.</param>
        /// <returns>
        /// A double value that indicates the costs that this <see cref="PathSearchPolicy"/>
        /// associates with using the specified entrance as source of a path.
        /// </returns>
        protected internal virtual double CalculateCostsForStartEntrance(SearchEntrance startEntrance)
        {
            return 0;
        }

        /// <summary>
        /// Calculates the costs of entering the given cell from the given entrance.
        /// </summary>
        /// <param name="currentEntrance">The current entrance of the search path.</param>
        /// <param name="enteredCell">The cell that will be entered next.</param>
        /// <param name="enterInterval">The interval in cell that will be entered next.</param>
        /// <param name="edgeCellInfo">the current routing info that references the current edge and its specifics for the given currentEntrance.</param>
        /// <param name="maxAllowedCosts">the maximum costs that an enterInterval needs to fall below to enable a search.</param>
        /// <returns>
        /// A double value that indicates the costs that this <see cref="PathSearchPolicy"/>
        /// associates with entering the cell.
        /// </returns>
        protected virtual double CalculateCostsBetweenEntrancesAndCells(SearchEntrance currentEntrance,
            PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts)
        {
            return 0;
        }

        /// <summary>
        /// Calculates the costs for the given group of enter intervals.
        /// </summary>
        /// <remarks>
        /// The default implementation invokes
        /// <see cref="CalculateCostsBetweenEntrancesAndCells"/> for each interval.
        /// </remarks>
        /// <param name="currentEntrance">The current entrance of the search path.</param>
        /// <param name="enteredCell">The cell that will be entered next.</param>
        /// <param name="enterIntervals">The intervals in cell that will be entered next.</param>
        /// <param name="edgeCellInfos">the current routing infos that reference the current edge
        /// and its specifics for the given currentEntrance.</param>
        /// <param name="maxAllowedCosts">the maximum costs that an enterInterval needs to fall below
        /// to enable a search.</param>
        /// <returns>The costs for each interval.</returns>
        internal virtual double[] GetCostsBetweenEntrancesAndCells(SearchEntrance currentEntrance,
            PartitionCell enteredCell, CellInterval[] enterIntervals, PolylineEdgeRoute[] edgeCellInfos, double[] maxAllowedCosts)
        {
            // The arrays are read in step, so edgeCellInfos and maxAllowedCosts must be at least
            // as long as enterIntervals.
            double[] otherCosts = new double[enterIntervals.Length];
            // The countdown is set before the loop so each call to the single-interval method can
            // tell how many calls remain.
            locatorInvocationCountDown = enterIntervals.Length;
            for (int i = 0; i < enterIntervals.Length; i++)
            {
                otherCosts[i] = CalculateCostsBetweenEntrancesAndCells(currentEntrance, enteredCell,
                    enterIntervals[i], edgeCellInfos[i], maxAllowedCosts[i]);
                locatorInvocationCountDown--;
            }
            return otherCosts;
        }

        /// <summary>
        /// Gets the costs that the entrance contributes to
        /// the total costs of a candidate found by fast search.
        /// </summary>
        /// <param name="entrance">The entrance.</param>
        /// <returns>The costs that the fast entrance contributes.</returns>
        /// <seealso cref="IsSearchPossible"/>
        protected internal virtual double GetFastCosts(SearchEntrance entrance)
        {
            // The base policy adds nothing to the fast-search cost and never blocks a search.
            return 0;
        }

        /// <summary>
        /// Returns whether a search could be performed at all.
        /// </summary>
        /// <param name="entrance">The entrance.</param>
        /// <returns><code>true</code> if the entrance can be used for search; <code>false</code> otherwise.</returns>
        /// <seealso cref="GetFastCosts"/>
        protected internal virtual bool IsSearchPossible(SearchEntrance entrance)
        {
            return true;
        }

        /// <summary>
        /// Consumes the provided path.
        /// </summary>
        /// <param name="path">The path of the current edge routing.</param>
        protected internal virtual void CommitPath(Path path)
        {
        }

        /// <summary>
        /// Hook that is invoked after the edges are routed.
        /// </summary>
        /// <param name="context">the <see cref="EdgeRoutingContext"/> of the current edge routings.</param>
        /// <seealso cref="BeforeRouting(EdgeRoutingContext)"/>
        protected internal virtual void AfterRouting(EdgeRoutingContext context)
        {
        }

        /// <summary>
        /// Hook that is invoked before an edge is routed.
        /// </summary>
        /// <param name="context">the <see cref="EdgeRoutingContext"/> of the current edge routings.</param>
        /// <seealso cref="EdgeLayoutFinished(EdgeRoutingContext)"/>
        protected internal virtual void BeforeEdgeLayout(EdgeRoutingContext context)
        {
        }

        /// <summary>
        /// Hook that is invoked after an edge is routed.
        /// </summary>
        /// <param name="context">the <see cref="EdgeRoutingContext"/> of the current edge routings.</param>
        protected internal virtual void EdgeLayoutFinished(EdgeRoutingContext context)
        {
        }

        /// <summary>
        /// Hook that receives the result of a path search. 
        /// </summary>
        /// <param name="pathSearchResult">the result of the path search.</param>
        protected internal virtual void ProcessPathSearchResult(PathInfoCache pathSearchResult)
        {
        }

        /// <summary>
        /// Frees the references to the configuration and the context.
        /// </summary>
        protected internal virtual void Cleanup()
        {
            // Dropping both references lets one policy instance be reused by another routing run
            // with a fresh Initialize and SetContext.
            configuration = null;
            context = null;
        }

        /// <summary>
        /// These notification hooks do nothing in the base class; subclasses may override them to
        /// observe why a search stopped.
        /// </summary>
        internal virtual void SearchStoppedDueToUnsatisfyingLowerCostBoundary(string description,
            double cost, bool estimatedValue)
        {
        }

        internal virtual void SearchStoppedDueToUnsatisfyingCostBoundary(string description,
            double cost, bool estimatedValue)
        {
        }

        internal virtual void SearchStoppedDueToUnsatisfyingCostBoundary(string description,
            double[] costs, bool estimatedValue)
        {
        }

        protected PathSearchPolicy()
        {
        }
    }
}
