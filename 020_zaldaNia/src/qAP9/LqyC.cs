using System;
using System.IO;
using System.Collections.Generic;


using  qAP9;

namespace qAP9{
	///
	///<summary>
	///<para>An extension of the <see cref="zaldaNia.Algorithms.Graph">zaldaNia.Algorithms.Graph</see> class that provides layout information for its nodes, edges and labels.</para>
	///</summary>
	///
	public abstract class LqyC : zaldaNia.Algorithms.Graph, hAuk
	{
		private flHX layoutMap ;
		
		///
		///<summary>
		/// Creates the layout map of this graph.
		///</summary>
		///
		[NotNull]
		protected abstract flHX EjLX() ;
		
		///
		///<summary>
		/// Returns the current layout of the specified node.
		///</summary>
		///<param name="node">The node whose layout should be retrieved.</param>
		///<returns>The <see cref="zaldaNia.Algorithms.Graph.INodeLayout">INodeLayout</see> instance that contains layout information for the node.</returns>
		///
		[NotNull]
		public abstract eAYX OjLx([NotNull] rAp6
			node) ;
		///
		///<summary>
		/// Returns the current layout of the specified edge.
		///</summary>
		///<param name="edge">The edge whose layout should be retrieved.</param>
		///<returns>The <see cref="zaldaNia.Algorithms.Graph.IEdgeLayout">IEdgeLayout</see> instance that contains layout information for the edge.</returns>
		///
		[NotNull]
		public abstract RAY7 OjLx([NotNull] zaldaNia.Algorithms.Edge
			edge) ;
		///
		///<summary>
		/// Returns the current layouts of the specified node's labels.
		///</summary>
		///<param name="node">The node whose label layouts should be retrieved.</param>
		///<returns>The <see cref="zaldaNia.Algorithms.Graph.INodeLabelLayout">INodeLabelLayout</see> instances that contain layout information for the node's labels.</returns>
		///
		[NotNull]
		public abstract gAYd[] bjL5([NotNull] rAp6
			node) ;
		///
		///<summary>
		/// Returns the current layouts of the specified edge's labels.
		///</summary>
		///<param name="edge">The edge whose label layouts should be retrieved.</param>
		///<returns>The <see cref="zaldaNia.Algorithms.Graph.IEdgeLabelLayout">IEdgeLabelLayout</see> instances that contain layout information for the eadge's labels.</returns>
		///
		[NotNull]
		public abstract PAYe[] bjL5([NotNull] zaldaNia.Algorithms.Edge
			edge) ;
		///
		///<summary>
		/// Returns the <see cref="zaldaNia.Algorithms.Node">Node</see> instance that belongs to the given node label layout.
		///</summary>
		///<param name="labelLayout">The node label layout whose node should be retrieved.</param>
		///<returns>The node associated with the given layout.</returns>
		///
		[NotNull]
		public abstract rAp6 AjLW([NotNull] gAYd
			labelLayout) ;
		///
		///<summary>
		/// Returns the <see cref="zaldaNia.Algorithms.Edge">Edge</see> instance that belongs to the given edge label layout.
		///</summary>
		///<param name="labelLayout">The edge label layout whose edge should be retrieved.</param>
		///<returns>The edge associated with the given layout.</returns>
		///
		[NotNull]
		public abstract zaldaNia.Algorithms.Edge AjLW([NotNull] PAYe
			labelLayout) ;
		public LqyC() {}
		///
		///<summary>
		/// Initializes a new instance of the <see cref="Graph">Graph</see> class for a graph
		/// instance from which the nodes and edges should be copied.
		///</summary>
		///<param name="subgraph">The graph to copy nodes and edges to the instance from.</param>
		///
		public LqyC([NotNull]
			LqyC subgraph): this(subgraph, (WVYw)subgraph.Vjbm()){}
		///
		///<summary>
		/// Initializes a new instance of the <see cref="Graph">Graph</see> class for specified
		/// graph instance and for specified node subset.
		///</summary>
		///<param name="graph">The graph to copy nodes and edges to the instance from.</param>
		///<param name="nodeSubset">The nodes to copy from the specified graph.</param>
		///
		public LqyC([NotNull]
			LqyC graph,
			[NotNull]
			WVYw nodeSubset): base((zaldaNia.Algorithms.Graph) graph, nodeSubset){}
		///
		///<summary>
		/// Retrieves the layout map of this graph, creating it on first use.
		///</summary>
		/// 
		internal virtual flHX ijau() {
			if(layoutMap == null) {
				layoutMap = EjLX() ;
			}
			return layoutMap ;
		}
		/// 
		///<summary>
		/// Returns the node layout of the given node object.
		///</summary>
		///<param name="item">The node object whose layout should be retrieved.</param>
		///<returns>The instance that contains layout information for the node.</returns>
		/// 
		internal virtual eAYX yj2l(object item) {
			return OjLx((rAp6) item) ;
		}
		eAYX hAuk.yj2l(object item) {
			return yj2l(item) ;
		}
		/// 
		///<summary>
		/// Returns the edge layout of the given edge object.
		///</summary>
		///<param name="item">The edge object.</param>
		///<returns>The instance that contains layout information
		///for the edge.</returns>
		/// 
		internal virtual RAY7 Pj2h(object item) {
			return OjLx((zaldaNia.Algorithms.Edge) item) ;
		}
		RAY7 hAuk.Pj2h(object item) {
			return Pj2h(item) ;
		}
		/// 
		///<summary>
		/// Returns the label layouts of the given node object.
		///</summary>
		///<param name="item">The node object whose labels layout should be retrieved.</param>
		///<returns>The instances that contain layout information
		///    for the node's labels.</returns>
		/// 
		internal virtual gAYd[] Ej2R(object item) {
			return bjL5((rAp6) item) ;
		}
		gAYd[] hAuk.Ej2R(object item) {
			return Ej2R(item) ;
		}
		/// 
		///<summary>
		/// Returns the label layouts of the given edge object.
		///</summary>
		///<param name="item">The edge object whose labels layout should be retrieved.</param>
		///<returns>The instances that contain layout information for
		/// the edge's labels.</returns>
		/// 
		internal virtual PAYe[] tj2G(object item) {
			return bjL5((zaldaNia.Algorithms.Edge) item) ;
		}
		PAYe[] hAuk.tj2G(object item) {
			return tj2G(item) ;
		}
		///
		///<summary>
		/// Returns the current center X location of a specified node.
		///</summary>
		///<param name="node">The node whose X location should be retrieved.</param>
		///<returns>The center X location of the specified node.</returns>
		///
		public virtual double ajKU([NotNull]
			rAp6
			node) {
			eAYX layout = OjLx(node) ;
			return (layout.X) +
				layout.Aj2A/2 ;
		}
		///
		///<summary>
		/// Returns the current center Y location of a specified node.
		///</summary>
		///<param name="node">The node whose Y location should be retrieved.</param>
		///<returns>The center Y location of the specified node.</returns>
		///
		public virtual double EjKF([NotNull]
			rAp6
			node) {
			eAYX layout = OjLx(node) ;
			return (layout.Y) +
				layout.Vj2V/2 ;
		}
		///
		///<summary>
		/// Returns the current center position of a specified node.
		///</summary>
		///<param name="node">The node whose position should be retrieved.</param>
		///<returns>The position of the specified node.</returns>
		///
		[NotNull]
		public virtual fhpl JjK9([NotNull]
			rAp6
			node) {
			return new fhpl(ajKU(node),
				EjKF(node)) ;
		}
		///
		///<summary>
		/// Returns the current top-left X location of a specified node.
		///</summary>
		///<param name="node">The node whose top-left X location should be retrieved.</param>
		///<returns>The top-left X location of the specified node.</returns>
		///
		public virtual double nja3([NotNull]
			rAp6
			node) {
			return OjLx(node).X ;
		}
		///
		///<summary>
		/// Returns the current top-left Y location of a specified node.
		///</summary>
		///<param name="node">The node whose top-left Y location should be retrieved.</param>
		///<returns>The top-left Y location of the specified node.</returns>
		///
		public virtual double rjaO([NotNull]
			rAp6
			node) {
			return OjLx(node).Y ;
		}
		///
		///<summary>
		/// Returns the top-left location of a specified node.
		///</summary>
		///<param name="node">The node whose top-left location should be retrieved.</param>
		///<returns>The top left location of the specified node.</returns>
		///
		[NotNull]
		public virtual fhpl Oja1([NotNull]
			rAp6
			node) {
			eAYX layout = OjLx(node) ;
			return new fhpl(layout.X,
				layout.Y) ;
		}
		///
		///<summary>
		/// Returns the width of a specified node.
		///</summary>
		///<param name="node">The node whose width should be retrieved.</param>
		///<returns>The width of the specified node.</returns>
		///
		public virtual double rjam([NotNull]
			rAp6
			node) {
			return OjLx(node).Aj2A ;
		}
		///
		///<summary>
		/// Returns the height of a specified node.
		///</summary>
		///<param name="node">The node whose height should be retrieved.</param>
		///<returns>The height of the specified node.</returns>
		///
		public virtual double Cjap([NotNull]
			rAp6
			node) {
			return OjLx(node).Vj2V ;
		}
		///
		///<summary>
		/// Returns the size of a specified node.
		///</summary>
		///<param name="node">The node whose size should be retrieved.</param>
		///<returns>Object that specifies the size of the specified node.</returns>
		///
		[NotNull]
		public virtual Bhm5 Hja9([NotNull]
			rAp6
			node) {
			return new Bhm5(rjam(node),
				Cjap(node)) ;
		}
		///
		///<summary>
		/// Returns the geometry of a specified node.
		///</summary>
		///<param name="node">The node whose geometry should be retrieved.</param>
		///<returns>Rectangle that specifies the geometry of the specified node.</returns>
		///
		[NotNull]
		public virtual vAxE QjaU([NotNull]
			rAp6
			node) {
			return new vAxE(Oja1(node),
				Hja9(node)) ;
		}
		///
		///<summary>
		/// Modifies the position of a node to place its center at the specified location.
		///</summary>
		///<param name="node">The node whose position should be changed.</param>
		///<param name="position">A point that contains the X and Y coordinates of the new node position.</param>
		///
		public virtual void djKu([NotNull]
			rAp6
			node, [NotNull]
			fhpl
			position) {
			djKu(node, position.X, position.Y) ;
		}
		///
		///<summary>
		/// Modifies the position of a node to place its center at the specified locations.
		///</summary>
		///<param name="node">The node whose position should be changed.</param>
		///<param name="x">The X coordinate of the new center node position.</param>
		///<param name="y">The Y coordinate of the new center node position.</param>
		///
		public virtual void djKu([NotNull]
			rAp6
			node, double x, double y) {
			eAYX layout = OjLx(node) ;
			layout.Hje1(x - layout.Aj2A/2,
				y - layout.Vj2V/2) ;
		}
		///
		///<summary>
		/// Sets the size of a specified node.
		///</summary>
		///<param name="node">The node whose size to change.</param>
		///<param name="width">The width to be set.</param>
		///<param name="height">The height to be set.</param>
		///
		public virtual void Mjem([NotNull]
			rAp6
			node, double width, double height) {
			OjLx(node).Mjem(width, height) ;
		}
		///
		///<summary>
		/// Sets the size of a specified node.
		///</summary>
		///<param name="node">The node whose size to change.</param>
		///<param name="size">Size object to be set to the node.</param>
		///
		public virtual void Mjem([NotNull]
			rAp6
			node, [NotNull]
			Bhm5
			size) {
			Mjem(node, size.Width, size.Height) ;
		}
		///
		///<summary>
		/// Modifies the position of a node to place its top-left corner at the specified location.
		///</summary>
		///<param name="node">The node whose position should be changed.</param>
		///<param name="x">The X coordinate of the new node position.</param>
		///<param name="y">The Y coordinate of the new node position.</param>
		///
		public virtual void Hje1([NotNull]
			rAp6
			node, double x, double y) {
			OjLx(node).Hje1(x, y) ;
		}
		///
		///<summary>
		/// Modifies the position of a node to place its top-left corner at the specified location.
		///</summary>
		///<param name="node">The node whose position should be changed.</param>
		///<param name="position">A point that contains the X and Y coordinates of the new node position.</param>
		///
		public virtual void Hje1([NotNull]
			rAp6
			node, [NotNull]
			fhpl
			position) {
			Hje1(node, position.X, position.Y) ;
		}
		///
		///<summary>
		/// Moves a specified node by the given offsets.
		///</summary>
		///<param name="node">The node to move.</param>
		///<param name="dx">The amount to move the node horizontally.</param>
		///<param name="dy">The amount to move the node vertically.</param>
		///
		public virtual void MjaF([NotNull]
			rAp6
			node, double dx, double dy) {
			eAYX layout = OjLx(node) ;
			layout.Hje1(layout.X + dx,
				layout.Y + dy) ;
		}
		///
		///<summary>
		/// Returns the control points of a specified edge as a path.
		///</summary>
		///<param name="edge">The edge whose layout path should be retrieved.</param>
		///<returns>Path instance that holds the control points of the edge.</returns>
		///<remarks>
		/// The returned path does not contain the endpoints of the edge.
		///</remarks>
		///
		[NotNull]
		public virtual mhpm VjaT([NotNull]
			zaldaNia.Algorithms.Edge edge) {
			RAY7 layout = OjLx(edge) ;
			Lqf3 points = new Lqf3(layout.Jjep()) ;
			int i = 0;
			while(true) {
				if(i >= layout.Jjep()) {
					break ;
				}
				points.Add(layout.kje9(i)) ;
				i++;
			}
			return new mhpm(points) ;
		}
		///
		///<summary>
		/// Returns the current list of control points of a specified edge path.
		///</summary>
		///<param name="edge">The edge whose edge control points should be retrieved.</param>
		///<returns>The list of control points of the specified edge path.</returns>
		///
		[NotNull]
		public virtual qqOh tja0([NotNull]
			zaldaNia.Algorithms.Edge edge) {
			RAY7 layout = OjLx(edge) ;
			qqOh points = new qqOh() ;
			int i = 0;
			while(true) {
				if(i >= layout.Jjep()) {
					break ;
				}
				points.Add(layout.kje9(i)) ;
				i++;
			}
			return points ;
		}
		///
		///<summary>
		/// Returns the layout path of a specified edge including the enpoints.
		///</summary>
		///<param name="edge">The edge whose layout path should be retrieved.</param>
		///<returns>Path instance that defines the shape of the edge.</returns>
		///
		[NotNull]
		public virtual mhpm hja6([NotNull]
			zaldaNia.Algorithms.Edge edge) {
			Lqf3 path = new Lqf3() ;
			path.Add(ajbS(edge)) ;
			WVYw points = VjaT(edge).Points() ;
			while(true) {
				if(!points.vj5N()) {
					break ;
				}
				path.Add(points.sj55) ;
				points.fj57() ;
			}
			path.Add(wjaN(edge)) ;
			return new mhpm(path) ;
		}
		///
		///<summary>
		/// Returns the list of control points of a specified edge path including the endpoints.
		///</summary>
		///<param name="edge">The edge whose control points should be retrieved.</param>
		///<returns>List that specifies the control points of the specified edge path.</returns>
		///
		[NotNull]
		public virtual qqOh njav([NotNull]
			zaldaNia.Algorithms.Edge edge) {
			qqOh path = new qqOh() ;
			path.Add(ajbS(edge)) ;
			WVYw points = VjaT(edge).Points() ;
			while(true) {
				if(!points.vj5N()) {
					break ;
				}
				path.Add(points.sj55) ;
				points.fj57() ;
			}
			path.Add(wjaN(edge)) ;
			return path ;
		}
		///
		///<summary>
		/// Sets the path for a specified edge.
		///</summary>
		///<param name="edge">The edge whose layout path should be changed.</param>
		///<param name="path">The new edge layout path.</param>
		///<remarks>
		/// The first point of the path is used as the edge's source point and the last
		/// point as its target point. The points in between become the control points.
		///</remarks>
		///
		public virtual void HjaB([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			mhpm
			path) {
			RAY7 layout = OjLx(edge) ;
			layout.tjeT() ;
			qhmN points = path.Points() ;
			fhpl point = points.CjDf ;
			Ija7(edge, point) ;
			fhpl last = path.ihpe ;
			points.fj57() ;
			for(; points.sj55 != last; points.fj57()) {
				point = points.CjDf ;
				layout.ojeF(point.X, point.Y) ;
			}
			djak(edge, last) ;
		}
		///
		///<summary>
		/// Sets the path for a specified edge.
		///</summary>
		///<param name="edge">The edge whose layout path should be changed.</param>
		///<param name="path">The list of control points defining the new edge layout path.</param>
		///<remarks>
		/// The first point of the list is used as the edge's source point and the last
		/// point as its target point. The points in between become the control points.
		///</remarks>
		///
		public virtual void HjaB([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			qqOh
			path) {
			RAY7 layout = OjLx(edge) ;
			layout.tjeT() ;
			WVYw points = path.Cursor() ;
			fhpl point = (fhpl) points.sj55 ;
			Ija7(edge, point) ;
			fhpl last = (fhpl) path.AqOs ;
			points.fj57() ;
			for(; points.sj55 != last; points.fj57()) {
				point = (fhpl) points.sj55 ;
				layout.ojeF(point.X, point.Y) ;
			}
			djak(edge, last) ;
		}
		///
		///<summary>
		/// Sets the points of a specified edge.
		///</summary>
		///<param name="edge">The edge whose layout path should be changed.</param>
		///<param name="points">Path that defines the new edge control points.</param>
		///<remarks> 
		/// <para>
		/// The specified path should not contain the edge's source and target
		/// points. All points of the path will be used as the edge's control points.
		/// </para>
		/// <para>
		/// If path contains no points the specified edge will be a straight-line segment.
		/// </para>
		///</remarks>
		///
		public virtual void hjaE([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			mhpm
			points) {
			RAY7 layout = OjLx(edge) ;
			layout.tjeT() ;
			qhmN cursor = points.Points() ;
			while(true) {
				if(!cursor.vj5N()) {
					break ;
				}
				fhpl point = cursor.CjDf ;
				layout.ojeF(point.X, point.Y) ;
				cursor.fj57() ;
			}
		}
		///
		///<summary>
		/// Sets the points of a specified edge.
		///</summary>
		///<param name="edge">The edge whose layout path should be changed.</param>
		///<param name="points">The list of control point defining the new edge path.</param>
		///<remarks> 
		/// <para>
		/// The specified path list should not contain the edge's source and target
		/// points. All points of the list will be used as the edge's control points.
		/// </para>
		/// <para>
		/// If path contains no points the specified edge will be a straight-line segment.
		/// </para>
		///</remarks>
		///
		public virtual void hjaE([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			qqOh
			points) {
			RAY7 layout = OjLx(edge) ;
			layout.tjeT() ;
			for(HhGx cell = points.kqOD; cell != null; cell = cell.ShGg()) {
				fhpl point = (fhpl) cell.AhGX ;
				layout.ojeF(point.X, point.Y) ;
			}
		}
		///
		///<summary>
		/// Sets the global source and target points of a specified edge.
		///</summary>
		///<param name="edge">The edge whose end points should be changed.</param>
		///<param name="source">The new source point.</param>
		///<param name="target">The new target point.</param>
		///
		public virtual void djae([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			fhpl source, [NotNull]
			fhpl
			target) {
			Ija7(edge, source) ;
			djak(edge, target) ;
		}
		///
		///<summary>
		/// Returns the local source point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose local source point should be retrieved.</param>
		///<returns>The coordinates of the specified edge's local source point.</returns>
		///<remarks>
		/// The local coordinates are relative to the center of the edge's source node.
		///</remarks>
		///
		[NotNull]
		public virtual fhpl Fja2([NotNull]
			zaldaNia.Algorithms.Edge
			edge) {
			return OjLx(edge).SourcePoint ;
		}
		///
		///<summary>
		/// Returns the local target point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose local target point should be retrieved.</param>
		///<returns>The coordinates of the specified edge's local target point.</returns>
		///<remarks>
		/// The local coordinates are relative to the center of the edge's target node.
		///</remarks>
		///
		[NotNull]
		public virtual fhpl Wjab([NotNull]
			zaldaNia.Algorithms.Edge
			edge) {
			return OjLx(edge).TargetPoint ;
		}
		///
		///<summary>
		/// Sets the local source point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose source point should be changed.</param>
		///<param name="point">The new source point.</param>
		///<remarks>
		/// The local coordinates are relative to the center of the edge's source node.
		///</remarks>
		///
		public virtual void sjai([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			fhpl
			point) {
			OjLx(edge).SourcePoint = point ;
		}
		///
		///<summary>
		/// Sets the local target point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose target point should be changed.</param>
		///<param name="point">The new target point.</param>
		///<remarks>
		/// The local coordinates are relative to the center of the edge's target node.
		///</remarks>
		///
		public virtual void PjaM([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			fhpl
			point) {
			OjLx(edge).TargetPoint = point ;
		}
		///
		///<summary>
		/// Returns the global source point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose source point should be retrieved.</param>
		///<returns>The coordinates of the specified edge's source point.</returns>
		///<remarks>
		/// The global coordinates relative to the graphs origin.
		///</remarks>
		///
		[NotNull]
		public virtual fhpl ajbS([NotNull]
			zaldaNia.Algorithms.Edge
			edge) {
			fhpl offset = OjLx(edge).SourcePoint ;
			if(offset == null) {
				return JjK9(edge.Source) ;
			}
			return new fhpl(ajKU(edge.Source) +
				offset.X,
				EjKF(edge.Source) +
				offset.Y) ;
		}
		///
		///<summary>
		/// Returns the global target point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose target point should be retrieved.</param>
		///<returns>The coordinates of the specified edge's target point.</returns>
		///<remarks>
		/// The global coordinates relative to the graphs origin.
		///</remarks>
		///
		[NotNull]
		public virtual fhpl wjaN([NotNull]
			zaldaNia.Algorithms.Edge
			edge) {
			fhpl offset = OjLx(edge).TargetPoint ;
			if(offset == null) {
				return JjK9(edge.Target) ;
			}
			return new fhpl(ajKU(edge.Target) +
				offset.X,
				EjKF(edge.Target) +
				offset.Y) ;
		}
		///
		///<summary>
		/// Sets the global source point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose source point should be changed.</param>
		///<param name="point">The new source point.</param>
		///<remarks>
		/// The global coordinates relative to the graphs origin.
		///</remarks>
		///
		public virtual void Ija7([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			fhpl point) {
			fhpl offset = new fhpl(point.X -
				ajKU(edge.Source),
				point.Y -
				EjKF(edge.Source)) ;
			OjLx(edge).SourcePoint = offset ;
		}
		///
		///<summary>
		/// Sets the global target point of a specified edge.
		///</summary>
		///<param name="edge">The edge whose target point should be changed.</param>
		///<param name="point">The new target point.</param>
		///<remarks>
		/// The global coordinates relative to the graphs origin.
		///</remarks>
		///
		public virtual void djak([NotNull]
			zaldaNia.Algorithms.Edge edge, [NotNull]
			fhpl point) {
			fhpl offset = new fhpl(point.X -
				ajKU(edge.Target),
				point.Y -
				EjKF(edge.Target)) ;
			OjLx(edge).TargetPoint = offset ;
		}
		///
		///<summary>
		/// Returns a list of the edges of this graph.
		///</summary>
		///
		[NotNull]
		public virtual Phhn kjac {
			get {
				return new Phhn(Cjbp()) ;
			}
		}
		///
		///<summary>
		/// Returns the union of the bounds of the nodes in the graph
		/// and the control points of the edges in the graph.
		///</summary>
		///<returns>
		/// <para>
		/// A rectangle that specifies the bounding box of the graph.
		/// </para>
		/// <para>
		/// If graph contains no nodes then this method returns an
		/// empty rectangle with negative sizes: (0,0,-1,-1).
		/// </para>
		///</returns>
		///
		[NotNull]
		internal virtual CqDv Njax() {
			double minX;
			double minY;
			minX = minY = double.MaxValue;
			double maxX;
			double maxY;
			maxX = maxY = double.MinValue;
			gqJh nodes = Vjbm() ;
			for(; nodes.vj5N(); nodes.fj57()) {
				fhpl location = Oja1(nodes.qjnJ) ;
				Bhm5 size = Hja9(nodes.qjnJ) ;
				minX = Math.Min(location.X,
					minX) ;
				minY = Math.Min(location.Y,
					minY) ;
				maxX = Math.Max((location.X) +
					size.Width,
					maxX) ;
				maxY = Math.Max((location.Y) +
					size.Height,
					maxY) ;
			}
			fqJR edges = Cjbp() ;
			for(; edges.vj5N(); edges.fj57()) {
				WVYw points = VjaT(edges.SjnK).Cursor() ;
				for(; points.vj5N(); points.fj57()) {
					fhpl point = (fhpl) points.sj55 ;
					minX = Math.Min(point.X,
						minX) ;
					minY = Math.Min(point.Y,
						minY) ;
					maxX = Math.Max(point.X,
						maxX) ;
					maxY = Math.Max(point.Y,
						maxY) ;
				}
			}
			if(minX == double.MaxValue && minY == double.MaxValue) {
				return new CqDv(0,
					0,
					- 1,
					- 1) ;
			}
			minX = Math.Floor(minX) ;
			minY = Math.Floor(minY) ;
			maxX = Math.Ceiling(maxX) ;
			maxY = Math.Ceiling(maxY) ;
			return new CqDv(gqw7.a(minX),
				gqw7.a(minY),
				gqw7.a(maxX - minX),
				gqw7.a(maxY - minY)) ;
		}
		DqDb hAuk.y() {
			return Njax() ;
		}
		///
		///<summary>
		/// Abstract base class for maps from graph elements to their layouts.
		///</summary>
		/// 
		internal abstract class hqSj: flHX {
			internal abstract void sjo8(LqyC graph, rAp6 node, gAYd[] labels) ;
			internal abstract gAYd[] ujoI(LqyC graph, rAp6 node) ;
			internal abstract void Cjof(LqyC graph, gAYd label) ;
			internal abstract void Ajow(LqyC graph, zaldaNia.Algorithms.Edge edge, PAYe[] labels) ;
			internal abstract PAYe[] HjoZ(LqyC graph, zaldaNia.Algorithms.Edge edge) ;
			internal abstract void Wjoy(LqyC graph, PAYe label) ;
			public abstract void wjag(rAp6 node, gAYd label) ;
			public abstract void wjag(zaldaNia.Algorithms.Edge edge, PAYe label) ;
			/// 
			///<summary>
			/// The graph instance owning the associated layout data.
			///</summary>
			/// 
			public abstract LqyC kjKN() ;
			/// 
			///<summary>
			/// Removes <paramref name="label"/> from the labels of the given
			/// <paramref name="node"/>.
			///</summary>
			///<param name="node">The node from which <paramref name="label"/> should be removed.</param>
			///<param name="label">The label to remove.</param>
			/// 
			public virtual void Cja5(rAp6 node, gAYd label) {
				LqyC graph = kjKN() ;
				gAYd[] labels = ujoI(graph, node) ;
				if(labels == null) {
					return ;
				}
				if(labels.Length == 0) {
					return ;
				}
				gAYd[] remaining = new gAYd[labels.Length - 1] ;
				int count = 0;
				bool found = false;
				for(int j = 0; j < labels.Length; j++) {
					if(! found) {
						if(labels[j] == label) {
							Cjof(graph, label) ;
							found = true ;
							continue ;
						}
					}
					if(count >= remaining.Length) {
						return ;
					}
					remaining[count++] = labels[j] ;
				}
				if(! found) {
					return ;
				}
				sjo8(graph,
					node,
					remaining) ;
			}
			/// 
			///<summary>
			/// Creates a label layout for the given node using a default label model.
			///</summary>
			///<param name="node">The node the label belongs to.</param>
			///<param name="labelBox">The box of the label.</param>
			///<returns>The new label layout.</returns>
			/// 
			public virtual gAYd Cjao(rAp6 node, nhmK labelBox) {
				return Cjao(node, labelBox, new mq4W()) ;
			}
			/// 
			///<summary>
			/// Creates a label layout for the given node using the given label model.
			///</summary>
			///<param name="node">The node the label belongs to.</param>
			///<param name="labelBox">The box of the label.</param>
			///<param name="model">The label model to use.</param>
			///<returns>The new label layout.</returns>
			/// 
			public virtual gAYd Cjao(rAp6 node, nhmK labelBox, uq4l model) {
				LqyC graph = kjKN() ;
				IAYk labelLayout = new IAYk() ;
				labelLayout.a(model) ;
				object parameter = model.GjEb(labelBox, graph.yj2l(node)) ;
				labelLayout.Mjee(parameter) ;
				nhmK box = model.HjEM(labelBox.lj5o, graph.yj2l(node), parameter) ;
				labelLayout.aje6(box) ;
				return labelLayout ;
			}
			/// 
			///<summary>
			/// Removes <paramref name="label"/> from the labels of the given
			/// <paramref name="edge"/>.
			///</summary>
			///<param name="edge">The edge from which <paramref name="label"/> should be removed.</param>
			///<param name="label">The label to remove.</param>
			/// 
			public virtual void Cja5(zaldaNia.Algorithms.Edge edge, PAYe label) {
				LqyC graph = kjKN() ;
				PAYe[] labels = HjoZ(graph, edge) ;
				if(labels == null) {
					return ;
				}
				if(labels.Length == 0) {
					return ;
				}
				PAYe[] remaining = new PAYe[labels.Length - 1] ;
				int count = 0;
				bool found = false;
				for(int j = 0; j < labels.Length; j++) {
					if(! found) {
						if(labels[j] == label) {
							Wjoy(graph, label) ;
							found = true ;
							continue ;
						}
					}
					if(count >= remaining.Length) {
						return ;
					}
					remaining[count++] = labels[j] ;
				}
				if(! found) {
					return ;
				}
				Ajow(graph,
					edge,
					remaining) ;
			}
			/// 
			///<summary>
			/// Creates a label layout for the given edge using a default label model.
			///</summary>
			///<param name="edge">The edge the label belongs to.</param>
			///<param name="labelBox">The box of the label.</param>
			///<returns>The new label layout.</returns>
			/// 
			public virtual PAYe Cjao(zaldaNia.Algorithms.Edge edge, nhmK labelBox) {
				return Cjao(edge, labelBox, new jq4d(), null) ;
			}
			/// 
			///<summary>
			/// Creates a label layout for the given edge using the given label model.
			///</summary>
			///<param name="edge">The edge the label belongs to.</param>
			///<param name="labelBox">The box of the label.</param>
			///<param name="model">The label model to use.</param>
			///<param name="descriptor">Additional data for the label; may be <c>null</c>.</param>
			///<returns>The new label layout.</returns>
			/// 
			public virtual PAYe Cjao(zaldaNia.Algorithms.Edge edge, nhmK labelBox, DqSw model, YlRY descriptor) {
				LqyC graph = kjKN() ;
				DAYT labelLayout = new DAYT() ;
				labelLayout.a(model) ;
				object parameter = model.GjEb(labelBox,
					graph.OjLx(edge),
					graph.OjLx(edge.Source),
					graph.OjLx(edge.Target)) ;
				labelLayout.Mjee(parameter) ;
				nhmK box = model.HjEM(labelBox.lj5o,
					graph.OjLx(edge),
					graph.OjLx(edge.Source),
					graph.OjLx(edge.Target),
					parameter) ;
				labelLayout.aje6(box) ;
				if(descriptor != null) {
					labelLayout.a(descriptor) ;
				}
				return labelLayout ;
			}
		}
	}
}
