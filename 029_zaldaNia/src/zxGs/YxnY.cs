/*
 * Produces snap results for a node being moved. The entry method runs snap-line snapping when the
 * context's UxQP flag is set and grid snapping when FxCs is not None, and both can add results to
 * the same args. Snap-line snapping gathers lines from two context queries in both orientations
 * and tests each one against the node's bounds in sxnt. Grid snapping works from the center of the
 * bounds and adds at most one result.
 */
using zaldaNia.Controls.Input;
  using zaldaNia.Geometry;
  using zaldaNia.Graph;
  using System;
  using System.Linq;
  using System.Windows;
namespace zxGs;

public class YxnY:Rx4v{
	public virtual void J0yU(Tx9x context,QxOc args,zaldaNia.Geometry.RectD bounds,zaldaNia.Graph.INode node){
		if(context.UxQP)
			q09R(context,args,bounds,node);
		if(context.FxCs!=LxH4.None)
			A09E(context,args,bounds,node);
		}
	protected virtual void q09R(Tx9x context,QxOc args,RectD bounds,INode node){
		RectD searchBounds=bounds.Hxri(args.uxO0());
		// The search area comes from the bounds and the snap distance, and the same pattern is
		// repeated for both line sources in both orientations.
		foreach(var snapLine in context.Vx9o(eVO7.Horizontal,fV7G.Horizontal,searchBounds))
			J0yU(args,snapLine,bounds,node);
		foreach(var snapLine in context.Vx9o(eVO7.Vertical,fV7G.Vertical,searchBounds))
			J0yU(args,snapLine,bounds,node);
		foreach(var snapLine in context.tx99(eVO7.Horizontal,fV7G.Horizontal,searchBounds))
			J0yU(args,snapLine,bounds,node);
		foreach(var snapLine in context.tx99(eVO7.Vertical,fV7G.Vertical,searchBounds))
			J0yU(args,snapLine,bounds,node);
		}
	/// <summary>
	/// Overridable per-line hook; by default it forwards to the shared static logic in sxnt.
	/// </summary>
	protected virtual void J0yU(QxOc args,OrthogonalSnapLine snapLine,RectD bounds,INode node){
		sxnt(args,snapLine,bounds,node);
		}
	/// <summary>
	/// Performs the actual snapping logic. 
	/// Registers the appropriate snap results with the given <paramref name="args"/>.
	/// </summary>
	/// <param name="args">The context that stores the results.</param>
	/// <param name="snapLine">The snap line to apply.</param>
	/// <param name="bounds">The bounds of the moved item.</param>
	/// <param name="item">The item the snap results are created for.</param>
	internal static void sxnt(QxOc args,OrthogonalSnapLine snapLine,RectD bounds,GxZi item){
		double snapDistance=args.uxO0();
		double minX=bounds.X,minY=bounds.Y;
		double maxX=bounds.QxrF,maxY=bounds.kxrY;
		PointD coordinates=snapLine.rVCg();
		double to=snapLine.CVOC(),from=snapLine.zVOQ();
		fV7G snapType=snapLine.rVC3();
		switch(snapType){
			case fV7G.Left:
				// A line counts only if its from..to extent strictly overlaps the item's span, so
				// an item that merely touches the end of a line is ignored.
				if(minY<to&&maxY>from){
					// Example: item left edge at 10, Left line at x=14, snap distance 5: delta is
					// 4, distance 4 is under 5, so the weight is 1 before it is scaled by the
					// line's GVCe.
					double delta=coordinates.X-minX;
					double distance=System.Math.Abs(delta);
					if(distance<snapDistance){
						double weight=snapDistance-distance;
						A0ZZHorizontal(args,snapLine,weight,delta,minY,maxY,item);
						}
					}
				break;
			case fV7G.Right:
				if(minY<to&&maxY>from){
					double delta=coordinates.X-maxX;
					double distance=System.Math.Abs(delta);
					if(distance<snapDistance){
						double weight=snapDistance-distance;
						A0ZZHorizontal(args,snapLine,weight,delta,minY,maxY,item);
						}
					}
				break;
			case fV7G.Top:
				if(minX<to&&maxX>from){
					double delta=coordinates.Y-minY;
					double distance=System.Math.Abs(delta);
					if(distance<snapDistance){
						double weight=snapDistance-distance;
						A0ZZVertical(args,snapLine,weight,delta,minX,maxX,item);
						}
					}
				break;
			case fV7G.Bottom:
				if(minX<to&&maxX>from){
					double delta=coordinates.Y-maxY;
					double distance=System.Math.Abs(delta);
					if(distance<snapDistance){
						double weight=snapDistance-distance;
						A0ZZVertical(args,snapLine,weight,delta,minX,maxX,item);
						}
					}
				break;
			case fV7G.Center:
				// A Center line is compared with the item's middle: a vertical line with the
				// horizontal center, any other orientation with the vertical center.
				if(snapLine.Orientation==eVO7.Vertical){
					if(minY<to&&maxY>from){
						double centerX=(minX+maxX)*0.5;
						double delta=coordinates.X-centerX;
						double distance=System.Math.Abs(delta);
						if(distance<snapDistance){
							double weight=snapDistance-distance;
							A0ZZHorizontal(args,snapLine,weight,delta,minY,maxY,item);
							}
						}
					}else{
					if(minX<to&&maxX>from){
						double centerY=(minY+maxY)*0.5;
						double delta=coordinates.Y-centerY;
						double distance=System.Math.Abs(delta);
						if(distance<snapDistance){
							double weight=snapDistance-distance;
							A0ZZVertical(args,snapLine,weight,delta,minX,maxX,item);
							}
						}
					}
				break;
			}
		}
	private static void A0ZZHorizontal(QxOc args,OrthogonalSnapLine snapLine,double weight,double delta,double minY,double maxY,GxZi item){
		// The result's point lies on the line at the item's vertical middle, and adding delta
		// moves the tested edge or center onto the line.
		args.A0ZZ(new dVOy(weight*snapLine.GVCe(),delta,snapLine.Tag,snapLine,new zaldaNia.Geometry.PointD(snapLine.rVCg().X,(minY+maxY)*0.5),item,nx2X.Horizontal));
		}
	private static void A0ZZVertical(QxOc args,OrthogonalSnapLine snapLine,double weight,double delta,double minX,double maxX,GxZi item){
		args.A0ZZ(new dVOy(weight*snapLine.GVCe(),delta,snapLine.Tag,snapLine,new zaldaNia.Geometry.PointD((minX+maxX)*0.5,snapLine.rVCg().Y),item,nx2X.Vertical));
		}
	protected virtual void A09E(Tx9x context,QxOc args,RectD bounds,INode node){
		k09w(context,args,bounds.Center,node);
		}
	protected virtual void k09w(Tx9x context,QxOc args,PointD location,INode node){
		// Grid snapping defaults to the context's FxCs types and ToNearest on both axes.
		S09G(context,args,location,node,context.FxCs,ExOf.ToNearest,ExOf.ToNearest);
		}
	protected virtual void S09G(Tx9x context,QxOc args,PointD location,INode node,LxH4 snapTypes,ExOf horizontalPolicy,ExOf verticalPolicy){
		PxrR gridPoint=new PxrR();
		// The location is copied into a separate point that SnapToGrid may move, while the
		// original is kept for computing the delta.
		cxou.Jxoz(gridPoint,location);
		// Grid info from the snap context takes precedence over one looked up from the args'
		// context; without either, nothing is snapped.
		Ex9P<INode> gridInfo=context.zxQZ??PxaH.TxaJ<Ex9P<INode>>(args.Context);
		if(gridInfo!=null&&gridInfo.SnapToGrid(args.Context,node,gridPoint,horizontalPolicy,verticalPolicy)){
			PointD delta=cxou.Ux5E(gridPoint)-location;
			// Each axis snaps on its own, only when its grid offset is under LxOM, and the offset
			// is applied to hxO3 rather than to the bounds center.
			bool snapX=System.Math.Abs(delta.X)<args.LxOM();
			bool snapY=System.Math.Abs(delta.Y)<args.LxOM();
			PointD snappedLocation=new PointD(snapX?args.hxO3().X+delta.X:args.hxO3().X,snapY?args.hxO3().Y+delta.Y:args.hxO3().Y);
			if(snapX&snapY){
				// A combined result needs Free or both Horizontal and Vertical; otherwise a
				// two-axis snap falls through and yields only one single-axis result, with X
				// checked first.
				if((snapTypes&LxH4.Free)==LxH4.Free||(snapTypes&(LxH4.Horizontal|LxH4.Vertical))==(LxH4.Horizontal|LxH4.Vertical)){
					kVCP<INode> gridResult=new kVCP<INode>(gridInfo,location+delta);
					args.A0ZZ(px21.Fx2k(snappedLocation,1000.000d,node,gridResult,nx2X.Both));
					return;
					}
				}
			// Snapping in X produces a vertical grid line and a result in the Horizontal
			// direction.
			if(snapX&&(snapTypes&LxH4.Vertical)==LxH4.Vertical){
				// The line spans the node's height rounded outward to the grid: origin Y 0, step
				// 10, node Y 13 and height 20 give top 10 and bottom 40.
				double top=Math.Floor((node.Layout.Y-gridInfo.h0PV().Y)/gridInfo.t0yH())*gridInfo.t0yH()+gridInfo.h0PV().Y;
				double bottom=Math.Ceiling((node.Layout.Y+node.Layout.Height-gridInfo.h0PV().Y)/gridInfo.t0yH())*gridInfo.t0yH()+gridInfo.h0PV().Y;
				wV7B verticalLine=new wV7B(snappedLocation,eVO7.Vertical,fV7G.Center,SnapLine.GridLineFixedLineKey,new PointD(gridPoint.X,location.Y),top,bottom,this,500.000d);
				args.A0ZZ(new dVOy(1000.000d,delta,node,verticalLine,snappedLocation,node,nx2X.Horizontal
));
				return;
				}
			if(snapY&&(snapTypes&LxH4.Horizontal)==LxH4.Horizontal){
				// The same outward rounding is applied on X with the step D0yv, covering the
				// node's full width.
				double left=Math.Floor((node.Layout.X-gridInfo.h0PV().X)/gridInfo.D0yv())*gridInfo.D0yv()+gridInfo.h0PV().X;
				double right=Math.Ceiling((node.Layout.X+node.Layout.Width-gridInfo.h0PV().X)/gridInfo.D0yv())*gridInfo.D0yv()+gridInfo.h0PV().X;
				wV7B horizontalLine=new wV7B(snappedLocation,eVO7.Horizontal,fV7G.Center,SnapLine.GridLineFixedLineKey,new PointD(location.X,gridPoint.Y),left,right,this,500.000d);
				args.A0ZZ(new dVOy(1000.000d,delta,node,horizontalLine,snappedLocation,node,nx2X.Vertical
					));
				}
			}
		}
	/// <summary>
	/// Shared instance; the class keeps no per-instance state, so a single object can serve all
	/// callers.
	/// </summary>
	[Fxfb]
	public static readonly Rx4v Oxnu=new YxnY();
	}
