/*
 * Describes a lane: it wraps a client object and orders lanes by that object, through the given
 * comparator if one is set and otherwise through the object's own IComparable. It holds caller-set
 * constraints (minimum width, left and right insets, tightness in 0..1) and results (position,
 * width, index) that only code in this assembly can write, through the internal setters. The
 * computed index stays -1 until SetComputedLaneIndex is called, and SwimlaneLayouter2 reads a
 * negative value as a lane that got no index.
 */
using System;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using IComparer = System.Collections.IComparer;

    public class LaneKey : IComparable, IStableComparer
    {
        private object clientObject;
        private IComparer comparator;
        private double minimumLaneWidth;
        private double leftLaneInset;
        private double rightLaneInset;
        private double computedLaneWidth;
        private double computedLanePosition;
        private double laneTightness;
        /// <summary>
        /// -1 marks "no index assigned yet", so a negative ComputedLaneIndex can be told apart from
        /// every real index, which starts at 0.
        /// </summary>
        private int computedLaneIndex = -1;
        /// <summary>
        /// Starts as true, so a lane's index counts as fixed unless a caller clears it, as
        /// SwimlaneLayouter2 does for its default lane.
        /// </summary>
        private bool indexFixed = true;

        /// <summary>
        /// Requiring IComparable here lets CompareTo fall back to the object's natural order,
        /// because no comparator is stored.
        /// </summary>
        public LaneKey(IComparable clientObject)
        {
            if (clientObject == null)
            {
                throw new System.ArgumentNullException();
            }
            this.clientObject = clientObject;
            this.comparator = null;
        }

        public LaneKey(object clientObject, IComparer cmp)
        {
            if ((clientObject == null)) throw(new System.ArgumentNullException());
            // A non-comparable object is accepted only together with a comparator, and this case
            // also throws ArgumentNullException even though the object itself is not null.
            if ((!((clientObject is IComparable))) && (cmp == null)) throw(new System.ArgumentNullException());
          
            this.clientObject = clientObject;
            this.comparator = cmp;
        }


        public virtual bool IndexFixed
        {
            get { return indexFixed; }
            set { indexFixed = value; }
        }

        public virtual object ClientObject
        {
            get { return clientObject; }
            set
            {
                // The check uses the comparator set at this moment, so setting Comparator first
                // lets a non-comparable client object be assigned afterwards.
                if ((Comparator == null) && !(value is IComparable))
                {
                    throw new System.ArgumentException("Object must be Comparable if no comparator is set!");
                }
                clientObject = value;
            }
        }

        public virtual double LaneTightness
        {
            get { return laneTightness; }
            set
            {
                // The range is inclusive: 0.0 and 1.0 are accepted, while -0.1 or 1.01 throws.
                if (value < 0.0 || value > 1.0)
                {
                    throw new System.ArgumentException();
                }
                laneTightness = value;
            }
        }

        public virtual IComparer Comparator
        {
            get { return this.comparator; }
            set
            {
                // Once a comparator is set it can be replaced but not cleared; only the
                // IComparable constructor leaves it null.
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }
                this.comparator = value;
            }
        }

        public virtual double MinimumLaneWidth
        {
            get { return minimumLaneWidth; }
            set
            {
                // Zero is allowed, so a lane may have no minimum width.
                if (value < 0)
                {
                    throw new System.ArgumentException();
                }
                minimumLaneWidth = value;
            }
        }


        public virtual double LeftLaneInset
        {
            get { return leftLaneInset; }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentException();
                }
                leftLaneInset = value;
            }
        }

        public virtual double RightLaneInset
        {
            get { return rightLaneInset; }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentException();
                }
                rightLaneInset = value;
            }
        }

        /// <summary>
        /// The computed values have only internal setters, so code outside this assembly can read
        /// them but never write them.
        /// </summary>
        internal virtual void SetComputedLanePosition(double pos)
        {
            computedLanePosition = pos;
        }


        public virtual double ComputedLanePosition
        {
            get { return computedLanePosition; }
        }

        internal virtual void SetComputedLaneWidth(double width)
        {
            this.computedLaneWidth = width;
        }


        public virtual double ComputedLaneWidth
        {
            get { return computedLaneWidth; }
        }


        internal virtual void SetComputedLaneIndex(int index)
        {
            computedLaneIndex = index;
        }

        public virtual int ComputedLaneIndex
        {
            get { return computedLaneIndex; }
        }

        /// <summary>
        /// The cast throws InvalidCastException for any object that is not a LaneKey. Only this
        /// key's comparator is used, and the other key's comparator is ignored.
        /// </summary>
        public virtual int CompareTo(object o)
        {
            LaneKey other = (LaneKey)o;
            IComparer cmp = Comparator;
            if (cmp == null)
            {
                return ((IComparable)ClientObject).CompareTo(other.ClientObject);
            }
            else
            {
                return cmp.Compare(ClientObject, other.ClientObject);
            }
        }
    }
}
