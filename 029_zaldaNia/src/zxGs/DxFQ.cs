  using System.Windows;
  using System.Windows.Input;
  using zaldaNia.Controls;
  using zaldaNia.Controls.Input;
  using zaldaNia.Geometry;
  using zaldaNia.Graph;
namespace zxGs;

/// <summary>
/// Provides support for dragging the location of a port.
/// </summary>
public class DxFQ:sxO6,Gx5F{
	public jxy3 Location{get{
		// During a drag the live point is returned; otherwise a fresh point of the port's current
		// position.
		return dynamicLocation??(PxrR)Xx6i.yxvw(draggedPort);
		}
	}
	/// <summary>
	/// Gets the port to which the manipulation operation applies.
	/// </summary>
	/// <value>The value of the port argument from the constructor.</value>
	[Fxfb]
	protected YxZ2 Port{
		get{return draggedPort;}
		}
	[Fxfb]
	private readonly YxZ2 draggedPort;
	private CxFo locationModel;
	[CanBeNull]
	private ox6I graph;
	private fxZm originalParameter;
	private PxrR dynamicLocation;
	private fxZm currentParameter;
	[CanBeNull]
	private xxFX snapResultProvider;
	[CanBeNull]
	private hx42 compoundEdit;
	[CanBeNull]
	private Tx9x snapContext;
	private zaldaNia.Geometry.PointD originalLocation;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zxGs.DxFQ"/> class.
	/// </summary>
	/// <param name="port">The port to manipulate.</param>
	public DxFQ([Fxfb]YxZ2 port){
		draggedPort=port;
		}

	public nxHS mSUN{
		get{
			return handleType;
			}
		set{
			handleType=value;
			}
		}
	private nxHS handleType=nxHS.PortLocation;
	/// <summary>
	/// Gets or sets the mouse cursor that is used during the port relocation operation.
	/// </summary>
	/// <value>Defaults to <see cref="F:System.Windows.Input.Cursors.Hand"/>.</value>
	public System.Windows.Input.Cursor V0Z5{
		get{
			return cursor;
			}
		set{
			cursor=value;
			}
		}
	private System.Windows.Input.Cursor cursor=System.Windows.Input.Cursors.Hand;

	public virtual void e0Z9(f3bg args){
		}
	/// <summary>
	/// Prepares the drag operation: adds the port to the current selection, sets up snapping
	/// and starts recording the changes.
	/// </summary>
	public virtual void InitializeDrag(ex9E context){
		locationModel=draggedPort.m0yL.D0L6;
		graph=w0jq(context);
		originalParameter=draggedPort.m0yL;
		currentParameter=originalParameter;
		Wx9c selection=PxaH.TxaJ<Wx9c>(context);
		if(selection!=null){
			// The dragged port is added to the selection before snapping starts.
			selection.Add(draggedPort);
			}

		InitializeSnapping(context);
		if(graph!=null){
			// A live point is kept only while a graph exists; it is reused across moves so
			// observers see updates.
			dynamicLocation=new PxrR(0,0);
			cxou.Jxoz(dynamicLocation,Xx6i.yxvw(draggedPort));
			// The port is rebound to that live point for the drag, so its final parameter is
			// restored or set when the drag ends.
			I098(graph,draggedPort,B3kp.i3km.v3kD(dynamicLocation));
			}else{
			dynamicLocation=null;
			}

		// Recording starts after the port has been rebound.
		compoundEdit=hx42.mx4s(context,draggedPort,true);
		}

	/// <summary>
	/// Called from <see cref="M:zxGs.DxFQ.InitializeDrag(zxGs.ex9E)"/>, this method resolves 
	/// the graph from the given context.
	/// </summary>
	/// <param name="context">The context of the drag operation.</param>
	/// <returns>The graph the port belongs to. Subclasses may
	/// override this method to provide a custom graph.</returns>
	[CanBeNull]
	protected virtual ox6I w0jq([Fxfb]ex9E context){
		return Xx6i.hx62(context);
		}

	/// <summary>
	/// Changes the position of the port.
	/// </summary>
	/// <param name="context">The context used.</param>
	/// <param name="origin">The original position.</param>
	/// <param name="newLocation">The new position.</param>
	/// <seealso cref="M:zxGs.DxFQ.I098(zxGs.ox6I,zxGs.YxZ2,zxGs.fxZm)"/>
	public virtual void HandleMove(ex9E context,zaldaNia.Geometry.PointD origin,zaldaNia.Geometry.PointD newLocation){
		try{
			if(graph!=null){
				// The parameter is rebuilt from the port's original model each move, and the live
				// point follows the location that parameter gives.
				currentParameter=F09a(draggedPort,locationModel,newLocation);
				cxou.Jxoz(dynamicLocation,currentParameter.D0L6.GetLocation(draggedPort ,currentParameter));
				}
			}finally{
			// The edit is updated even if computing the parameter throws.
			if(compoundEdit!=null)
				compoundEdit.d();
			}
		}

	/// <summary>
	/// Changes the port's location parameter.
	/// </summary>
	/// <param name="graph">The graph.</param>
	/// <param name="port">The port.</param>
	/// <param name="locationParameter">The parameter.</param>
	protected virtual void I098([Fxfb]ox6I graph,[Fxfb]YxZ2 port,[Fxfb]fxZm locationParameter){
		graph.v0oZ(port,locationParameter);
		}

	/// <summary>
	/// Creates a new location parameter for the given port.
	/// </summary>
	/// <param name="port">The port.</param>
	/// <param name="model">The parameter model.</param>
	/// <param name="newLocation">The new port location in the world coordinate system.</param>
	/// <returns>A new parameter.</returns>
	[Fxfb]
	protected virtual fxZm F09a([Fxfb]YxZ2 port,[Fxfb]CxFo model,zaldaNia.Geometry.PointD newLocation){
		return model.CreateParameter(port.Owner,newLocation);
		}

	/// <summary>
	/// Undoes any changes made since 
	/// <see cref="M:zxGs.DxFQ.InitializeDrag(zxGs.ex9E)"/>.
	/// </summary>
	/// <param name="context">Contains query methods for the current input mode state.</param>
	/// <param name="origin">The original port location.</param>
	public virtual void CancelDrag(ex9E context,zaldaNia.Geometry.PointD origin){
		if(graph!=null){
			// Restoring the original parameter replaces the temporary live-point binding.
			I098(graph, draggedPort,originalParameter);
			}

		RemoveSnapping();
		if(compoundEdit!=null){
			compoundEdit.e();
			compoundEdit=null;
			}

		// Cleared so a later move without a new initialization does nothing with stale state.
		originalParameter=currentParameter=null;
		dynamicLocation=null;
		graph=null;
		locationModel=null;
		}

	/// <summary>
	/// Finishes the drag operation by setting the port's new location in the graph.
	/// </summary>
	/// <param name="context">Contains query methods for the current input mode state.</param>
	/// <param name="origin">The original port location.</param>
	/// <param name="newLocation">The new port location.</param>
	public virtual void DragFinished(ex9E context,zaldaNia.Geometry.PointD origin,zaldaNia.Geometry.PointD newLocation){
		if(graph!=null){
			// The last computed parameter, not the live point, becomes the port's final placement.
			I098(graph, draggedPort,currentParameter);
			}

		RemoveSnapping();
		if(compoundEdit!=null){
			compoundEdit.Fx4T();
			compoundEdit=null;
			}

		// Kept as the reference for snapping in a later drag.
		originalLocation=Xx6i.yxvw(draggedPort);
		dynamicLocation=null;
		originalParameter=currentParameter=null;
		graph=null;
		locationModel=null;
		}

	private void InitializeSnapping(ex9E context){
		snapContext=null;
		originalLocation=Xx6i.yxvw(draggedPort);
		Tx9x moveSnapContext=PxaH.TxaJ<NxC9>(context) as Tx9x;
		// Snapping registers only when a provider exists, so removal knows the handler was
		// attached exactly when a snap context is stored.
		if(moveSnapContext!=null&&moveSnapContext.TxCU()){
			Uxq4 snapTypes=z09f(draggedPort);
			moveSnapContext.b0yn(new SxO4(draggedPort,snapTypes));
			snapResultProvider=PxaH.TxaJ<xxFX>(draggedPort);
			if(snapResultProvider!=null){
				snapContext=moveSnapContext;
				moveSnapContext.XxqP(J0yU);
				}
			}
		}
	/// <summary>
	/// Gets the snap options to use during the drag.
	/// </summary>
	/// <remarks>By default this implementation returns 
	/// <see cref="F:zxGs.Uxq4.Horizontal"/> and <see cref="F:zxGs.Uxq4.Vertical"/> 
	/// for ports that use a <see cref="T:zaldaNia.Graph.PortLocationModels.FreeNodePortLocationModel"/> and 
	/// <see cref="F:zxGs.Uxq4.Directional"/> otherwise.
	/// </remarks>
	/// <param name="port">The port that is being dragged.</param>
	protected virtual Uxq4 z09f([Fxfb]YxZ2 port){
		// Free-placed ports can snap on both axes; ports of other models snap only directionally.
		if(!(port.m0yL.D0L6 is zaldaNia.Graph.PortLocationModels.FreeNodePortLocationModel)){
			return Uxq4.Directional;
			}else{return
			Uxq4.Horizontal|Uxq4.Vertical;
			}
		}
	private void RemoveSnapping(){
		if(snapContext!=null){
			snapContext.DxqE(J0yU);
			snapResultProvider=null;
			snapContext=null;
			}
		}
	protected virtual void J0yU([Fxfb]object source,[Fxfb]QxOc args){
		if(this.snapResultProvider!=null)
			this.snapResultProvider.J0yU((Tx9x)source,args,originalLocation+args.nxOg(),draggedPort);
		}
}
