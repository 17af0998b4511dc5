using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using qAP9;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// Represents undirected or directed graphs as an adjacency list. 
	/// </summary>
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	[LicenseProvider(typeof(thpC))]
	public class Graph : ti
	{
		static Graph()
		{
		}

		/// <summary>
		/// Allocates memory for a new graph containing no nodes and no edges.
		/// </summary>
		public Graph()
		{
			bool flag = true;
			try
			{
				yq8w.Fq8y licenseStatus;
				if (yq8w.a())
				{
					try
					{
						License license = LicenseManager.Validate(typeof(Graph), this);
						if (license != null)
						{
							licenseStatus = yq8w.b(license.ToString());
							license.Dispose();
						}
						else
						{
							licenseStatus = yq8w.b(null);
						}
					}
					catch (LicenseException)
					{
						licenseStatus = yq8w.b(null);
					}
				}
				else
				{
					licenseStatus = yq8w.b(null);
				}
				flag = licenseStatus.a() == yq8w.oqIu.Licensed;
			}
			catch (LicenseException)
			{
			}
			this.xApu = new YqXS();
			this.hAp3 = new YqXS();
			this.nodeMaps = new JqK6(3, 5);
			this.edgeMaps = new JqK6(3, 5);
			this.eApO = false;
			this.wAp1 = false;
			this.dataProviders = new Bqwq(11);
			YqXS.tqJH = flag;
		}

		/// <summary>
		/// Duplicates the given graph and the nodes in subNodes together with the edges between them.
		/// </summary>
		/// <param name="graph">
		/// The graph to clone.
		/// </param>
		/// <param name="subNodes">
		/// The collection of nodes to clone.
		/// </param>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.IjbT">
		/// </seealso>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.Cjb0">
		/// </seealso>
		public Graph([NotNull] Graph graph, [CanBeNull] WVYw subNodes = null) : this()
		{
			if (subNodes == null)
			{
				subNodes = graph.Vjbm();
			}
			this.nodeMaps = graph.nodeMaps.c();
			this.edgeMaps = graph.edgeMaps.c();
			NqCc nodeCopies = graph.IjbT();
			while (subNodes.vj5N())
			{
				rAp6 original = (rAp6)subNodes.sj55;
				rAp6 copy = original.YjbH(this);
				nodeCopies.Set(original, copy);
				this.nodeMaps.a(original, copy);
				subNodes.fj57();
			}
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				rAp6 source = (rAp6)nodeCopies.Get(edge.Source);
				rAp6 target = (rAp6)nodeCopies.Get(edge.Target);
				if (source != null && target != null)
				{
					Edge edgeCopy = edge.YjbH(this, source, target);
					this.edgeMaps.a(edge, edgeCopy);
				}
				edgeCursor.fj57();
			}
			this.dataProviders = (Bqwq)graph.dataProviders.Clone();
			graph.Djb6(nodeCopies);
		}

		/// <summary>
		/// Creates a graph of the same type as this graph. Invoking this method is equivalent to <c>new
		/// Graph(this)</c>
		/// </summary>
		[NotNull]
		public virtual Graph YjbH()
		{
			return new Graph(this, null);
		}

		/// <summary>
		/// Creates a new node in this graph.
		/// </summary>
		/// <returns>
		/// A new node.
		/// </returns>
		[NotNull]
		public virtual rAp6 tjbA()
		{
			return new rAp6(this);
		}

		/// <summary>
		/// Creates a new edge from node 'v' to node 'w' in this graph.
		/// </summary>
		/// <param name="v">
		/// The source node of the new edge.
		/// </param>
		/// <param name="w">
		/// The target node of the new edge.
		/// </param>
		/// <returns>
		/// A new edge.
		/// </returns>
		[NotNull]
		public virtual Edge fjbV([NotNull] rAp6 v, [NotNull] rAp6 w)
		{
			return this.fjbV(v, null, w, null, default(WhRH), default(WhRH));
		}

		/// <summary>
		/// Creates a new edge from node 'v' to node 'w' in this graph at edge positions e1 and e2 in the source node v
		/// and the target node w, respectively.
		/// </summary>
		/// <param name="e1">
		/// The reference edge in the adjacency list of the source node v.
		/// </param>
		/// <param name="v">
		/// The source node to which the new edge is to be added.
		/// </param>
		/// <param name="w">
		/// The target node to which the new edge is to be added.
		/// </param>
		/// <param name="c">
		/// Whether to insert before or after e1.
		/// </param>
		/// <param name="e2">
		/// The reference edge in the adjacency list of the target node w.
		/// </param>
		/// <param name="d">
		/// Whether to insert before or after e2.
		/// </param>
		/// <returns>
		/// A new edge.
		/// </returns>
		[NotNull]
		public virtual Edge fjbV([NotNull] rAp6 v, [CanBeNull] Edge e1, [NotNull] rAp6 w, [CanBeNull] Edge e2, WhRH c, WhRH d)
		{
			return new Edge(this, v, e1, w, e2, c, d);
		}

		/// <summary>
		/// Removes a node and all adjacent edges from the graph.
		/// </summary>
		/// <param name="v">
		/// The node to be removed.
		/// </param>
		public virtual void ejbq([NotNull] rAp6 v)
		{
			this.RemoveNode(v);
		}

		private void RemoveNode(rAp6 v)
		{
			if (v.Graph != this)
			{
				throw new ArgumentException("Node not in this graph.");
			}
			Edge edge;
			while ((edge = v.rApw) != null)
			{
				this.kjbl(edge);
			}
			while ((edge = v.kApf) != null)
			{
				this.kjbl(edge);
			}
			this.xApu.d(v);
			v.GApI = null;
			this.eApO = true;
		}

		/// <summary>
		/// Removes an edge from the graph.
		/// </summary>
		/// <param name="e">
		/// The edge to be removed from the graph.
		/// </param>
		public virtual void kjbl([NotNull] Edge e)
		{
			this.RemoveEdge(e);
		}

		private void RemoveEdge(Edge e)
		{
			if (e.Graph != this)
			{
				throw new ArgumentException("edge is not in graph");
			}
			rAp6 source = e.Source;
			rAp6 target = e.Target;
			this.UnlinkEdge(e, source, target);
			this.hAp3.d(e);
			e.a((Graph)null);
			this.wAp1 = true;
		}

		/// <summary>
		/// Inserts a node into the graph.
		/// </summary>
		/// <param name="v">
		/// The node to be inserted into the graph.
		/// </param>
		public virtual void Ijbh([NotNull] rAp6 v)
		{
			if (v.Graph != null)
			{
				throw new ArgumentException("Node " + v + " already in a graph!!!");
			}
			v.rApQ = this.xApu.a();
			v.a(this);
			v.b();
			if (v.fhhL.Length < this.nodeMaps.TqKv)
			{
				this.nodeMaps.a(v, v.fhhL.Length, this.nodeMaps.TqKv);
			}
			this.xApu.c(v);
			this.eApO = true;
		}

		/// <summary>
		/// Inserts an edge into the graph.
		/// </summary>
		/// <param name="e">
		/// The edge to be inserted into the graph.
		/// </param>
		public virtual void hjbR([NotNull] Edge e)
		{
			if (e.Graph != null)
			{
				throw new ArgumentException("Edge " + e + " already in a graph!!!");
			}
			if (e.Source.Graph != this)
			{
				throw new ArgumentException("Source of edge " + e + " not in graph");
			}
			if (e.Target.Graph != this)
			{
				throw new ArgumentException("Target of edge " + e + " not in graph");
			}
			if (e.fhhL.Length < this.edgeMaps.TqKv)
			{
				this.edgeMaps.a(e, e.fhhL.Length, this.edgeMaps.TqKv);
			}
			if (e.c() == null || ((Edge)e.c()).Graph != this)
			{
				this.hAp3.c(e);
			}
			else
			{
				this.hAp3.a(e, e.c(), 1);
			}
			e.a(this);
			e.ijxO();
			this.LinkEdge(e, e.Source, null, e.Target, null, 0, 0);
			this.wAp1 = true;
		}

		/// <summary>
		/// Reconnects an edge to other nodes.
		/// </summary>
		/// <param name="e">
		/// the edge to be reconnected
		/// </param>
		/// <param name="e1">
		/// reference edge at the source
		/// </param>
		/// <param name="e2">
		/// reference edge at the target
		/// </param>
		/// <param name="c">
		/// insert e before/after e1
		/// </param>
		/// <param name="d">
		/// insert e before/after e2
		/// </param>
		public virtual void xjbG([NotNull] Edge e, [NotNull] Edge e1, [NotNull] Edge e2, WhRH c, WhRH d)
		{
			this.xjbG(e, e.Source, e1, c, e.Target, e2, d);
		}

		/// <summary>
		/// Reconnects an edge to other nodes.
		/// </summary>
		/// <param name="e">
		/// the edge to be reconnected
		/// </param>
		/// <param name="newSource">
		/// new edge source
		/// </param>
		/// <param name="sourceReference">
		/// reference edge at the source
		/// </param>
		/// <param name="c">
		/// insert e before/after sourceReference
		/// </param>
		/// <param name="newTarget">
		/// new edge target
		/// </param>
		/// <param name="targetReference">
		/// reference edge at the target
		/// </param>
		/// <param name="d">
		/// insert e before/after targetReference
		/// </param>
		public virtual void xjbG([NotNull] Edge e, [NotNull] rAp6 newSource, [NotNull] Edge sourceReference, WhRH c, [NotNull] rAp6 newTarget, [NotNull] Edge targetReference, WhRH d)
		{
			rAp6 source = e.Source;
			rAp6 target = e.Target;
			if (e == sourceReference)
			{
				sourceReference = ((c == default(WhRH)) ? sourceReference.YAyo : sourceReference.gAyd);
			}
			if (e == targetReference)
			{
				targetReference = ((d == default(WhRH)) ? targetReference.vAyX : targetReference.cAyg);
			}
			this.UnlinkEdge(e, source, target);
			e.lAyt = ((sourceReference == null) ? newSource : sourceReference.Source);
			e.JAyL = ((targetReference == null) ? newTarget : targetReference.Target);
			this.LinkEdge(e, e.lAyt, sourceReference, e.JAyL, targetReference, (int)c, (int)d);
		}

		/// <summary>
		/// Reconnects an edge to other nodes.
		/// </summary>
		/// <param name="e">
		/// the edge to be reconnected
		/// </param>
		/// <param name="newSource">
		/// new edge source
		/// </param>
		/// <param name="newTarget">
		/// new edge target
		/// </param>
		public virtual void xjbG([NotNull] Edge e, [NotNull] rAp6 newSource, [NotNull] rAp6 newTarget)
		{
			rAp6 source = e.Source;
			rAp6 target = e.Target;
			if (e.Graph == null)
			{
				e.lAyt = newSource;
				e.JAyL = newTarget;
				return;
			}
			if (source != newSource)
			{
				source.GApc(e);
				e.lAyt = newSource;
				newSource.c(e);
			}
			if (target != newTarget)
			{
				target.wApd(e);
				e.JAyL = newTarget;
				newTarget.e(e);
			}
		}

		/// <summary>
		/// Reverses an edge. Source becomes target and vice versa.
		/// </summary>
		/// <param name="e">
		/// The edge to be reversed.
		/// </param>
		public virtual void ReverseEdge([NotNull] Edge e)
		{
			this.xjbG(e, e.Target, e.Source);
		}

		/// <summary>
		/// Removes an edge from the graph.
		/// </summary>
		/// <param name="e">
		/// The edge to be removed from the graph.
		/// </param>
		public virtual void xjbP([NotNull] Edge e)
		{
			this.RemoveEdge(e);
		}

		/// <summary>
		/// Inserts an edge into the graph.
		/// </summary>
		/// <param name="e">
		/// The edge to be inserted into the graph.
		/// </param>
		/// <remarks>
		/// Calls <see cref="M:zaldaNia.Algorithms.Graph.hjbR(zaldaNia.Algorithms.Edge)">
		/// </see>
		/// </remarks>
		public virtual void Ajbj([NotNull] Edge e)
		{
			this.hjbR(e);
		}

		/// <summary>
		/// Removes a node and all adjacent edges from the graph.
		/// </summary>
		/// <param name="v">
		/// The node to be removed.
		/// </param>
		public virtual void xjbP([NotNull] rAp6 v)
		{
			this.ejbq(v);
		}

		/// <summary>
		/// Inserts a node into the graph.
		/// </summary>
		/// <param name="v">
		/// The node to be inserted into the graph.
		/// </param>
		public virtual void Ajbj([NotNull] rAp6 v)
		{
			this.Ijbh(v);
		}

		/// <summary>
		/// Sets the given node as the head of the node list.
		/// </summary>
		public virtual void LjbY([NotNull] rAp6 v)
		{
			if (v.Graph != this)
			{
				throw new ArgumentException("Node not in this graph.");
			}
			this.xApu.d(v);
			this.xApu.c(v);
			this.eApO = true;
		}

		/// <summary>
		/// Sets the given node as the last node of the node list.
		/// </summary>
		public virtual void tjbu([NotNull] rAp6 v)
		{
			if (v.Graph != this)
			{
				throw new ArgumentException("Node not in this graph.");
			}
			this.xApu.d(v);
			this.xApu.a(v, this.xApu.e(), 1);
			this.eApO = true;
		}

		/// <summary>
		/// Sets the given edge as the head of the edge list.
		/// </summary>
		public virtual void LjbY([NotNull] Edge e)
		{
			if (e.Graph != this)
			{
				throw new ArgumentException("Edge not in this graph.");
			}
			this.hAp3.d(e);
			this.hAp3.c(e);
			this.wAp1 = true;
		}

		/// <summary>
		/// Sets the given edge as the last edge of the edge list.
		/// </summary>
		public virtual void tjbu([NotNull] Edge e)
		{
			if (e.Graph != this)
			{
				throw new ArgumentException("Edge not in this graph.");
			}
			this.hAp3.d(e);
			this.hAp3.a(e, this.hAp3.e(), 1);
			this.wAp1 = true;
		}

		/// <summary>
		/// Returns the number of nodes in this graph.
		/// </summary>
		public int qAm8()
		{
			return this.xApu.a();
		}

		/// <summary>
		/// Returns the number of nodes in this graph.
		/// </summary>
		public int yAmf()
		{
			return this.xApu.a();
		}

		/// <summary>
		/// Returns the number of edges in this graph.
		/// </summary>
		public int E
		{
			get
			{
				return this.hAp3.a();
			}
		}

		/// <summary>
		/// Returns the number of edges in this graph.
		/// </summary>
		public int vAmy()
		{
			return this.hAp3.a();
		}

		/// <summary>
		/// Returns whether or not this graph is empty. A graph is empty if
		/// it contains no nodes (and hence no edges).
		/// </summary>
		public bool fAm4()
		{
			return this.xApu.b();
		}

		/// <summary>
		/// Deletes all nodes (and hence edges) from this graph.
		/// </summary>
		public virtual void rjb3()
		{
			while (!this.xApu.b())
			{
				this.ejbq((rAp6)this.xApu.c());
			}
		}

		/// <summary>
		/// Returns whether or not the given node is associated with this graph.
		/// </summary>
		public virtual bool SjbO([NotNull] rAp6 v)
		{
			return v.Graph == this;
		}

		/// <summary>
		/// Returns whether or not the given edge is associated with this graph.
		/// </summary>
		public virtual bool SjbO([NotNull] Edge e)
		{
			return e.Graph == this;
		}

		/// <summary>
		/// Returns whether or not there exists an edge from source to target.
		/// </summary>
		public virtual bool Djb1([NotNull] rAp6 source, [NotNull] rAp6 target)
		{
			if (source.Graph != this)
			{
				throw new ArgumentException("source not in this graph.");
			}
			return source.aApi(target) != null;
		}

		/// <summary>
		/// Returns the head node of this graph's node list.
		/// </summary>
		[CanBeNull]
		public rAp6 aApH
		{
			get
			{
				return (rAp6)this.xApu.c();
			}
		}

		/// <summary>
		/// Returns the head edge of this graph's edge list.
		/// </summary>
		[CanBeNull]
		public Edge uApV
		{
			get
			{
				return (Edge)this.hAp3.c();
			}
		}

		/// <summary>
		/// Returns the last node of this graph's node list.
		/// </summary>
		[CanBeNull]
		public rAp6 FApl
		{
			get
			{
				return (rAp6)this.xApu.d();
			}
		}

		/// <summary>
		/// Returns the last edge of this graph's edge list.
		/// </summary>
		[CanBeNull]
		public Edge zApR
		{
			get
			{
				return (Edge)this.hAp3.d();
			}
		}

		/// <summary>
		/// Returns the nodes of this graph as an array.
		/// </summary>
		/// <returns>
		/// An array containing all nodes of this graph.
		/// </returns>
		[NotNull]
		public rAp6[] DAmL()
		{
			rAp6[] array = new rAp6[this.yAmf()];
			rAp6 node = (rAp6)this.xApu.c();
			while (node != null)
			{
				array[node.mApJ()] = node;
				node = (rAp6)node.jhhr;
			}
			return array;
		}

		/// <summary>
		/// Returns this graph's edges as an array.
		/// </summary>
		/// <returns>
		/// An array containing all edges of this graph.
		/// </returns>
		[NotNull]
		public Edge[] yAmn()
		{
			Edge[] array = new Edge[this.vAmy()];
			Edge edge = (Edge)this.hAp3.c();
			while (edge != null)
			{
				array[edge.nAyb()] = edge;
				edge = (Edge)edge.jhhr;
			}
			return array;
		}

		/// <summary>
		/// Returns a new node cursor containing all nodes managed by this graph.
		/// </summary>
		/// <returns>
		/// A new node cursor containing all nodes.
		/// </returns>
		[NotNull]
		public virtual gqJh Vjbm()
		{
			return this.xApu.BjeZ();
		}

		/// <summary>
		/// Returns a new edge cursor containing all edges managed by this graph.
		/// </summary>
		/// <returns>
		/// A new edge cursor containing all edges.
		/// </returns>
		[NotNull]
		public virtual fqJR Cjbp()
		{
			return this.hAp3.BjeZ();
		}

		/// <summary>
		/// Creates an empty graph containing no nodes and edges.
		/// </summary>
		[NotNull]
		public virtual Graph ojb9()
		{
			return new Graph();
		}

		/// <summary>
		/// Sorts the edge list with respect to the given comparator.
		/// </summary>
		public virtual void hjbU([CanBeNull] IComparer<object> comp)
		{
			if (comp == null || this.hAp3.b())
			{
				return;
			}
			Edge[] array = this.yAmn();
			Mqfm.a(array, comp);
			this.hAp3.Vjew();
			for (int i = 0; i < array.Length; i++)
			{
				Edge edge = array[i];
				this.hAp3.c(edge);
				edge.SAyn = i;
			}
			this.wAp1 = false;
		}

		/// <summary>
		/// Sorts the node list with respect to the given comparator.
		/// </summary>
		public virtual void WjbF([CanBeNull] IComparer<object> comp)
		{
			if (comp == null || this.xApu.b())
			{
				return;
			}
			rAp6[] array = this.DAmL();
			Mqfm.a(array, comp);
			this.xApu.Vjew();
			for (int i = 0; i < array.Length; i++)
			{
				rAp6 node = array[i];
				this.xApu.c(node);
				node.rApQ = i;
			}
			this.eApO = false;
		}

		/// <summary>
		/// Forces every node to reorder its adjacency list.
		/// </summary>
		public virtual void hjbU([CanBeNull] IComparer<object> inComp, [CanBeNull] IComparer<object> outComp)
		{
			if (inComp == null && outComp == null)
			{
				return;
			}
			Edge[] array = new Edge[this.E];
			if (inComp != null && outComp != null)
			{
				for (rAp6 node = (rAp6)this.xApu.c(); node != null; node = (rAp6)node.jhhr)
				{
					node.b(inComp, array);
					node.a(outComp, array);
				}
				return;
			}
			if (outComp == null && inComp != null)
			{
				for (rAp6 node = (rAp6)this.xApu.c(); node != null; node = (rAp6)node.jhhr)
				{
					node.b(inComp, array);
				}
				return;
			}
			if (outComp != null && inComp == null)
			{
				for (rAp6 node = (rAp6)this.xApu.c(); node != null; node = (rAp6)node.jhhr)
				{
					node.a(outComp, array);
				}
			}
		}

		/// <summary>
		/// Returns a map that maps nodes of this graph.
		/// </summary>
		/// <returns>
		/// A newly created node map.
		/// </returns>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.jjbB">
		/// </seealso>
		[NotNull]
		public virtual NqCc IjbT()
		{
			return this.nodeMaps.a(this.xApu, "ANONYMOUS");
		}

		/// <summary>
		/// Returns a map that maps edges of this graph.
		/// </summary>
		/// <returns>
		/// A newly created edge map.
		/// </returns>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.ojbe">
		/// </seealso>
		[NotNull]
		public virtual XqXT Cjb0()
		{
			return this.edgeMaps.b(this.hAp3, "ANONYMOUS");
		}

		/// <summary>
		/// Assigns the specified map to this graph.
		/// </summary>
		public virtual void Djb6([CanBeNull] NqCc map)
		{
			this.nodeMaps.a(map, this.xApu);
		}

		/// <summary>
		/// Assigns the specified map to this graph.
		/// </summary>
		public virtual void Fjbv([CanBeNull] XqXT map)
		{
			this.edgeMaps.a(map, this.hAp3);
		}

		/// <summary>
		/// Returns all map instance managed by this graph for nodes of this graph.
		/// </summary>
		/// <returns>
		/// An array containing all map instances.
		/// </returns>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.IjbT">
		/// </seealso>
		[NotNull]
		public virtual NqCc[] jjbB
		{
			get
			{
				return this.nodeMaps.a();
			}
		}

		/// <summary>
		/// Returns all map instance managed by this graph for edges of this graph.
		/// </summary>
		/// <returns>
		/// An array containing all map instances.
		/// </returns>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.Cjb0">
		/// </seealso>
		[NotNull]
		public virtual XqXT[] ojbe
		{
			get
			{
				return this.edgeMaps.b();
			}
		}

		internal virtual object tjbb(object c)
		{
			return ((Edge)c).Source;
		}

		object ti.tjbb(object c)
		{
			return this.tjbb(c);
		}

		internal virtual object ojbi(object c)
		{
			return ((Edge)c).Target;
		}

		object ti.ojbi(object c)
		{
			return this.ojbi(c);
		}

		internal virtual IEnumerable<object> QjbM()
		{
			return this.qApP;
		}

		IEnumerable<object> ti.QjbM()
		{
			return this.QjbM();
		}

		internal virtual IEnumerable<object> fjbN()
		{
			return this.rApY;
		}

		IEnumerable<object> ti.fjbN()
		{
			return this.fjbN();
		}

		/// <summary>
		/// Returns the data provider registered for the specified provider key.
		/// </summary>
		/// <seealso cref="M:zaldaNia.Algorithms.Graph.ujeh(System.Object,qAP9.IDataProvider)">
		/// </seealso>
		[CanBeNull]
		public virtual IDataProvider ijb7([NotNull] object providerKey)
		{
			return (IDataProvider)this.dataProviders[providerKey];
		}

		IDataProvider ti.ijb7([NotNull] object providerKey)
		{
			return this.ijb7(providerKey);
		}

		/// <summary>
		/// Registers the given data provider for the specified provider key.
		/// </summary>
		public virtual void ujeh([NotNull] object providerKey, [NotNull] IDataProvider data)
		{
			if (data == null)
			{
				throw new ArgumentException("DataProvider must be non-null!");
			}
			this.dataProviders[providerKey] = data;
		}

		/// <summary>
		/// Unregisters the data provider for the specified provider key.
		/// </summary>
		public virtual void Ijbk([NotNull] object providerKey)
		{
			this.dataProviders.r5(providerKey);
		}

		/// <summary>
		/// Returns the currently registered data provider keys.
		/// </summary>
		/// <value>
		/// A possibly empty array of keys.
		/// </value>
		[NotNull]
		public virtual object[] Ujbc
		{
			get
			{
				return mqf8.a<object>(this.dataProviders.Keys);
			}
		}

		object[] ti.sjbd()
		{
			return this.Ujbc;
		}

		/// <summary>
		/// Returns the first outgoing edge of the given node.
		/// </summary>
		[CanBeNull]
		protected static Edge kAms([NotNull] rAp6 v)
		{
			return v.rApw;
		}

		private void LinkEdge(Edge edge, rAp6 source, Edge sourceReference, rAp6 target, Edge targetReference, int sourceInsertion, int targetInsertion)
		{
			source.a(edge, sourceReference, sourceInsertion);
			target.b(edge, targetReference, targetInsertion);
		}

		private void UnlinkEdge(Edge edge, rAp6 source, rAp6 target)
		{
			source.GApc(edge);
			target.wApd(edge);
		}

		internal void BAma()
		{
			int num = 0;
			for (rAp6 node = (rAp6)this.xApu.c(); node != null; node = (rAp6)node.jhhr)
			{
				node.rApQ = num++;
			}
			this.eApO = false;
		}

		internal void n()
		{
			int num = 0;
			for (Edge edge = (Edge)this.hAp3.c(); edge != null; edge = (Edge)edge.jhhr)
			{
				edge.SAyn = num++;
			}
			this.wAp1 = false;
		}

		internal void jAmD([NotNull] rAp6 node)
		{
			node.a(this, this.nodeMaps.TqKv);
			node.rApQ = this.xApu.a();
			this.xApu.c(node);
		}

		internal void b([NotNull] Edge edge, [NotNull] rAp6 source, [NotNull] Edge sourceReference, [NotNull] rAp6 target, [NotNull] Edge targetReference, int sourceInsertion, int targetInsertion)
		{
			if (source.Graph != this || target.Graph != this)
			{
				throw new ArgumentException("Both endpoints must reside in this graph.");
			}
			if (sourceReference != null && sourceReference.Source != source)
			{
				throw new ArgumentException("v must be source of e1.");
			}
			if (targetReference != null && targetReference.Target != target)
			{
				throw new ArgumentException("w must be target of e2.");
			}
			edge.a(this, source, target, this.edgeMaps.TqKv);
			edge.SAyn = this.hAp3.a();
			this.hAp3.c(edge);
			this.LinkEdge(edge, edge.Source, sourceReference, edge.Target, targetReference, sourceInsertion, targetInsertion);
		}

		/// <summary>
		/// Prints the node slot size to standard out.
		/// </summary>
		public virtual void Ijbx()
		{
			Console.Out.WriteLine("Nodes slot size: " + this.nodeMaps.TqKv.ToString());
		}

		/// <summary>
		/// Returns a string representation of this graph that lists all nodes first and then all edges.
		/// </summary>
		[NotNull]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(128 + 4 * this.qAm8() + 4 * this.E);
			stringBuilder.Append("nodes #").Append(this.yAmf()).Append(" [");
			gqJh nodeCursor = this.Vjbm();
			while (nodeCursor.vj5N())
			{
				stringBuilder.Append(nodeCursor.qjnJ.ToString());
				nodeCursor.fj57();
				if (nodeCursor.vj5N())
				{
					stringBuilder.Append(',');
					stringBuilder.Append(' ');
				}
			}
			stringBuilder.Append("]\nedges #").Append(this.vAmy()).Append(" [");
			fqJR edgeCursor = this.Cjbp();
			while (edgeCursor.vj5N())
			{
				stringBuilder.Append(edgeCursor.SjnK.ToString());
				edgeCursor.fj57();
				if (edgeCursor.vj5N())
				{
					stringBuilder.Append(',');
					stringBuilder.Append(' ');
				}
			}
			stringBuilder.Append(']');
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Node enumerable
		/// </summary>
		[NotNull]
		public IEnumerable<rAp6> qApP
		{
			get
			{
				return new Graph.ElementEnumerable<rAp6>(this.xApu);
			}
		}

		/// <summary>
		/// Edge enumerable
		/// </summary>
		[NotNull]
		public IEnumerable<Edge> rApY
		{
			get
			{
				return new Graph.ElementEnumerable<Edge>(this.hAp3);
			}
		}

		internal sealed class ElementEnumerable<T> : IEnumerable<T>, IEnumerable where T : MhhC
		{
			private readonly YqXS list;

			public ElementEnumerable(YqXS list)
			{
				this.list = list;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return new Graph.ElementEnumerable<T>.Enumerator(this.list);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			internal sealed class Enumerator : IEnumerator<T>, IEnumerator, IDisposable
			{
				private readonly YqXS list;

				private bool started;

				private T current;

				public Enumerator(YqXS list)
				{
					this.list = list;
				}

				public void Dispose()
				{
					this.current = default(T);
				}

				public bool MoveNext()
				{
					if (!this.started)
					{
						this.current = (T)((object)this.list.e());
						this.started = true;
					}
					else
					{
						this.current = ((this.current == null) ? default(T) : ((T)((object)this.current.jhhr)));
					}
					return this.current != null;
				}

				public void Reset()
				{
					this.started = false;
					this.current = default(T);
				}

				public T Current
				{
					get
					{
						return this.current;
					}
				}

				object IEnumerator.Current
				{
					get
					{
						return this.current;
					}
				}
			}
		}

		internal YqXS xApu;

		internal YqXS hAp3;

		internal bool eApO;

		internal bool wAp1;

		private JqK6 nodeMaps;

		private JqK6 edgeMaps;

		private Bqwq dataProviders;
	}
}
