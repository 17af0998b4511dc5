/*
 * Moves every node of a graph with fisheye distortions. An instance collects transformers through
 * AddFisheye and AddAnisotropicFisheye. DoLayout passes each node's coordinates through all of
 * them in insertion order, then writes the result back. The static ZoomAt, ZoomAnisotropicAt and
 * Zoom helpers apply a single transformer the same way without an instance. Each transformer maps
 * distance from its center piecewise: linear magnification inside the inner radius, a quadratic
 * blend up to the outer radius, then a plain shift beyond it.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Transformer{
	public class FisheyeZoomLayouter:ICoreLayouter{
		/// <summary>
		/// Transformers in the order they were added; DoLayout chains them, so a later one sees
		/// positions already moved by earlier ones.
		/// </summary>
		private zaldaNia.jalsaTro.Util.IList transformers;

		public FisheyeZoomLayouter(){
			transformers = new jy();
		}


		public virtual void AddFisheye(zaldaNia.jalsaTro.Algorithms.Geometry.PointD center,double innerRadius,double outerRadius,double zoomFactor){
			transformers.Add(new FisheyeDisplacement(center,innerRadius,outerRadius,zoomFactor));
		}

		public virtual void AddAnisotropicFisheye(zaldaNia.jalsaTro.Algorithms.Geometry.PointD center,double innerRadius,double outerRadius,double ratio,double zoomFactor){
			transformers.Add(new AnisotropicFisheyeDisplacement(center,innerRadius,outerRadius,ratio,zoomFactor));
		}

		/// <summary>
		/// Accepts every graph unconditionally.
		/// </summary>
		public virtual bool CanLayout(Graph2 graph){
			return true;
		}

		/// <summary>
		/// One position object is reused for all nodes; its a and b are overwritten from jgmjlknfdj
		/// and hdcjrhjlrm before each node is transformed, so no value carries over between nodes.
		/// With no transformers added, each node is written back with the coordinates it was read
		/// with.
		/// </summary>
		public virtual void DoLayout(Graph2 graph){
			zaldaNia.jalsaTro.Util.Geom.PointTypes.Double position= new zaldaNia.jalsaTro.Util.Geom.PointTypes.Double();
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodeIVC= graph.oejtjrsqblgnh();
			while(nodeIVC.Ok){
				position.a=graph.jgmjlknfdj(nodeIVC.Node);
				position.b=graph.hdcjrhjlrm(nodeIVC.Node);
				// Order matters: two overlapping fisheyes applied in the other order generally
				// give different positions.
				for(int i=0;i<transformers.Count;i++){
					IPositionTransformer zoom=(IPositionTransformer)transformers.Get(i);
					zoom.Transform(position);
				}
				graph.mbonjqoea(nodeIVC.Node,position.a,position.b);
				nodeIVC.Next();
			}
		}

		/// <summary>
		/// Wraps the arguments in a FisheyeDisplacement with ratio 1 and applies it once to all
		/// nodes.
		/// </summary>
		public static void ZoomAt(Graph2 graph,double centerX,double centerY,double innerRadius,double outerRadius,double zoomFactor){
			Zoom(graph,new FisheyeDisplacement(new zaldaNia.jalsaTro.Algorithms.Geometry.PointD(centerX, centerY), innerRadius, outerRadius, zoomFactor));
		}

		public static void ZoomAnisotropicAt(Graph2 graph,double centerX,double centerY,double innerRadius,double outerRadius,double ratio,double zoomFactor){
			Zoom(graph,new AnisotropicFisheyeDisplacement(new zaldaNia.jalsaTro.Algorithms.Geometry.PointD(centerX,centerY),innerRadius,outerRadius,ratio,zoomFactor));
		}

		/// <summary>
		/// Same per-node loop as DoLayout but with exactly one transformer; the graph is changed in
		/// place.
		/// </summary>
		public static void Zoom(Graph2 graph, IPositionTransformer zoom) {
			zaldaNia.jalsaTro.Util.Geom.PointTypes.Double position= new zaldaNia.jalsaTro.Util.Geom.PointTypes.Double();
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodeIVC= graph.oejtjrsqblgnh();
			while(nodeIVC.Ok){
				position.a=graph.jgmjlknfdj(nodeIVC.Node);
				position.b=graph.hdcjrhjlrm(nodeIVC.Node);
				zoom.Transform(position);
				graph.mbonjqoea(nodeIVC.Node,position.a,position.b);
				nodeIVC.Next();
			}
		}

		/*
		* Radial fisheye distortion around a center point.
		*/
		private sealed class FisheyeDisplacement:IPositionTransformer{
			private zaldaNia.jalsaTro.Algorithms.Geometry.PointD center;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			/// <summary>
			/// curvature makes the middle band's slope, zoomFactor - 2*curvature*(d - innerRadius),
			/// fall from zoomFactor at the inner radius to exactly 1 at the outer radius, matching
			/// the slope of the outer band.
			/// </summary>
			private double curvature;
			/// <summary>
			/// offset is the scaled distance reached at the outer radius, so the outer band offset
			/// + d - outerRadius joins the middle band without a jump.
			/// </summary>
			private double offset;
			private double ratio;
			/// <summary>
			/// Delegates with ratio 1, which makes the measured distance circular.
			/// </summary>
			public FisheyeDisplacement(zaldaNia.jalsaTro.Algorithms.Geometry.PointD center,double innerRadius,double outerRadius,double zoomFactor):this(center,innerRadius,outerRadius,1,zoomFactor){
			}

			public FisheyeDisplacement(zaldaNia.jalsaTro.Algorithms.Geometry.PointD center,double innerRadius,double outerRadius,double ratio,double zoomFactor){
				this.center=center;
				this.innerRadius=innerRadius;
				this.outerRadius=outerRadius;
				this.zoomFactor=zoomFactor;
				this.ratio=ratio;
				// Example: innerRadius 10, outerRadius 30 and zoomFactor 2 give curvature 1/40 =
				// 0.025 and offset 60 - 0.025*400 = 50.
				curvature=(zoomFactor - 1)/(2 * (outerRadius - innerRadius));
				offset = zoomFactor * outerRadius - curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}

			public void Transform(zaldaNia.jalsaTro.Util.Geom.PointTypes.Double position){
				double dx=position.a - center.a;
				// Dividing dy by ratio makes the measured distance elliptical; ratio is multiplied
				// back in when position.b is written.
				double dy=(position.b - center.b) / ratio;
				double distance=Math.Sqrt(dx * dx + dy * dy);
				// A point exactly at the center stays put, which also avoids the division by
				// distance below.
				if (distance == 0)
					return;
				double scaled;
				// Continuing the example: distance 5 maps to 10, distance 20 to 40 - 100*0.025 =
				// 37.5, and distance 40 to 50 + 10 = 60.
				if (distance < innerRadius)
					scaled=distance*zoomFactor;
				else if (distance < outerRadius)
					scaled=distance*zoomFactor - (distance-innerRadius)*(distance-innerRadius)*curvature;
				else{
					scaled=offset+distance-outerRadius;
				}
				// The point keeps its direction from the center; only its ratio-scaled distance
				// changes from distance to scaled.
				position.a=center.a + dx * scaled / distance;
				position.b=center.b + ratio * dy * scaled / distance;
			}
		}

		/*
		* Fisheye distortion applied separately along the x and the y axis.
		*/
		private sealed class AnisotropicFisheyeDisplacement:IPositionTransformer{
			private zaldaNia.jalsaTro.Algorithms.Geometry.PointD center;
			private double ratio;
			private double innerRadius;
			private double outerRadius;
			private double zoomFactor;
			private double curvature;
			private double offset;
			/// <summary>
			/// Uses the same curvature and offset formulas as FisheyeDisplacement, applied to each
			/// axis on its own.
			/// </summary>
			public AnisotropicFisheyeDisplacement(zaldaNia.jalsaTro.Algorithms.Geometry.PointD center,double innerRadius,double outerRadius,double ratio,double zoomFactor){
				this.center=center;
				this.innerRadius=innerRadius;
				this.outerRadius=outerRadius;
				this.ratio=ratio;
				this.zoomFactor=zoomFactor;
				this.curvature=(zoomFactor - 1)/(2 * (outerRadius - innerRadius));
				this.offset=zoomFactor * outerRadius - this.curvature * (outerRadius - innerRadius) * (outerRadius - innerRadius);
			}

			public void Transform(zaldaNia.jalsaTro.Util.Geom.PointTypes.Double position){
				double dx=position.a - center.a;
				double dy=position.b - center.b;
				// The x axis is handled as a one-dimensional fisheye on |dx|; the y axis then
				// repeats it on |dy| scaled by ratio.
				double distance=Math.Abs(dx);
				double scaled;
				if (distance < innerRadius)
					scaled=distance * zoomFactor;
				else if (distance < outerRadius)
					scaled=distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * curvature;
				else{
					scaled=offset+distance-outerRadius;
				}
				// Restores the sign of dx; with a positive innerRadius, a dx of 0 gives scaled 0
				// and the point stays at center.a.
				position.a=center.a + ((dx > 0)?scaled:-scaled);
				// Example with ratio 2: a dy of 5 is measured as 10, scaled, and the result is
				// divided by 2 again before being added to center.b.
				distance=Math.Abs(dy) * ratio;
				if (distance < innerRadius)
					scaled=distance * zoomFactor;
				else if (distance < outerRadius)
					scaled=distance * zoomFactor - (distance - innerRadius) * (distance - innerRadius) * curvature;
				else{
					scaled=offset+distance-outerRadius;
				}
				position.b=center.b + ((dy > 0)?scaled:-scaled) / ratio;
			}
		}

		/*
		* Transforms a node position in place.
		*/
		public interface IPositionTransformer{
			/// <summary>
			/// Implementations overwrite position.a and position.b in place; callers read the same
			/// object afterwards.
			/// </summary>
			void Transform(zaldaNia.jalsaTro.Util.Geom.PointTypes.Double position);
		}
	}
}
