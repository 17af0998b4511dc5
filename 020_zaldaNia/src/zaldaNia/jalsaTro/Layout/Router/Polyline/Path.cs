using System;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    /// <summary>
    /// A routed edge path: an ordered list of search entrances with a cost fixed at construction.
    /// </summary>
    public class Path
    {
        private readonly zaldaNia.jalsaTro.Util.IList _entranceList;
        private readonly double _cost;
        private readonly zaldaNia.jalsaTro.Algorithms.Edge _edge;

        /// <summary>
        /// Create a path for a given Edge
        /// </summary>
        /// <param name="edge">Edge associated with the path</param>
        /// <param name="entrances">collection of entranceinformation along the path</param>
        /// <param name="cost">constant costs for this Edge</param>
        public Path(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Util.IList entrances, double cost)
        {
            _edge = edge;
            // The entrances are wrapped in a new ObjectList, so adding to or removing from
            // the caller's list later does not change this path's length.
            _entranceList = new ObjectList(entrances);
            _cost = cost;
        }

        /// <summary>
        /// Edge of this path
        /// </summary>
        /// <returns>associated Edge</returns>
        public virtual zaldaNia.jalsaTro.Algorithms.Edge Edge
        {
            get
            {
                return _edge;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it alter this path.
        /// </summary>
        internal virtual zaldaNia.jalsaTro.Util.IList GetEntrances()
        {
            return _entranceList;
        }

        public virtual double Cost
        {
            get { return _cost; }
        }

        /// <summary>
        /// Get an <c>Entrance</c> of this path at position
        /// <c>position</c>
        /// </summary>
        /// <param name="position">position</param>
        /// <returns>an <c>Entrance</c> at position <c>position</c></returns>
        public virtual SearchEntrance GetEntrance(int position)
        {
            // Throws an invalid cast if the element at that position is not a SearchEntrance.
            return (SearchEntrance)_entranceList.Get(position);
        }

        /// <summary>Allows to modify the positions of the entrance informations.</summary>
        /// <param name="position">position of the entrance in the path</param>
        /// <param name="entrance">the new entrance</param>
        public virtual void SetEntrance(int position, SearchEntrance entrance)
        {
            // Replaces the entrance in place; length and cost stay unchanged.
            _entranceList.Set(position, entrance);
        }

        public virtual int IndexOf(SearchEntrance entrance)
        {
            // Result follows the list's IndexOf, including its value for an entrance not in the
            // path.
            return _entranceList.IndexOf(entrance);
        }

        public virtual int Length()
        {
            return _entranceList.Count;
        }
    }
}
