/*
 * Keeps a lazily created list of edges and hands out evenly spaced offsets for them, starting at
 * EVzq and stepping by gVzl. cjCw and ujCZ give the extent that the current edge count needs,
 * while ljCy and ajCS form a reset-then-draw sequence for per-edge offsets. Changing the start or
 * the spacing resets the sequence. Subclasses supply the geometry: a point and two coordinates for
 * a position, which JjrV combines.
 */
using qAP9;
using zaldaNia.Algorithms;
using zaldaNia.Graph.AnnotationModels;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph;
using zaldaNia.Layout;
using zaldaNia.Layout.Orthogonal;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Router;
using zaldaNia.Layout.Router.PolylineRouterUtil;
using zaldaNia.Layout.Router.YGraph;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.YLayoutGraphAdapters;
using zaldaNia.Layout.YProps;
using zaldaNia.Layout;
using zaldaNia.Layout.Hierarchic.Hidden;

namespace qAP9 {
    internal abstract class oVzV : OVzP {
        protected internal double EVzq;

        protected double TVzh;

        /// <summary>
        /// Next value ajCS returns; set back to EVzq by ljCy.
        /// </summary>
        private double nextOffset;

        private Phhn edgeList;
        public abstract fhpl Tjrl(double p0);

        public abstract double Xjrh(double p0);

        public abstract double ejrR(double p0);

        protected double gVzl = 10d;

        /// <summary>
        /// Calls the virtual reset from the constructor, so nextOffset starts at EVzq's value at
        /// that moment.
        /// </summary>
        internal oVzV() {
            ljCy();
        }

        /// <summary>
        /// Extent of the edges: start plus one spacing per gap. For example, EVzq = 5, gVzl = 10
        /// and 3 edges give 5 + 2 * 10 = 25. With no edges it is just EVzq.
        /// </summary>
        public virtual double cjCw() {
            int edgeCount = djrH();
            if (edgeCount < 1) {
                return EVzq;
            }

            return EVzq + (edgeCount - 1) * gVzl;
        }

        /// <summary>
        /// Same as cjCw plus TVzh. TVzh stays 0 until XjCQ sets it, so before that both results
        /// match.
        /// </summary>
        public virtual double ujCZ() {
            int edgeCount = djrH();
            if (edgeCount < 1) {
                return EVzq;
            }

            return EVzq + (edgeCount - 1) * gVzl + TVzh;
        }

        public virtual void ljCy() {
            nextOffset = EVzq;
        }

        /// <summary>
        /// Returns the current offset, then advances by gVzl: after a reset, successive calls give
        /// EVzq, EVzq + gVzl, and so on.
        /// </summary>
        public virtual double ajCS() {
            double offset = nextOffset;
            nextOffset += gVzl;
            return offset;
        }

        public virtual void ejC4(double start) {
            EVzq = start;
            ljCy();
        }

        public virtual void XjCQ(double spacing) {
            // One value sets both the gap between edges and the trailing extra used by ujCZ.
            gVzl = TVzh = spacing;
            ljCy();
        }

        public virtual void YjCz(zaldaNia.Algorithms.Edge edge) {
            FjrA().XqOG(edge);
        }

        /// <summary>
        /// Reads the count without creating the list, so an untouched instance reports 0.
        /// </summary>
        public virtual int djrH() {
            if (edgeList == null) {
                return 0;
            }

            return edgeList.Count;
        }

        public virtual Phhn FjrA() {
            if (edgeList == null) {
                edgeList = new Phhn();
            }

            return edgeList;
        }

        public virtual fhpl JjrV(double position) {
            return new fhpl(Xjrh(position), ejrR(position));
        }

        public virtual void Mjrq(zaldaNia.Algorithms.Edge edge) {
            FjrA().bqOR(edge);
        }
    }
}
