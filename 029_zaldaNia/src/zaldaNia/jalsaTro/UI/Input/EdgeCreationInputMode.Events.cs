/*
 * Exposes this input mode's gesture and movement events and supplies the snap handler used while a
 * bend of the dummy edge is dragged during edge creation. Each event uses custom accessors over a
 * private delegate field, and a matching protected virtual On method raises that field.
 * SnapDraggedBend reads the proposed location from SnapSearchEventArgs and adds snap results for
 * the target port candidate, grid points, existing snap lines or grid-aligned segment lines. Its
 * orthogonal branch relies on DummyEdge, its bends and isMouseDown, which the rest of the class
 * keeps up to date.
 */
using System;
using System.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Extensions;
namespace zaldaNia.jalsaTro.UI.Input
{
	public partial class EdgeCreationInputMode : StateMachineInputMode
	{
		/// <summary>
		/// Subscribers are stored in disableSnappingHandler, the field that OnGestureFinishing
		/// raises. Each event below follows this pattern with its own backing field.
		/// </summary>
		public event EventHandler<InputContextEventArgs> GestureFinishing
		{
			add{disableSnappingHandler+=value;}
			remove{disableSnappingHandler-=value;}
		}
		public event EventHandler<InputContextEventArgs> GestureFinished
		{
			add{enableSnappingHandler+=value;}
			remove{enableSnappingHandler-=value;}
		}
		/// <summary>
		/// Backed by finishHandler, which OnGestureStarting raises, so handlers added here run when
		/// a gesture starts.
		/// </summary>
		public event EventHandler<InputContextEventArgs> GestureStarting
		{
			add{finishHandler+=value;}
			remove{finishHandler-=value;}
		}
		public event EventHandler<InputContextEventArgs> GestureStarted
		{
			add{gestureStartedHandler+=value;}
			remove{gestureStartedHandler-=value;}
		}
		public event EventHandler<InputContextEventArgs> Moving
		{
			add{draggedHandler+=value;}
			remove{draggedHandler-=value;}
		}
		public event EventHandler<InputContextEventArgs> Moved
		{
			add{movedHandler+=value;}
			remove{movedHandler-=value;}
		}
		/// <summary>
		/// Backed by createBendHandler, which OnGestureCanceled raises.
		/// </summary>
		public event EventHandler<InputContextEventArgs> GestureCanceled
		{
			add{createBendHandler+=value;}
			remove{createBendHandler-=value;}
		}
		public event EventHandler<InputContextEventArgs> GestureCanceling
		{
			add{cancelHandler+=value;}
			remove{cancelHandler-=value;}
		}
		protected virtual void OnGestureStarting([Support.Annotations.NotNull] InputContextEventArgs inputModeEventArgs)
		{
			// The null check keeps a raise with no subscribers from throwing
			// NullReferenceException. The other On methods repeat this guard.
			if(finishHandler!=null)
			{
				finishHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnGestureStarted([Support.Annotations.NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if(gestureStartedHandler!=null)
			{
				gestureStartedHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnMoving([Support.Annotations.NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if(draggedHandler!=null)
			{
				draggedHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnMoved([Support.Annotations.NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if(movedHandler!=null)
			{
				movedHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnGestureFinished([Support.Annotations.NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if(enableSnappingHandler!=null)
			{
				enableSnappingHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnGestureFinishing(InputContextEventArgs inputModeEventArgs)
		{
			if(disableSnappingHandler!=null)
			{
				disableSnappingHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnGestureCanceled([Support.Annotations.NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if(createBendHandler!=null)
			{
				createBendHandler(this,inputModeEventArgs);
			}
		}
		protected virtual void OnGestureCanceling(InputContextEventArgs inputModeEventArgs)
		{
			if(cancelHandler!=null)
			{
				cancelHandler(this,inputModeEventArgs);
			}
		}
		/// <summary>
		/// Each candidate is offered to args through AddSnapResult rather than by moving the bend
		/// directly. A usable target port candidate ends the search at once with that single
		/// result.
		/// </summary>
		private void SnapDraggedBend(object source,SnapSearchEventArgs args)
		{
			PointD location=args.NewLocation;
			if(SnapToTargetCandidate&&TargetPortCandidate!=null)
			{
				// The candidate's location replaces the mouse position, and the result is added
				// with weight 100.
				location=GetCandidateLocation(TargetPortCandidate,new Nullable<PointD>(location));
				args.AddSnapResult(
					SnapResult.Create(location,100d,this,
						zaldaNia.Canvas.Drawing.NullVisualProvider.Instance,SnapTypes.SnappedXY));
				return;
			}
			SnapController controller=source as SnapController;
			// Grid-point snapping runs only when the controller's GridSnapping flags include
			// GridPoints. The controller's own bend snapper is preferred, and the context lookup
			// is the fallback.
			if(controller!=null&&(controller.GridSnapping&zaldaNia.Canvas.GridStyles.GridPoints)==zaldaNia.Canvas.GridStyles.GridPoints)
			{
				IGridSnapper<IBend> gridSnapper=controller.BendGridConstraintProvider;
				if(gridSnapper==null)
				{
					gridSnapper=LookupExtensions.Get<IGridSnapper<IBend>>(args.Context);
				}
				if(gridSnapper!=null)
				{
					IBend newBend=new OwnedLocation(DummyEdge,(zaldaNia.Canvas.Geometry.IPoint)args.NewLocation);
					Point gridPoint=new Point(args.NewLocation.X,args.NewLocation.Y);
					if(gridSnapper.SnapToGrid(GetInputContext(),newBend,gridPoint,SnapPolicy.ToNearest,
						SnapPolicy.ToNearest))
					{
						PointD gridOffset=PointExtensions.ToPointD(gridPoint)-newBend.Location.ToPointD();
						// The snap is kept only when both axis offsets are strictly below
						// GridSnapDistance. For example, with a distance of 5, offsets of (3, 6)
						// are rejected.
						if(Math.Abs(gridOffset.X)<controller.GridSnapDistance
							&&Math.Abs(gridOffset.Y)<controller.GridSnapDistance)
						{
							PointD snapPoint=PointExtensions.ToPointD(newBend.Location)+gridOffset;
							GridSnapPoint<IBend> gridSnapPoint=new GridSnapPoint<IBend>(gridSnapper,snapPoint);
							args.AddSnapResult(SnapResult.Create(
								PointExtensions.ToPointD(gridPoint),1000d,this,gridSnapPoint,SnapTypes.SnappedXY));
						}
					}
				}
			}
			// For non-orthogonal creation, snap lines and the general bend snap are added at
			// location, and the orthogonal logic that follows is skipped.
			if(!OrthogonalEdgeCreation)
			{
				AddSnapLines(location,args);
				args.AddSnapResult(ComputeBendSnap(location));
				return;
			}
			if(controller==null)return;
			// The orthogonal logic measures against the last existing bend, so an edge with no
			// bends gets no results here.
			if(DummyEdge.Bends.Count<=0)return;
			IBend lastBend=DummyEdge.Bends[DummyEdge.Bends.Count-1];
			PointD lastBendLocation=PointExtensions.ToPointD(lastBend.Location);
			PointD targetLocation=PointExtensions.ToPointD(DummyEdge.TargetPort.Location);
			// Chooses the axis by comparing the mouse state with the parity of the bend count. For
			// example, isMouseDown true with 3 bends gives true == true, so horizontal snap lines
			// are used. Released with 3 bends gives false, so vertical lines are used.
			bool alignWithLastBendX=isMouseDown==(DummyEdge.Bends.Count%2==1);
			foreach(SnapLine snapLine in CreateDummyEdgeSnapLines(controller,new SnapLineProvider()))
			{
				if(alignWithLastBendX)
				{
					if(snapLine.Orientation!=Orientation2.Horizontal)continue;
					double deltaY=snapLine.Coordinates.Y-args.NewLocation.Y;
					// A snap line qualifies only within SnapDistance across its orientation and
					// only if the span from the last bend to the mouse overlaps the line's
					// From..To range.
					if(Math.Abs(deltaY)<args.SnapDistance
						&&Math.Max(lastBendLocation.X,args.NewLocation.X)>=snapLine.From
						&&Math.Min(lastBendLocation.X,args.NewLocation.X)<=snapLine.To)
					{
						// The reported point lies halfway between the last bend and the target
						// port, on the snap line's Y, at half the line's weight.
						PointD snapPoint=new PointD((lastBendLocation.X+targetLocation.X)*0.5,snapLine.Coordinates.Y);
						args.AddSnapResult(new SnapLineSnapResult(0.5*snapLine.Weight,deltaY,snapLine.Tag,snapLine,snapPoint,snapPoint));
					}
				}
				else
				{
					if(snapLine.Orientation!=Orientation2.Vertical)continue;
					double deltaX=snapLine.Coordinates.X-args.NewLocation.X;
					if(Math.Abs(deltaX)<args.SnapDistance
						&&Math.Max(lastBendLocation.Y,args.NewLocation.Y)>=snapLine.From
						&&Math.Min(lastBendLocation.Y,args.NewLocation.Y)<=snapLine.To)
					{
						PointD snapPoint=new PointD(snapLine.Coordinates.X,(lastBendLocation.Y+targetLocation.Y)*0.5);
						args.AddSnapResult(new SnapLineSnapResult(0.5*snapLine.Weight,deltaX,snapLine.Tag,snapLine,snapPoint,snapPoint));
					}
				}
			}
			if(controller.GridSnapping==zaldaNia.Canvas.GridStyles.None)return;
			IGridSnapper<IBend> bendSnapper=controller.BendGridConstraintProvider;
			if(bendSnapper==null)
			{
				bendSnapper=LookupExtensions.Get<IGridSnapper<IBend>>(args.Context);
			}
			if(bendSnapper==null)return;
			Point constrainedLocation;
			if(alignWithLastBendX)
			{
				// Keeps the last bend's X and the mouse Y, so the snapper sees a point aligned
				// with the previous bend.
				constrainedLocation=new Point(lastBend.Location.X,args.NewLocation.Y);
			}
			else
			{
				constrainedLocation=new Point(args.NewLocation.X,lastBend.Location.Y);
			}
			IBend bend=new OwnedLocation(DummyEdge,(zaldaNia.Canvas.Geometry.IPoint)constrainedLocation);
			Point snappedBend=new Point(bend.Location.X,bend.Location.Y);
			if(!bendSnapper.SnapToGrid(GetInputContext(),bend,snappedBend,
				SnapPolicy.ToNearest,SnapPolicy.ToNearest))return;
			// gridDelta is how far the grid moved the constrained point. Adding it to the raw
			// mouse location gives the snapped location.
			PointD gridDelta=PointExtensions.ToPointD(snappedBend)-bend.Location.ToPointD();
			PointD snappedLocation=args.NewLocation+gridDelta;
			if(controller.SnapBendsToSnapLines)
			{
				bool snapToGridPoint;
				if(alignWithLastBendX)
				{
					// A grid-point result is added only when the grid left the aligned axis
					// unchanged and the shift on the other axis stays under SnapDistance.
					snapToGridPoint=gridDelta.X==0d&&Math.Abs(gridDelta.Y)<args.SnapDistance;
				}
				else
				{
					snapToGridPoint=gridDelta.Y==0d&&Math.Abs(gridDelta.X)<args.SnapDistance;
				}
				if(snapToGridPoint)
				{
					GridSnapPoint<IBend> gridSnapPoint=new GridSnapPoint<IBend>(bendSnapper,PointExtensions.ToPointD(snappedBend));
					args.AddSnapResult(SnapResult.Create(snappedLocation,1000d,this,gridSnapPoint,SnapTypes.SnappedXY));
				}
			}
			if(!controller.SnapSegmentsToSnapLines)return;
			if(alignWithLastBendX)
			{
				if(Math.Abs(gridDelta.Y)<args.SnapDistance)
				{
					double minX=Math.Min(lastBendLocation.X,location.X);
					// Expands the segment's X range outward to whole grid cells. With origin 0,
					// width 10, minX 23 and maxX 57, the result is fromX 20 and toX 60, and the
					// line is centred at X 40.
					double fromX=Math.Floor((minX-bendSnapper.GridOrigin.X)/bendSnapper.HorizontalGridWidth)*bendSnapper.HorizontalGridWidth+bendSnapper.GridOrigin.X;
					double maxX=Math.Max(lastBendLocation.X,location.X);
					double toX=Math.Ceiling((maxX-bendSnapper.GridOrigin.X)/bendSnapper.HorizontalGridWidth)*bendSnapper.HorizontalGridWidth+bendSnapper.GridOrigin.X;
					SnapLine line=new SnapLine(Orientation2.Horizontal,Alignment.Center,SnapLine.SnapLineFixedLineKey,
						new PointD((fromX+toX)/2d,snappedLocation.Y),fromX,toX,this,500d);
					// The fixed horizontal line at the snapped Y is offered with weight 1000. Its
					// reported point sits midway between the last bend and the target, and
					// DummyEdge is passed with it.
					args.AddSnapResult(new SnapLineSnapResult(1000d,gridDelta.Y,line,line,
						new PointD((lastBendLocation.X+targetLocation.X)/2d,snappedLocation.Y),DummyEdge));
				}
			}
			else if(Math.Abs(gridDelta.X)<args.SnapDistance)
			{
				double minY=Math.Min(lastBendLocation.Y,location.Y);
				// This mirrors the horizontal case for Y, using VerticalGridWidth and GridOrigin.Y
				// to round the range out to grid cells.
				double fromY=Math.Floor((minY-bendSnapper.GridOrigin.Y)/bendSnapper.VerticalGridWidth)*bendSnapper.VerticalGridWidth+bendSnapper.GridOrigin.Y;
				double maxY=Math.Max(lastBendLocation.Y,location.Y);
				double toY=Math.Ceiling((maxY-bendSnapper.GridOrigin.Y)/bendSnapper.VerticalGridWidth)*bendSnapper.VerticalGridWidth+bendSnapper.GridOrigin.Y;
				SnapLine line=new SnapLine(Orientation2.Vertical,Alignment.Center,SnapLine.SnapLineFixedLineKey,
					new PointD(snappedLocation.X,(fromY+toY)/2d),fromY,toY,this,500d);
				args.AddSnapResult(new SnapLineSnapResult(1000d,gridDelta.X,line,line,
					new PointD(snappedLocation.X,(lastBendLocation.Y+targetLocation.Y)/2d),DummyEdge));
			}
		}
	}
}
