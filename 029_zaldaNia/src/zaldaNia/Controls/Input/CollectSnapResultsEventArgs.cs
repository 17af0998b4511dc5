using System.Collections.Generic;
using zaldaNia.Geometry;

namespace zaldaNia.Controls.Input
{
    /// <summary>
    /// Event arguments used to collect snap results during a drag operation.
    /// </summary>
    public class CollectSnapResultsEventArgs : InputModeEventArgs
    {
        private readonly PointD originalLocation;
        private readonly PointD newLocation;
        /// <summary>
        /// This is the caller's list; results added here land in the list that SnapContext then
        /// processes.
        /// </summary>
        [NotNull]
        private readonly ICollection<SnapResult> snapResults;
        private readonly double snapDistance;
        private readonly double secondarySnapDistance;
        private readonly PointD delta;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public CollectSnapResultsEventArgs([NotNull] IInputModeContext context, PointD originalLocation, PointD newLocation, double snapDistance, double secondarySnapDistance, [NotNull] ICollection<SnapResult> snapResults)
            : base(context)
        {
            this.originalLocation = originalLocation;
            this.newLocation = newLocation;
            this.snapResults = snapResults;
            this.snapDistance = snapDistance;
            this.secondarySnapDistance = secondarySnapDistance;
            // Computed once from the two locations. Example: original (10, 10) and new (13, 8)
            // give a delta of (3, -2).
            delta = newLocation - originalLocation;
        }

        /// <summary>
        /// Gets the location where the drag operation started.
        /// </summary>
        public PointD OriginalLocation
        {
            get { return originalLocation; }
        }

        /// <summary>
        /// Gets the current, unsnapped location.
        /// </summary>
        public PointD NewLocation
        {
            get { return newLocation; }
        }

        /// <summary>
        /// Gets the offset between the original and the new location.
        /// </summary>
        public PointD Delta
        {
            get { return delta; }
        }

        /// <summary>
        /// Adds the given snap result unless it is <see langword="null"/> or the empty result.
        /// </summary>
        public virtual void AddSnapResult([CanBeNull] SnapResult snapResult)
        {
            // The empty result is filtered out, so collectors can pass it without checking it
            // first.
            if (snapResult != null && snapResult != SnapResult.Empty)
            {
                snapResults.Add(snapResult);
            }
        }

        /// <summary>
        /// Gets the snap distance in view coordinates divided by the zoom.
        /// </summary>
        public double SnapDistance
        {
            // Already in world units: the view-space distance divided by the zoom.
            get { return snapDistance; }
        }

        /// <summary>
        /// Gets the second snap distance divided by the zoom.
        /// </summary>
        public double SecondarySnapDistance
        {
            get { return secondarySnapDistance; }
        }
    }
}
