/*
 * Stores a compactness value limited to the range 0 to 1. It turns that value into a strength
 * between 1 and 100 for subclasses. The mapping is linear.
 */
using System;
using zaldaNia.Canvas;
using ny;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Organic;
using zaldaNia.Layout.Radial;
using zaldaNia.Layout.Sparse;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Lang;
using zaldaNia.Lang.Annotations;
using zaldaNia.Lang.Collections;
using zaldaNia.Utils;
using zaldaNia.Layout.Router;
using zaldaNia.Layout.Diagnostics;
using zaldaNia.Layout.Hierarchics;
using zaldaNia.Layout.Hierarchics.Incremental;
using zaldaNia.Layout.Sequence;
using zaldaNia.Layout.Organic.Remove;
using zaldaNia.Layout.Tree.Smart.Grid;
using zaldaNia.Layout.Tree.Smart;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Labeling;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Geometry.Routing;
using zaldaNia.Layout;
using zaldaNia.Layout.Label;
using zaldaNia.Lang;
using zaldaNia.Lang.Annotations;
using zaldaNia.Lang.Collections;
using zaldaNia.Lang.Collections.ObjectModel;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.Tree.Smart.Grid;
using zaldaNia.Layout.Tree.Smart;
using zaldaNia.Utils;
using System;
namespace qAP9
{
    internal abstract class YV85 : cVa9
    {
        /// <summary>
        /// Defaults to 0, so b() returns 1 until the setter is called.
        /// </summary>
        private double compactness;
        public virtual double a()
        {
            return compactness;
        }
        /// <summary>
        /// Values below 0 or above 1 throw ArgumentException and leave the stored value unchanged.
        /// </summary>
        public virtual void a(double value)
        {
            if (value < 0)
            {
                throw new ArgumentException();
            }
            if (value > 1)
            {
                throw new ArgumentException();
            }
            compactness = value;
        }
        /// <summary>
        /// Maps compactness linearly onto 1..100: 0.5 gives 1 + 99 × 0.5 = 50.5. The clamping
        /// branches only matter if the field holds a value outside 0..1.
        /// </summary>
        protected virtual double b()
        {
            double minimum = 1;
            double maximum = 100;
            if (compactness >= 1)
            {
                return maximum;
            }
            else if (compactness <= 0)
            {
                return minimum;
            }
            else
            {
                return minimum + (maximum - minimum) * compactness;
            }
        }
    }
}
