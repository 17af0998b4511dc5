/*
 * Moves the nodes of a graph through radial distortion functions so the area around a chosen
 * center is magnified and the rest pushed outward. It also declares the cursor, map, data, event
 * and priority-queue interfaces and enums of the algorithms namespaces. FisheyeTransformer has two
 * paths. It can store zoom functions added through AddCircularZoom and AddEllipticalZoom and run
 * them all in DoLayout. Its static helpers instead apply one function at once through Zoom. Both
 * paths read each node's coordinates into one reused position object, let IZoomFunction.ApplyZoom
 * rewrite it in place, and write it back to the graph.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer {
    public class FisheyeTransformer : ILayouter {
        /// <summary>
        /// Holds zoom functions in insertion order. DoLayout casts every element back to
        /// IZoomFunction, so any entry must implement it or the cast throws.
        /// </summary>
        private zaldaNia.jalsaTro.Util.IList zoomFunctions;
        public FisheyeTransformer() {
            this.zoomFunctions = new jy();
        }
        
        /// <summary>
        /// Only queues the zoom; nothing moves until DoLayout runs. This class never removes
        /// entries, so repeated calls accumulate functions.
        /// </summary>
        public virtual void AddCircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center, double innerRadius, double outerRadius, double zoomFactor) {
            this.zoomFunctions.Add(new FisheyeTransformer.CircularZoom(center, innerRadius, outerRadius, zoomFactor));
        }
        
        /// <summary>
        /// Argument order puts ratio before zoomFactor, matching the EllipticalZoom constructor.
        /// </summary>
        public virtual void AddEllipticalZoom(zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
            this.zoomFunctions.Add(new FisheyeTransformer.EllipticalZoom(center, innerRadius, outerRadius, ratio, zoomFactor));
        }
        
        /// <summary>
        /// Accepts any graph; the argument is not inspected.
        /// </summary>
        public virtual bool CanLayout(hmodqcphptl graph) {
            return true;
        }
        
        /// <summary>
        /// Functions are chained. For each node, every stored function runs in the order it was
        /// added, and each sees the position left by the previous one. Adding the same zoom twice
        /// therefore magnifies twice. With no functions added, nodes are written back unchanged.
        /// </summary>
        public virtual void DoLayout(hmodqcphptl graph) {
            // One position object serves all nodes. Both coordinates are overwritten before use,
            // so nothing carries over between nodes.
            zaldaNia.jalsaTro.Util.Geom.sloobao.Double position = new zaldaNia.jalsaTro.Util.Geom.sloobao.Double();
            zaldaNia.jalsaTro.Algorithms.INodeCursor inodes = graph.nrmbqimilpnmm();
            for (; inodes.Ok; inodes.Next()) {
                position.a = graph.dpkbkmcaam(inodes.Node);
                position.b = graph.bhfnnhqfii(inodes.Node);
                for (int i = 0; i < this.zoomFunctions.Count; i++) {
                    ((FisheyeTransformer.IZoomFunction) (this.zoomFunctions.Get(i))).ApplyZoom(position);
                }
                // Writes the final coordinates with akohelrft, after all functions have run on
                // this node.
                graph.akohelrft(inodes.Node, position.a, position.b);
            }
        }
        
        /// <summary>
        /// Applies a single circular zoom immediately, independent of any functions stored on an
        /// instance.
        /// </summary>
        public static void ApplyCircularZoom(hmodqcphptl graph, double centerX, double centerY, double innerRadius, double outerRadius, double zoomFactor) {
            FisheyeTransformer.Zoom(graph, new FisheyeTransformer.CircularZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.nkipje(centerX, centerY), innerRadius, outerRadius, zoomFactor));
        }
        
        public static void ApplyEllipticalZoom(hmodqcphptl graph, double centerX, double centerY, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
            FisheyeTransformer.Zoom(graph, new FisheyeTransformer.EllipticalZoom(new zaldaNia.jalsaTro.Algorithms.Geometry.nkipje(centerX, centerY), innerRadius, outerRadius, ratio, zoomFactor));
        }
        
        /// <summary>
        /// Same per-node read, transform and write loop as DoLayout, but with one caller-supplied
        /// function, so custom IZoomFunction implementations can be applied directly.
        /// </summary>
        public static void Zoom(hmodqcphptl graph, FisheyeTransformer.IZoomFunction zoom) {
            zaldaNia.jalsaTro.Util.Geom.sloobao.Double position = new zaldaNia.jalsaTro.Util.Geom.sloobao.Double();
            zaldaNia.jalsaTro.Algorithms.INodeCursor inodes = graph.nrmbqimilpnmm();
            for (; inodes.Ok; inodes.Next()) {
                position.a = graph.dpkbkmcaam(inodes.Node);
                position.b = graph.bhfnnhqfii(inodes.Node);
                zoom.ApplyZoom(position);
                graph.akohelrft(inodes.Node, position.a, position.b);
            }
        }
        
        /// <summary>
        /// Piecewise radial map with three pieces. Inside innerRadius, distances scale by
        /// zoomFactor. Between the radii, a quadratic term bends the scale down. Beyond
        /// outerRadius, distances shift by a constant. The precomputed constants make the pieces
        /// meet with equal value and slope at outerRadius.
        /// </summary>
        private sealed class CircularZoom : FisheyeTransformer.IZoomFunction {
            private zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center;
            private double innerRadius;
            private double outerRadius;
            private double zoomFactor;
            private double curvature;
            private double outerOffset;
            private double ratio;
            
            /// <summary>
            /// Uses ratio 1, which gives a true circle.
            /// </summary>
            public CircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center, double innerRadius, double outerRadius, double zoomFactor) : 
                    this(center, innerRadius, outerRadius, 1, zoomFactor) {
            }
            
            public CircularZoom(zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.zoomFactor = zoomFactor;
                this.ratio = ratio;
                // Curvature makes the middle piece's slope, zoomFactor - 2*curvature*(d -
                // innerRadius), fall to 1 at outerRadius, matching the outer piece. Example:
                // innerRadius 10, outerRadius 20, zoomFactor 3 give curvature 2/20 = 0.1.
                // outerRadius must exceed innerRadius, since equal radii put zero in the divisor.
                this.curvature = (zoomFactor - 1) / (2 * (outerRadius - innerRadius));
                // outerOffset is the middle piece evaluated at outerRadius, so the outer piece
                // starts where it ends. With the numbers above: 3*20 - 0.1*100 = 50.
                this.outerOffset = zoomFactor * outerRadius - this.curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
            }
            
            public void ApplyZoom(zaldaNia.jalsaTro.Util.Geom.sloobao.Double position) {
                double dx = position.a - this.center.a;
                // Dividing dy by ratio stretches the zoom region vertically by that factor. The
                // rebuilt position multiplies ratio back in.
                double dy = (position.b - this.center.b) / this.ratio;
                double distance = System.Math.Sqrt(dx * dx + dy * dy);
                // A node exactly at the center stays in place, which also avoids dividing by a
                // zero distance below.
                if (distance != 0) {
                    double newDistance;
                    // With innerRadius 10, outerRadius 20, zoomFactor 3: distance 5 maps to 15,
                    // distance 15 to 45 - 25*0.1 = 42.5, and distance 25 to 50 + 5 = 55.
                    if (distance < this.innerRadius) {
                        newDistance = distance * this.zoomFactor;
                    } else if (distance < this.outerRadius) {
                        newDistance = distance * this.zoomFactor - (((distance - this.innerRadius) * (distance - this.innerRadius)) * this.curvature);
                    } else {
                        newDistance = this.outerOffset + distance - this.outerRadius;
                    }
                    // Moves the point along its original direction from the center, scaling both
                    // offsets by newDistance/distance.
                    position.a = this.center.a + dx * newDistance / distance;
                    position.b = this.center.b + this.ratio * dy * newDistance / distance;
                }
            }
        }
        
        /// <summary>
        /// Uses the same curve constants as CircularZoom, but applies the curve to the horizontal
        /// and vertical offsets separately. Each offset keeps its sign while its length is
        /// remapped, so the magnified region follows the axes rather than a circle.
        /// </summary>
        private sealed class EllipticalZoom : FisheyeTransformer.IZoomFunction {
            private zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center;
            private double ratio;
            private double innerRadius;
            private double outerRadius;
            private double zoomFactor;
            private double curvature;
            private double outerOffset;
            
            public EllipticalZoom(zaldaNia.jalsaTro.Algorithms.Geometry.nkipje center, double innerRadius, double outerRadius, double ratio, double zoomFactor) {
                this.center = center;
                this.innerRadius = innerRadius;
                this.outerRadius = outerRadius;
                this.ratio = ratio;
                this.zoomFactor = zoomFactor;
                // Same constants as in CircularZoom; outerRadius must exceed innerRadius here too.
                this.curvature = (zoomFactor - 1) / (2 * (outerRadius - innerRadius));
                this.outerOffset = zoomFactor * outerRadius - this.curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
            }
            
            public void ApplyZoom(zaldaNia.jalsaTro.Util.Geom.sloobao.Double position) {
                double dx = position.a - this.center.a;
                double dy = position.b - this.center.b;
                // Horizontal pass: the curve works on the absolute x offset, and the sign is
                // restored afterwards.
                double distance = System.Math.Abs(dx);
                // The remapping runs unless the node sits exactly at the center.
                if (dx != 0 || dy != 0) {
                    double newDistance;
                    // Example with innerRadius 10, outerRadius 20, zoomFactor 3: dx = -15 gives 45
                    // - 2.5 = 42.5, so position.a becomes center.a - 42.5.
                    if (distance < this.innerRadius) {
                        newDistance = distance * this.zoomFactor;
                    } else if (distance < this.outerRadius) {
                        newDistance = distance * this.zoomFactor - (((distance - this.innerRadius) * (distance - this.innerRadius)) * this.curvature);
                    } else {
                        newDistance = this.outerOffset + distance - this.outerRadius;
                    }
                    // The else branch means left of the center, or on the vertical line where
                    // newDistance is 0.
                    if (dx > 0) {
                        position.a = this.center.a + newDistance;
                    } else {
                        position.a = this.center.a - newDistance;
                    }
                    // The vertical offset is multiplied by ratio before the curve is applied, and
                    // the result is divided by ratio again. With ratio 2, a dy of 10 is treated as 20.
                    distance = System.Math.Abs(dy) * this.ratio;
                    if (distance < this.innerRadius) {
                        newDistance = distance * this.zoomFactor;
                    } else if (distance < this.outerRadius) {
                        newDistance = distance * this.zoomFactor - (((distance - this.innerRadius) * (distance - this.innerRadius)) * this.curvature);
                    } else {
                        newDistance = this.outerOffset + distance - this.outerRadius;
                    }
                    if (dy > 0) {
                        // Continuing the ratio 2 example: 20 is not below outerRadius 20, so
                        // newDistance = 50 + 0 = 50 and position.b becomes center.b + 25.
                        position.b = this.center.b + newDistance / this.ratio;
                    } else {
                        position.b = this.center.b - newDistance / this.ratio;
                    }
                }
            }
        }
        
        /// <summary>
        /// Implementations rewrite position.a and position.b in place. Callers reuse one object
        /// across nodes, so an implementation that kept the reference would see later nodes'
        /// values.
        /// </summary>
        public interface IZoomFunction {

            void ApplyZoom(zaldaNia.jalsaTro.Util.Geom.sloobao.Double position);
        }
    }
}

namespace zaldaNia.jalsaTro.Algorithms {
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    
    
    public interface IEdgeCursor : zaldaNia.jalsaTro.Algorithms.ICursor {
        zaldaNia.jalsaTro.Algorithms.Edge Edge {get;}
        
        void PrevEdge(); 
        void ToLastEdge();
    }

    /// <summary>
    /// IDataSink is the write counterpart, with the same four typed accessors keyed by a data
    /// holder object.
    /// </summary>
    public interface IDataProvider {
        object Get(object dataHolder);
        int GetInt(object dataHolder);
        double GetDouble(object dataHolder);
        bool GetBool(object dataHolder);
    }

    /// <summary>
    /// Values are fixed explicitly: Before is 1 and After is 0, so After is also the default of an
    /// unset field of this type.
    /// </summary>
    public enum RelativeOrder : int {
        Before = 1,
        After = 0,
    }

    public interface IEdgeMap : zaldaNia.jalsaTro.Algorithms.hrhpoabn {
        void Set(object edge, object value);
        object Get(object edge);
        void SetBool(object edge, bool value);
        bool GetBool(object edge);
        void SetDouble(object edge, double value);
        double GetDouble(object edge);
        void SetInt(object edge, int value);
        int GetInt(object edge);
    }

    public interface IDataSink {
        void Set(object dataHolder, object value);
        void SetInt(object dataHolder, int value);
        void SetDouble(object dataHolder, double value);
        void SetBool(object dataHolder, bool value);
    }

    public interface INodeMap : zaldaNia.jalsaTro.Algorithms.hrhpoabn {
        void Set(object node, object value);
        object Get(object node);
        void SetBool(object node, bool value);
        bool GetBool(object key);
        void SetDouble(object node, double value);
        double GetDouble(object node);
        void SetInt(object node, int value);
        int GetInt(object node);
    }

    public interface IGraphEventListener {
        void OnGraphEvent(zaldaNia.jalsaTro.Algorithms.ogmpansooq e);
    }

    public interface INodeCursorSource {
        zaldaNia.jalsaTro.Algorithms.INodeCursor Nodes(zaldaNia.jalsaTro.Algorithms.Graph graph);
    }
    
    /// <summary>
    /// This enum just codes the event type of a graph update.
    /// </summary>
    public enum GraphEventType : sbyte {
        /// <summary>
        /// Values are explicit and consecutive from 0 to 13, with the removal and change events as
        /// adjacent Pre and Post pairs.
        /// </summary>
        NodeCreation = 0,
        EdgeCreation = 1,
        PreNodeRemoval = 2,
        PostNodeRemoval = 3,
        PreEdgeRemoval = 4,
        PostEdgeRemoval = 5,
        NodeReinsertion = 6,
        EdgeReinsertion = 7,
        PreEdgeChange = 8,
        PostEdgeChange = 9,
        SubgraphInsertion = 10,
        SubgraphRemoval = 11,
        PreEvent = 12,
        PostEvent = 13,
    }

    /// <summary>
    /// Enumeration which defines neighbor relationships.
    /// </summary>
    public enum EdgeDirection : sbyte {
        Predecessor = 1, 
        Successor = 2, 
        /// <summary>
        /// Both is 3, the bitwise OR of Predecessor 1 and Successor 2, though the enum is not
        /// marked with FlagsAttribute.
        /// </summary>
        Both = 3,
    }
    
    public interface IDataAdapter {
        zaldaNia.jalsaTro.Util.IObjectIterator NodeDataKeys();
        zaldaNia.jalsaTro.Util.IObjectIterator EdgeDataKeys();
        object GetSource(object edgeObject);
        object GetTarget(object edgeObject);
        zaldaNia.jalsaTro.Algorithms.IDataProvider GetDataProvider(object dataKey);
        object[] DataProviderKeys {get;}
    }

    public interface ICursor {
        bool Ok {get;}

        void Next(); 
        void Prev(); 
        void ToFirst(); 
        void ToLast();
        object Current {get;}
        int Size {get;}
    }

    /// <summary>
    /// The fisheye loops use only Ok, Next and Node. They start from the cursor as
    /// graph.nrmbqimilpnmm returns it and stop when Ok turns false.
    /// </summary>
    public interface INodeCursor : zaldaNia.jalsaTro.Algorithms.ICursor {
        zaldaNia.jalsaTro.Algorithms.Node Node {get;}

        void PrevNode(); 
        void ToLastNode();
    }
}

namespace zaldaNia.jalsaTro.Algorithms.Geometry {
    using zaldaNia.jalsaTro.Algorithms.Util;
    
    
    public interface ILineSegmentCursor : zaldaNia.jalsaTro.Algorithms.ICursor {
        zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment LineSegment {get;}
    }

    public interface IPointCursor : zaldaNia.jalsaTro.Algorithms.ICursor {
        zaldaNia.jalsaTro.Algorithms.Geometry.nkipje Point {get;}
    }
    
    public interface IBoundedObject {
        zaldaNia.jalsaTro.Algorithms.Geometry.agcmrpstnj BoundingBox {get;}
    }
}

namespace zaldaNia.jalsaTro.Algorithms.Util {
    public interface IPrioritySetter {
        /// <summary>
        /// Write-only property; there is no getter.
        /// </summary>
        int Value { set;}
    }

    /// <summary>
    /// Node-keyed queue with int priorities. The object and double variants below mirror it. The
    /// object variant adds Size and has no Dispose; the double variant keeps Dispose.
    /// </summary>
    public interface INodeIntPriorityQueue {
        bool Empty { get; }
        bool Contains(Node n);
        void Add(zaldaNia.jalsaTro.Algorithms.Node n, int priority);
        zaldaNia.jalsaTro.Algorithms.Node Min { get; }
        zaldaNia.jalsaTro.Algorithms.Node ExtractMin();
        void UpdatePriority(zaldaNia.jalsaTro.Algorithms.Node n, int priority);
        void Clear();
        int GetPriority(zaldaNia.jalsaTro.Algorithms.Node n);
        void Dispose();
    }

    public interface INodeObjectPriorityQueue {
        void Add(zaldaNia.jalsaTro.Algorithms.Node v, object priority);
        void UpdatePriority(zaldaNia.jalsaTro.Algorithms.Node v, object priority);
        zaldaNia.jalsaTro.Algorithms.Node ExtractMin();
        zaldaNia.jalsaTro.Algorithms.Node Min { get; }
        void Clear();
        bool Contains(zaldaNia.jalsaTro.Algorithms.Node v);
        object GetPriority(zaldaNia.jalsaTro.Algorithms.Node v);
        bool Empty { get; }
        int Size();
    }

    public interface INodeDoublePriorityQueue {
        bool Empty { get; }
        
        bool Contains(zaldaNia.jalsaTro.Algorithms.Node n);
        void Add(zaldaNia.jalsaTro.Algorithms.Node n, double priority);
        zaldaNia.jalsaTro.Algorithms.Node ExtractMin();
        zaldaNia.jalsaTro.Algorithms.Node Min { get; }
        void UpdatePriority(zaldaNia.jalsaTro.Algorithms.Node n, double priority);
        void Clear();
        double GetPriority(zaldaNia.jalsaTro.Algorithms.Node n);

        void Dispose(); 
    }
}
