using System;
  using System.ComponentModel;
  using zaldaNia.Controls.Input;
  using zaldaNia.Geometry;
  using zaldaNia.Graph;
namespace zxGs;

/// <summary>
/// Port candidate that is either bound to an existing port or describes a port to create on an
/// owner with a given location parameter.
/// </summary>
public class oxFE:exsO{
	/// <summary>
	/// Initializes a new instance for a dynamic candidate whose location parameter is created by the given model.
	/// </summary>
	/// <param name="owner">The item where the port should be placed.</param>
	/// <param name="model">The model used for creating the location parameter of the port.</param>
	public oxFE([Fxfb]Lx9w owner,[Fxfb]CxFo model):this(owner,model.CreateParameter(owner,PointD.Origin),HxFy.Dynamic){
		}


	/// <summary>
	/// Initializes a new instance of the candidate that is bound to an existing port.
	/// </summary>
	/// <remarks>
	/// Style and tag will be initialized based on the bound port, as well.
	/// </remarks>
	public oxFE([Fxfb]YxZ2 port):this(port.Owner,port.m0yL,HxFy.Valid){
		// Copying style and tag keeps a port created from this candidate consistent with the bound
		// one.
		boundPort=port;
		IxFb=port.Style;
		PxFg=port.Tag;
		}

	public oxFE([Fxfb]Lx9w owner,[Fxfb]fxZm locationParameter=null,HxFy validity=HxFy.Valid){
		if(owner==null){
			throw new ArgumentNullException("owner");
			}
		// Without a parameter, nodes default to their center and items of the other handled type
		// to the first bend; any other owner keeps null.
		if(locationParameter==null){
			if(owner is zaldaNia.Graph.INode){
				locationParameter=zaldaNia.Graph.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored;
				}else if(owner is txO9){
				locationParameter=zaldaNia.Graph.PortLocationModels.BendAnchoredPortLocationModel.FirstBend;
				}
			}
		this.owner=owner;this.locationParameter=locationParameter;
		// The model is taken from the parameter so later resolving creates parameters of the same
		// kind.
		if(locationParameter!=null)
			Model=locationParameter.D0L6;
		a046=validity;
		}

	/// <summary>
	/// Gets or sets the validity of this candidate.
	/// </summary>
	/// <value>By default this is set to <see cref="F:zxGs.HxFy.Valid"/>.</value>
	[DefaultValue(HxFy.Valid)]
	public HxFy a046{get{
		return validity;
		}set{
		validity=value;
		}
	}
	private HxFy validity;

	/// <summary>
	/// Gets or sets an additional group identifier.
	/// </summary>
	/// <value>By default this is set to <see langword="null"/>.</value>
	[DefaultValue(null)]
	public object g04I{get{
		return group;
		}set{
		group=value;
		}
	}
	private object group;

	/// <summary>
	/// Gets or sets the application-specific data value to associate with the port.
	/// </summary>
	/// <value>The default value is <see langword="null"/>.</value>
	[DefaultValue(null)]
	[CanBeNull]
	public object PxFg{get{
		return tag;
		}set{
		tag=value;
		}
	}
	private object tag;

	/// <summary>
	/// Gets the location parameter that models the position of this candidate's port.
	/// </summary>
	public fxZm h0yy(){
		return locationParameter;
		}
	public void IxFS(fxZm value){
		if(value==null){
			throw new System.ArgumentNullException("value");
			}
		locationParameter=value;
		}
	private fxZm locationParameter;

	/// <summary>
	/// Gets or sets the location parameter model that is used for calculating the 
	/// location parameter from a location when the
	/// <see cref="M:zxGs.oxFE.y04N(zxGs.ex9E,zaldaNia.Geometry.PointD)"/> method is called.
	/// </summary>
	/// <value>By default <see langword="null"/>.</value>
	[CanBeNull]
	[DefaultValue(null)]
	public CxFo Model{get{
		return model;
		}set{
		model=value;
		}
	}
	private CxFo model;

	/// <summary>
	/// Gets or sets the style that is passed to the newly created port. 
	/// </summary>
	/// <value>By default <see langword="null"/>.</value>
	[DefaultValue(null)]
	[CanBeNull]
	public uxZs IxFb{get{
		return style;
		}set{
		style=value;
		}
	}
	private uxZs style;

	/// <summary>
	/// Gets or sets the item that the port will belong to.
	/// </summary>
	/// <exception cref="T:System.ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
	public Lx9w Owner{
		get{return owner;}
		set{
			if(value==null){
				throw new System.ArgumentNullException("value");
				}
			owner=value;
			}
		}
	private Lx9w owner;

	/// <summary>
	/// Gets the port that this candidate is bound to.
	/// </summary>
	/// <value>The bound port or <see langword="null"/>, if the candidate is unbound.</value>
	public virtual YxZ2 O042{
		get{return boundPort;}
		}
	[CanBeNull]
	private YxZ2 boundPort;

	/// <summary>
	/// Resolves a candidate for the given location.
	/// </summary>
	/// <param name="context">The context to use while resolving the port candidate.
	/// </param>
	/// <param name="location">The model coordinates where this port would be located.</param>
	/// <returns>A port candidate for the location.</returns>
	public virtual exsO y04N(ex9E context,zaldaNia.Geometry.PointD location){
		// A bound port wins over any location: dynamic candidates return a snapshot with the
		// port's current parameter, other candidates return themselves.
		var port=O042;
		if(port!=null){
			if(a046==HxFy.Dynamic){
				return new ResolvedCandidate(this,port.m0yL);
				}
else{
				return this;
				}
			}

		fxZm parameter;
		CxFo parameterModel=Model;
		// Without a model the graph supplies a parameter; without a graph the stored parameter is
		// returned, marked invalid.
		if(parameterModel==null){
			ox6I graph=Xx6i.hx62(context);
			if(graph!=null){
				parameter= Xx6i.Wxvr(graph,Owner,location);
				}else{
				parameter=h0yy();
				var candidate=new ResolvedCandidate(this,parameter);
				candidate.a(HxFy.Invalid);
				return candidate;
				}
			}else{parameter=parameterModel.CreateParameter(Owner,location);
			}

		return new ResolvedCandidate(this,parameter);
		}

	/// <summary>
	/// Binds this candidate to the given port.
	/// </summary>
	/// <param name="port">The port to bind or <see langword="null"/>.</param>
	public virtual void M09j([CanBeNull]YxZ2 port){
		boundPort=port;
		}
	/// <summary>
	/// Result of resolving a candidate: it carries a fixed parameter and its own validity but
	/// defers owner, group and port creation to the source candidate.
	/// </summary>
	private sealed class ResolvedCandidate:exsO{
		public YxZ2 B04H(){
		return candidate.O042;}
		public Lx9w Owner{get{return candidate.Owner;}}
		public object r04i(){
		return candidate.g04I;}
		public HxFy I04v(){
		return validity;}
		public void a(HxFy value){
		validity=value;}
		public exsO y04N(ex9E context,zaldaNia.Geometry.PointD location){
		return candidate.y04N(context,location);}
		public fxZm h0yy(){
		return parameter;}
		public YxZ2 c04J(ex9E context){
		// Goes straight to port creation, so the source candidate's dynamic check is skipped here.
		return candidate.GetOrCreatePort(context,h0yy());}
		[Fxfb]
		private readonly oxFE candidate;
		[Fxfb]
		private readonly fxZm parameter;
		/// <summary>
		/// Starts at the enum's default value; only the creator sets it explicitly.
		/// </summary>
		private HxFy validity;
		public ResolvedCandidate([Fxfb]oxFE source,[Fxfb]fxZm locationParameter){
			candidate=source;parameter=locationParameter;
			}

		}
	/// <summary>
	/// Returns the bound port or creates a new port for this candidate.
	/// </summary>
	/// <param name="context">The context to use while resolving the port candidate.
	/// </param>
	/// <returns>A non-<see langword="null"/> port.</returns>
	/// <exception cref="T:System.NotSupportedException">This is a dynamic candidate.</exception>
	public virtual YxZ2 c04J(ex9E context){
		// A dynamic candidate has only a model, not a concrete position, so it must be resolved
		// first.
		if(a046==HxFy.Dynamic){
			throw new NotSupportedException("Cannot create a port for a dynamic candidate.");
			}

		return GetOrCreatePort(context,h0yy());
		}
	[Fxfb]
	private YxZ2 GetOrCreatePort([Fxfb]ex9E context,[Fxfb]fxZm parameter){
		// An existing bound port is returned unchanged; no second port is added.
		YxZ2 port=O042;
		if(port!=null){
			return port;
			}
		ox6I graph=Xx6i.hx62(context);
		// Without an explicit style the graph's default port style for the owner is used.
		return ySNW(context,graph,parameter,IxFb??Xx6i.txv9(graph,Owner),PxFg);
		}

	/// <summary>
	/// Creates the port for this candidate in the given graph.
	/// </summary>
	/// <remarks>
	/// This method may be overridden to control how the actual port is created.
	/// </remarks>
	/// <param name="context">The context to use while resolving the port candidate.</param>
	/// <param name="graph">The graph the port will get added to.</param>
	/// <param name="locationParameter">The location parameter of the returned port.</param>
	/// <param name="style">The style of the returned port.</param>
	/// <param name="tag">The tag value of the returned port.</param>
	/// <returns>The newly created port for this candidate.</returns>
	[Fxfb]
	protected virtual YxZ2 ySNW([Fxfb]ex9E context,[Fxfb]ox6I graph,[Fxfb]fxZm locationParameter,[Fxfb]uxZs style,[CanBeNull]object tag){
		return graph.r0of(Owner,locationParameter,style,tag);
		}
	}
