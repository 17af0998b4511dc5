using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using zaldaNia.Geometry;

namespace zxGs {
	public class M3bt {
		readonly Dictionary<object,object> copies = new Dictionary<object, object>(new IdentityComparer());

		private object nullCopy;

		private bool hasNullCopy;

		/// <summary>
		/// Registers copies for the given original item.
		/// </summary>
		/// <param name="original">The item to get the copy for.</param>
		/// <param name="copyDelegate">The delegate used to obtain the copy.</param>
		/// <see cref="p0q7{T}"/>
		/// <seealso cref="q0qO{T}" />
		[CanBeNull]
		public T x3Rw<T>([CanBeNull] T original,[Fxfb] Func<T,T> copyDelegate) where T:class {
			// Returns the registered copy when one exists, even if that copy is null. The delegate
			// runs at most once per original until the cache is cleared.
			T copy;
			if (q0qO(original, out copy)) {
				return copy;
			}
			copy = copyDelegate(original);
			p0q7(original,copy);
			return copy;
		}

		/// <summary>
		/// By default everything is cloned except tags, which are reused by reference.
		/// </summary>
		[DefaultValue(UVhW.All & ~UVhW.Tags)]
		public UVhW L3R0 {
			get {
				return clonedTypes;
			}
			set {
				clonedTypes = value;
			}
		}

		[CanBeNull]
		private T GetCopy<T>(UVhW type, [CanBeNull] T original)
		 where T:class {
			T copy;
			// A type counts as cached only when every bit of type is set in l3RB, and the same
			// rule applies to cloning with L3R0. For example, with L3R0 set to All minus Tags (255
			// & ~64 = 191), tags are reused and not cloned.
			bool cached=(cachedTypes & type)==type;
			if (cached && q0qO(original, out copy)) {
				return copy;
			}
			// Only ICloneable values are cloned; any other value is shared as it is.
			if ((clonedTypes & type) == type && (object)original is ICloneable) {
				copy = (T) ((ICloneable)original).Clone();
			} else {
				copy = original;
			}
			// Caching even an uncloned value keeps later lookups consistent within one run.
			if(cached){
				p0q7(original,copy);
			}
			// The item event fires only for real clones. A clone that comes back from the cache on
			// a later lookup does not fire it again.
			if ((object)copy!=(object)original) {
				m0qo(new NVlH<object>(original,copy));
			}
			return copy;
		}

		protected virtual void p0q7<T>([CanBeNull] T original,[CanBeNull] T copy) where T:class {
			// A dictionary cannot take null keys, so the copy for a null original is kept in
			// separate fields.
			if(original==default){
				nullCopy=copy;
				hasNullCopy=true;
			}else{
				copies[original]=copy;
			}
		}

		protected virtual bool q0qO<T>([CanBeNull] T original,[CanBeNull] out T copy) where T:class {
			if(original==default){
				// The copy can be null even when true is returned, if null was registered or the
				// stored copy is not a T.
				copy=nullCopy as T;
				return hasNullCopy;
			}else{
				object value;
				if(copies.TryGetValue(original,out value)){
					copy=value as T;
					return true;
				}else{
					copy=default;
					return false;
				}
			}
		}

		protected virtual void m0qo([Fxfb] NVlH<object> itemCopiedEventArgs) {
			if(itemCopied!=null){
				itemCopied(this,itemCopiedEventArgs);
			}
		}

		/// <summary>
		/// Gets the <see cref="ExDs"/> that should be assigned to the copy of the given edge.
		/// </summary>
		/// <param name="graph">The graph the <paramref name="edge"/> belongs to.</param>
		/// <param name="edge">The edge that is copied.</param>
		/// <returns>The instance style for the copy of the edge.</returns>
		/// <seealso cref="l3RB"/>
		[Fxfb]
		public virtual ExDs G0q5([Fxfb] ox6I graph,[Fxfb] txO9 edge){
			return GetCopy<ExDs>(UVhW.EdgeStyle,edge.Style);
		}

		/// <summary>
		/// Gets the <see cref="uxZs"/> that should be assigned to the copy of the given port.
		/// </summary>
		/// <param name="graph">The graph the <paramref name="port"/> belongs to.</param>
		/// <param name="port">The port that is copied.</param>
		/// <returns>The instance style for the copy of the port.</returns>
		/// <seealso cref="l3RB"/>
		[Fxfb]
		public virtual uxZs b0q4([Fxfb] ox6I graph,[Fxfb] YxZ2 port){
			return GetCopy<uxZs>(UVhW.PortStyle,port.Style);
		}

		/// <summary>
		/// Gets the <see cref="Fxkm"/> that should be assigned to the copy of the given node.
		/// </summary>
		/// <param name="graph">The graph the <paramref name="node"/> belongs to.</param>
		/// <param name="node">The node that is copied.</param>
		/// <returns>The instance style for the copy of the node.</returns>
		/// <seealso cref="l3RB"/>
		[Fxfb]
		public virtual Fxkm Y0q9([Fxfb] ox6I graph,[Fxfb] zaldaNia.Graph.INode node){
			return GetCopy<Fxkm>(UVhW.NodeStyle,node.Style);
		}

		/// <summary>
		/// Gets the <see cref="WxZ6"/> that should be assigned to the copy of the given label.
		/// </summary>
		/// <param name="graph">The graph the <paramref name="label"/> belongs to.</param>
		/// <param name="label">The label that is copied.</param>
		/// <returns>The instance style for the copy of the label.</returns>
		/// <seealso cref="l3RB"/>
		[Fxfb]
		public virtual WxZ6 U0qQ([Fxfb] ox6I graph,[Fxfb] sxyv label){
			return GetCopy<WxZ6>(UVhW.LabelStyle,label.Style);
		}

		/// <summary>
		/// Gets the <see cref="Tx8L"/> that should be assigned to the copy of the given label.
		/// </summary>
		/// <param name="graph">The graph the <paramref name="label"/> belongs to.</param>
		/// <param name="label">The label that is copied.</param>
		/// <returns>The layout parameter for the copy of the label.</returns>
		/// <seealso cref="l3RB"/>
		[Fxfb]
		public virtual Tx8L f0qC([Fxfb] ox6I graph,[Fxfb] sxyv label){
			return GetCopy<Tx8L>(UVhW.LabelLayoutParameter, label.LayoutParameter);
		}

		/// <summary>
		/// Gets the <see cref="fxZm"/> that should be assigned to the copy of the given port.
		/// </summary>
		/// <param name="graph">The graph the <paramref name="port"/> belongs to.</param>
		/// <param name="port">The port that is copied.</param>
		/// <returns>The location parameter for the copy of the port.</returns>
		/// <seealso cref="l3RB"/>
		[Fxfb]
		public virtual fxZm j0qq([Fxfb] ox6I graph,[Fxfb] YxZ2 port){
			return GetCopy<fxZm>(UVhW.PortLocationParameter,port.m0yL);
		}

		[DefaultValue(UVhW.All)]
		public UVhW l3RB {
			get {
				return cachedTypes;
			}
			set {
				cachedTypes = value;
			}
		}

		/// <summary>
		/// Copies the content of the graph <paramref name="sourceGraph"/> to the new
		/// graph <paramref name="targetGraph"/>.
		/// </summary>
		/// <param name="sourceGraph">The graph to copy.</param>
		/// <param name="targetGraph">The graph where the copies are placed in.</param>
		/// <seealso cref="G0q5(ox6I, txO9)"/>
		/// <seealso cref="b0q4(ox6I, YxZ2)"/>
		/// <seealso cref="Y0q9(ox6I, zaldaNia.Graph.INode)"/>
		/// <seealso cref="U0qQ(ox6I, sxyv)"/>
		/// <seealso cref="j0qq(ox6I, YxZ2)"/>
		/// <seealso cref="f0qC(ox6I, sxyv)"/>
		/// <seealso cref="m0q2(ox6I, ox6I, zaldaNia.Graph.INode, zaldaNia.Graph.INode, PointD)" />
		public virtual void b0qU([Fxfb] ox6I sourceGraph, [Fxfb] ox6I targetGraph) {
			b0qU(sourceGraph, item=>true, targetGraph, null, PointD.Origin, (original, copy)=>{ });
		}

		/// <summary>
		/// Copies the content of the graph <paramref name="sourceGraph"/> to the new
		/// graph <paramref name="targetGraph"/>.
		/// </summary>
		/// <param name="sourceGraph">The graph to copy.</param>
		/// <param name="filter">A filter for the items to copy.</param>
		/// <param name="targetGraph">The graph where the copies are placed in.</param>
		/// <param name="offset">An optional location offset where to place the new content.</param>
		/// <param name="elementCopiedCallback">An optional callback invoked for each copied element together with its copy.</param>
		/// <seealso cref="G0q5(ox6I, txO9)"/>
		/// <seealso cref="b0q4(ox6I, YxZ2)"/>
		/// <seealso cref="Y0q9(ox6I, zaldaNia.Graph.INode)"/>
		/// <seealso cref="U0qQ(ox6I, sxyv)"/>
		/// <seealso cref="j0qq(ox6I, YxZ2)"/>
		/// <seealso cref="f0qC(ox6I, sxyv)"/>
		/// <seealso cref="m0q2(ox6I, ox6I, zaldaNia.Graph.INode, zaldaNia.Graph.INode, PointD)" />
		public virtual void b0qU([Fxfb] ox6I sourceGraph, [Fxfb] Predicate<GxZi> filter, [Fxfb] ox6I targetGraph,
			PointD offset = default,[CanBeNull] lV5c elementCopiedCallback = null) {
			b0qU(sourceGraph, filter, targetGraph, null, offset, elementCopiedCallback);
		}

		private static IEnumerable<zaldaNia.Graph.INode> CollectNodesInHierarchyOrder([Fxfb] ox6I graph) {
			List<zaldaNia.Graph.INode> result=new List<zaldaNia.Graph.INode>();
			List<zaldaNia.Graph.INode> pending=new List<zaldaNia.Graph.INode>();
			// Seeds the stack with the top-level children reversed, so popping from the end visits
			// them in their original order.
			pending.AddRange(Enumerable.Reverse<zaldaNia.Graph.INode>(graph.j0jn(null)));
			while (pending.Count>0) {
				// Depth-first pre-order: a parent is always added before its children, so the
				// parent's copy already exists when a child is copied.
				zaldaNia.Graph.INode item=pending[^1];
				pending.RemoveAt(pending.Count-1);
				result.Add(item);
				// Children are only pushed for group nodes that have children; leaf nodes are
				// added once and never expanded.
				if(graph.z0jh(item) && graph.j0jn(item).Count > 0){
					pending.AddRange(Enumerable.Reverse<zaldaNia.Graph.INode>(graph.j0jn(item)));
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the content of the graph <paramref name="sourceGraph"/> to the new
		/// graph <paramref name="targetGraph"/>.
		/// </summary>
		/// <param name="sourceGraph">The graph to copy.</param>
		/// <param name="filter">A filter for the items to copy.</param>
		/// <param name="targetGraph">The graph where the copies are placed in.</param>
		/// <param name="targetRootNode">The node to copy into. Must be a node of the target graph.</param>
		/// <param name="offset">An optional location offset where to place the new content.</param>
		/// <param name="elementCopiedCallback">An optional callback invoked for each copied element together with its copy.</param>
		/// <seealso cref="G0q5(ox6I, txO9)"/>
		/// <seealso cref="b0q4(ox6I, YxZ2)"/>
		/// <seealso cref="Y0q9(ox6I, zaldaNia.Graph.INode)"/>
		/// <seealso cref="U0qQ(ox6I, sxyv)"/>
		/// <seealso cref="j0qq(ox6I, YxZ2)"/>
		/// <seealso cref="f0qC(ox6I, sxyv)"/>
		/// <seealso cref="m0q2(ox6I, ox6I, zaldaNia.Graph.INode, zaldaNia.Graph.INode, PointD)" />
		public virtual void b0qU([Fxfb] ox6I sourceGraph, [Fxfb] Predicate<GxZi> filter, [Fxfb] ox6I targetGraph, [CanBeNull] zaldaNia.Graph.INode targetRootNode,
			PointD offset = default, [CanBeNull] lV5c elementCopiedCallback = null) {
			if(targetRootNode!=null&&!targetGraph.BSo8(targetRootNode)){
				throw new ArgumentException("Target root node is not in target graph.","targetRootNode");
			}

			g0qi();
			// mapping from copied items of sourceGraph to entities of targetGraph
			V3BR<YxZ2, YxZ2> portCopies=new u3YR<YxZ2, YxZ2>();
			V3BR<zaldaNia.Graph.INode, zaldaNia.Graph.INode> nodeCopies=new u3YR<zaldaNia.Graph.INode, zaldaNia.Graph.INode>();
			V3BR<txO9, txO9> edgeCopies=new u3YR<txO9, txO9>();
			V3BR<GxZi, GxZi> ownerCopies=new u3YR<GxZi, GxZi>();

			W3xJ sourceManager=null;
			W3xJ targetManager=null;
			if(x3RK()){
				sourceManager=N0qI(sourceGraph);
				targetManager=j0qN(targetGraph);
			}
			if(sourceManager==null||targetManager==null){
				targetManager=null;
				sourceManager=null;
			}

			IEnumerable<zaldaNia.Graph.INode> nodes;
			if (p3Rb()) {
				nodes=CollectNodesInHierarchyOrder(sourceGraph);
			} else {
				nodes=sourceGraph.bS6c;
			}
			// The null key stands for "no parent in the source", so top-level nodes resolve to the
			// target root node, or to null when no root node is given.
			if(p3Rb()){
				if(targetGraph.BSo8(targetRootNode)){
					nodeCopies[null]=targetRootNode;
				}else{
					nodeCopies[null]=null;
				}
			}

			Predicate<zaldaNia.Graph.INode> previousExpandedPredicate=null;
			var expandedState=new FixedExpandedState();
			V3BR<zaldaNia.Graph.INode, bool> expandedStates=null;
			b3S5 stateProvider=PxaH.TxaJ<b3S5>(sourceGraph);
			if(stateProvider!=null){
				expandedStates=stateProvider.e0qc<zaldaNia.Graph.INode, bool>(jVrE.zVo9);
			}
			if(targetManager!=null){
				previousExpandedPredicate=targetManager.v3gy;
				if(expandedStates!=null){
					targetManager.v3gy=new Predicate<zaldaNia.Graph.INode>(expandedState.IsExpanded);
				}
			}
			A3Rn dependentItems=PxaH.TxaJ<A3Rn>(sourceGraph);
			m3bY copyContext=PxaH.TxaJ<m3bY>(sourceGraph);

			try
			{
				var parentsToUpdate=new HashSet<zaldaNia.Graph.INode>();
				// iterate all nodes
				foreach(zaldaNia.Graph.INode node in nodes){
					// A filtered-out node is not copied, but its labels, ports and dependent items
					// still go through the filter themselves. With owner null they can only be
					// placed if the copy context supplies a target owner.
					if(!filter(node)){
						// The lists are snapshotted so that changes made while copying cannot
						// invalidate the enumeration.
						foreach(sxyv label in new List<sxyv>(node.Labels)){
							CopyLabel(null, label, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
						}
						foreach(YxZ2 port in new List<YxZ2>(node.S0yk)){
							CopyPort(null, port, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
						}
						if(dependentItems!=null){
							foreach(GxZi item in dependentItems.F0qn(node)){
								if(item is sxyv){
									CopyLabel(null, (sxyv)item, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
								}else if(item is YxZ2){
									CopyPort(null, (YxZ2)item, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
								}
							}
						}
						continue;
					}

					zaldaNia.Graph.INode copy;
					if(p3Rb()){
						zaldaNia.Graph.INode parent=sourceGraph.X0jD(node);
						// Looks up the parent's copy. If the parent was filtered out or failed to
						// copy, the value is null and the loop below walks up to the nearest
						// copied ancestor.
						zaldaNia.Graph.INode copiedParent=nodeCopies[parent];
						if(parent!=null){
							zaldaNia.Graph.INode ancestor=parent;
							while(copiedParent==null&&ancestor!=null){
								ancestor=sourceGraph.X0jD(ancestor);
								copiedParent=nodeCopies[ancestor];
							}
							// Caches the resolved ancestor under the skipped parent, so siblings
							// under the same skipped parent do not repeat the walk.
							nodeCopies[parent]=copiedParent;
						}
						zaldaNia.Graph.INode targetParent=copiedParent;
						// Only when no copied ancestor exists does the copy context choose a
						// parent. Such parents are collected and updated after all nodes are
						// copied.
						if(copiedParent==null&&copyContext!=null){
							targetParent=copyContext.i0qL(node);
						}
						if(sourceGraph.z0jh(node)){
							if(expandedStates!=null){
								// FixedExpandedState returns one value for every node. It is set
								// to this group's source state right before the group is created,
								// so the target folding manager sees that state when the copy is
								// made.
								expandedState.Expanded=expandedStates[node];
							}
							copy=m0q2(sourceGraph, targetGraph, node, targetParent, offset);
						}else{
							copy=n0qv(sourceGraph, targetGraph, node, targetParent, offset);
						}
						// Only parents chosen by the copy context are recorded. Parents resolved
						// from copied ancestors are not added to the update set.
						if(copiedParent==null&&targetParent!=null){
							parentsToUpdate.Add(targetParent);
						}
					}else{
						copy=n0qv(sourceGraph, targetGraph, node, offset);
					}
					// A null result from the create hooks means the node is skipped. Its labels
					// and ports are not copied, and no node event is raised.
					if(copy==null){
						continue;
					}

					// The copy must be registered before its ports are copied, so that nodeCopies
					// can resolve it as a parent when later children are processed.
					nodeCopies[node]=copy;
					foreach(sxyv label in new List<sxyv>(node.Labels)){
						CopyLabel(copy, label, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
					}
					foreach(YxZ2 port in new List<YxZ2>(node.S0yk)){
						CopyPort(copy, port, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
					}
					if(dependentItems!=null){
						foreach(GxZi item in dependentItems.F0qn(node)){
							if(item is sxyv){
								CopyLabel(copy, (sxyv)item, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
							}else if(item is YxZ2){
								CopyPort(copy, (YxZ2)item, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
							}
						}
					}
					// The collapsed view state is copied only when both folding managers are
					// available; they were reset to null together otherwise.
					if(sourceManager!=null&&sourceManager.N0Cs(node)){
						CopyFolderNodeState(targetManager, copy, sourceManager.j0CF(node), elementCopiedCallback, offset);
					}
					if(elementCopiedCallback!=null){
						elementCopiedCallback(node, copy);
					}
					c0qT(node, copy);
				}
				// Runs after all nodes exist, so the parents chosen by the copy context can be
				// adjusted with their final children.
				ProcessParentNodes(targetGraph, parentsToUpdate, copyContext==null?null:copyContext.N0qr());
			}
			finally
			{
				// Restores the target manager's expanded predicate even if copying throws, so the
				// temporary FixedExpandedState predicate does not stay in place.
				if(targetManager!=null) {
					targetManager.v3gy = previousExpandedPredicate;
				}
			}

			// A linked copy of the source edge list. Cells are unlinked as edges are handled, so
			// the later passes only revisit edges that are still pending.
			fVKp<txO9> remainingEdges=new fVKp<txO9>(sourceGraph.VSok);
			nV6b<txO9> cell=remainingEdges.h();
			while(cell!=null){
				nV6b<txO9> current=cell;
				// Advances before the current cell may be removed, so unlinking it does not break
				// the walk.
				cell=cell.a();
				// This first loop handles only filtered-out edges. It removes them and offers
				// their sub-items to the copy context with owner null. Accepted edges stay in the
				// list for the passes below.
				if(filter(current.c())){
					continue;
				}
				remainingEdges.aVjW(current);
				txO9 edge=current.c();
				// The copy context may supply a substitute template. A null substitute falls back
				// to the edge itself.
				txO9 template=(copyContext!=null?copyContext.X0ql(edge,null):edge)??edge;
				foreach(sxyv label in new List<sxyv>(template.Labels)){
					CopyLabel(null, label, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
				}
				int bendIndex=0;
				foreach(WxLX bend in new List<WxLX>(template.Bends)){
					CopyBend(null, bend, bendIndex++, sourceGraph, targetGraph, filter, offset, elementCopiedCallback, copyContext);
				}
				foreach(YxZ2 port in new List<YxZ2>(template.S0yk)){
					CopyPort(null, port, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
				}
				if(dependentItems!=null){
					foreach(GxZi item in dependentItems.F0qn(edge)){
						if(item is sxyv){
							CopyLabel(null, (sxyv)item, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
						}else if(item is YxZ2){
							CopyPort(null, (YxZ2)item, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
						}else if(item is WxLX){
							// Index -1 makes CopyBend append at the end of the edge's current bend
							// list.
							CopyBend(null, (WxLX)item, -1, sourceGraph, targetGraph, filter, offset, elementCopiedCallback, copyContext);
						}
					}
				}
			}

			// edges are copied in passes until no further edge can be connected
			bool progress=true;
			// An edge copy needs both end ports already copied, and a port owned by another edge
			// is only copied once that edge is copied. Passes repeat until a pass copies nothing.
			// Edges whose ports never resolve are left uncopied, with no error.
			while (remainingEdges.Count > 0 && progress)
			{
				progress=false;
				nV6b<txO9> edgeCell=remainingEdges.h();
				while (edgeCell!=null){
					nV6b<txO9> currentCell=edgeCell;
					edgeCell=edgeCell.a();
					txO9 edge=currentCell.c();
					YxZ2 sourcePort=portCopies[edge.SourcePort];
					YxZ2 targetPort=portCopies[edge.TargetPort];

					// When the port was not copied, the copy context may map it to an existing
					// target port. The owners and their ancestor chain are recorded so view edges
					// can later resolve endpoints that were not copied.
					if(sourcePort==null&&copyContext!=null){
						sourcePort=copyContext.r0qf(edge,true);
						if(sourcePort!=null){
							ownerCopies[edge.SourcePort.Owner]=sourcePort.Owner;
							var sourceAncestor=edge.SourcePort.Owner as zaldaNia.Graph.INode;
							var targetAncestor=sourcePort.Owner as zaldaNia.Graph.INode;
							if(sourceAncestor!=null&&targetAncestor!=null&&p3Rb()){
								while((sourceAncestor=sourceGraph.X0jD(sourceAncestor))!=null){
									// When the target chain reaches the top before the source
									// chain, the remaining source ancestors all map to the topmost
									// target ancestor reached.
									targetAncestor=targetGraph.X0jD(targetAncestor)??targetAncestor;
									ownerCopies[sourceAncestor]=targetAncestor;
								}
							}
						}
					}
					if(targetPort==null&&copyContext!=null){
						targetPort=copyContext.r0qf(edge,false);
						if(targetPort!=null){
							ownerCopies[edge.TargetPort.Owner]=targetPort.Owner;
							var sourceAncestor=edge.TargetPort.Owner as zaldaNia.Graph.INode;
							var targetAncestor=targetPort.Owner as zaldaNia.Graph.INode;
							if(sourceAncestor!=null&&targetAncestor!=null&&p3Rb()){
								while((sourceAncestor=sourceGraph.X0jD(sourceAncestor))!=null){
									targetAncestor=targetGraph.X0jD(targetAncestor)??targetAncestor;
									ownerCopies[sourceAncestor]=targetAncestor;
								}
							}
						}
					}
					if(sourcePort==null||targetPort==null){
						continue;
					}

					txO9 template=(copyContext!=null?copyContext.X0ql(edge,null):edge)??edge;
					txO9 edgeCopy=b0q6(sourceGraph, targetGraph, template, sourcePort, targetPort);
					if(edgeCopy==null){
						continue;
					}
					edgeCopies[edge]=edgeCopy;
					foreach(sxyv label in new List<sxyv>(template.Labels)){
						CopyLabel(edgeCopy, label, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
					}
					int bendIndex=0;
					foreach(WxLX bend in new List<WxLX>(template.Bends)){
						CopyBend(edgeCopy, bend, bendIndex++, sourceGraph, targetGraph, filter, offset, elementCopiedCallback, copyContext);
					}
					foreach(YxZ2 port in new List<YxZ2>(template.S0yk)){
						CopyPort(edgeCopy, port, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
					}
					// The cell is removed only after a successful copy. Skipped edges remain and
					// are retried in the next pass.
					remainingEdges.aVjW(currentCell);
					if(dependentItems!=null){
						foreach(GxZi item in dependentItems.F0qn(edge)){
							if(item is sxyv){
								CopyLabel(edgeCopy, (sxyv)item, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
							}else if(item is YxZ2){
								CopyPort(edgeCopy, (YxZ2)item, portCopies, sourceGraph, targetGraph, filter, elementCopiedCallback, copyContext);
							}else if(item is WxLX){
								CopyBend(edgeCopy, (WxLX)item, -1, sourceGraph, targetGraph, filter, offset, elementCopiedCallback, copyContext);
							}
						}
					}
					if(sourceManager!=null){
						foreach(KeyValuePair<GxYm, M3Pn> entry in sourceManager.e33L(edge)){
							GxYm viewEdge=entry.Key;
							zaldaNia.Graph.INode viewSource=viewEdge.cxYh;
							// A view endpoint resolves through the copied nodes first, then
							// through owners mapped via the copy context. If either side stays
							// null, that view state is dropped.
							zaldaNia.Graph.INode sourceCopy=nodeCopies[viewSource]??ownerCopies[viewSource] as zaldaNia.Graph.INode;
							zaldaNia.Graph.INode viewTarget=viewEdge.PxYt;
							zaldaNia.Graph.INode targetCopy=nodeCopies[viewTarget]??ownerCopies[viewTarget] as zaldaNia.Graph.INode;
							if(sourceCopy!=null&&targetCopy!=null){
								GxYm copiedViewEdge=new GxYm(edgeCopy, sourceCopy, viewEdge.qxYu(), targetCopy, viewEdge.MxtW());
								txO9 stateEdge=entry.Value.S3Ec();
								// Unlike the template above, a null returned by the copy context
								// here falls back to the view state's own edge.
								txO9 stateTemplate=copyContext!=null?copyContext.X0ql(edge,entry.Key):stateEdge;
								CopyFolderEdge(targetManager, copiedViewEdge, stateTemplate??stateEdge, elementCopiedCallback, offset);
							}
						}
					}
					if(elementCopiedCallback!=null){
						elementCopiedCallback(edge, edgeCopy);
					}
					x0qX(edge, edgeCopy);
					progress=true;
				}
			}
			y0qs(sourceGraph,targetGraph);
			// The clone cache is cleared both before and after a copy run, so style and tag copies
			// are never shared between separate runs.
			g0qi();
		}

		private void ProcessParentNodes([Fxfb] ox6I graph, [Fxfb] IEnumerable<zaldaNia.Graph.INode> nodes, [CanBeNull] ex9E context) {
			if(nodes.Any()){
				List<zaldaNia.Graph.INode> list=new List<zaldaNia.Graph.INode>(nodes);
				// Orders the parents so that a node is placed before another one when Sxz4(first,
				// second) holds. Pairs unrelated either way compare equal and keep an unspecified
				// order.
				list.Sort(delegate(zaldaNia.Graph.INode first, zaldaNia.Graph.INode second) {
					if(zxzq.yxzO(graph).Sxz4(first,second)){
						return -1;
					}
					if(zxzq.yxzO(graph).Sxz4(second,first)){
						return 1;
					}
					return 0;
				});
				foreach(var node in list){
					if(context!=null){
						zxzq.yxzO(graph).oxzf(context,node,true);
					}else{
						zxzq.yxzO(graph).nxzj(node,true);
					}
				}
			}
		}

		public bool p3Rb() {
			return copyHierarchy;
		}

		public void W3RR(bool value) {
			copyHierarchy=value;
		}

		public bool x3RK() {
			return useFoldingState;
		}

		public void a3Rj(bool value) {
			useFoldingState=value;
		}

		private void CopyBend(txO9 edge, WxLX bend, int index, ox6I sourceGraph, ox6I targetGraph, Predicate<GxZi> filter, PointD offset, [CanBeNull] lV5c callback, m3bY copyContext) {
			if(!filter(bend)){
				return;
			}
			// A bend whose edge was not copied can still be added to the collapsed view state of
			// an edge that the copy context supplies. It is appended there and the method returns.
			if(edge==null&&copyContext!=null){
				edge=copyContext.i0qd(bend);
				if(edge!=null){
					var edgeState=PxaH.TxaJ<M3Pn>(edge);
					if(edgeState!=null){
						WxLX stateBend=edgeState.a3Pu(cxou.Ux5E(bend.Location)+offset,edgeState.W3EG.Count).oxLn();
						if(callback!=null){
							callback(bend,stateBend);
						}
						r0qp(bend,stateBend);
						return;
					}
				}
			}
			if(edge!=null){
				// A negative index means append, taking the current bend count as the position.
				var bendCopy=Q0o8(sourceGraph,targetGraph,edge,bend,offset,index>-1?index:edge.Bends.Count);
				if(bendCopy!=null){
					if(callback!=null){
						callback(bend,bendCopy);
					}
					r0qp(bend,bendCopy);
				}
			}
		}

		private void CopyPort(Lx9w owner, YxZ2 port, V3BR<YxZ2, YxZ2> portCopies, ox6I sourceGraph, ox6I targetGraph, Predicate<GxZi> filter, [CanBeNull] lV5c callback, m3bY copyContext) {
			if(!filter(port)){
				foreach(sxyv label in new List<sxyv>(port.Labels)){
					CopyLabel(null, label, sourceGraph, targetGraph, filter, callback, copyContext);
				}
				return;
			}
			// When no owner is given, the copy context may supply one. Without one, the port is
			// dropped after its filter check.
			if(owner==null&&copyContext!=null){
				owner=copyContext.I0qa(port);
			}
			if(owner==null){
				return;
			}
			var edgeState=PxaH.TxaJ<M3Pn>(owner);
			N3SU nodeState=PxaH.TxaJ<N3SU>(owner);
			Lx9w targetOwner;
			// If the owner carries edge view state, the port goes on the view edge's master edge.
			// If it carries node view state, it goes on the node that the state names. Otherwise
			// it goes on the owner itself.
			if(edgeState!=null){
				targetOwner=((GxYm)owner.Lookup(typeof(GxYm))).KxYn;
			}else if(nodeState!=null){
				targetOwner=nodeState.Y3SD;
			}else{
				targetOwner=owner;
			}
			var portCopy=r0of(sourceGraph,targetGraph,targetOwner,port);
			if(portCopy==null){
				return;
			}
			// Registered before the labels are copied and before edges are processed, so edge
			// passes can connect to this port.
			portCopies[port]=portCopy;
			foreach(sxyv label in new List<sxyv>(port.Labels)){
				CopyLabel(portCopy, label, sourceGraph, targetGraph, filter, callback, copyContext);
			}
			if(nodeState!=null){
				// Both enumerations are walked in lockstep, which assumes the view state's ports
				// are in the same order as the owner's ports. Only the state entry at the new
				// port's position is updated.
				using(IEnumerator<SxZH> statePorts=nodeState.D3SF.GetEnumerator())
				using(IEnumerator<YxZ2> ownerPorts=portCopy.Owner.S0yk.GetEnumerator()){
					while(ownerPorts.MoveNext()&&statePorts.MoveNext()){
						if((object)ownerPorts.Current!=(object)portCopy){
							continue;
						}
						SxZH statePort=statePorts.Current;
						// nodeState is only non-null when the owner came from this port's copy
						// context, so copyContext is set on this path.
						statePort.m0yL=copyContext.D0qZ(this,targetGraph,port,portCopy.Owner);
						statePort.wSUZ=b0q4(targetGraph,port);
						foreach(sxyv label in port.Labels){
							statePort.AddLabel(label.Text,label.LayoutParameter,label.Style,label.PreferredSize,label.Tag);
						}
					}
				}
			}
			if(callback!=null){
				callback(port,portCopy);
			}
			A0qm(port,portCopy);
		}

		private void CopyLabel(zxZu owner, sxyv label, ox6I sourceGraph, ox6I targetGraph, Predicate<GxZi> filter, [CanBeNull] lV5c callback, m3bY copyContext) {
			if(!filter(label)){
				return;
			}
			// With no owner given, the copy context picks one. If that owner has view state, the
			// label is added to the view state instead of the graph, and the method returns.
			if(owner==null&&copyContext!=null){
				owner=copyContext.Y0q8(label);
				if(owner is zaldaNia.Graph.INode){
					N3SU nodeState=PxaH.TxaJ<N3SU>(owner);
					if(nodeState!=null){
						sxyv stateLabel=nodeState.AddLabel(label.Text,copyContext.j0qy(this,targetGraph,label,owner),U0qQ(targetGraph,label),label.PreferredSize,N0qH(label,label.Tag)).Yxys();
						if(callback!=null){
							callback(label,stateLabel);
						}
						B0qD(label,stateLabel);
						return;
					}
				}else if(owner is txO9){
					M3Pn edgeState=PxaH.TxaJ<M3Pn>(owner);
					if(edgeState!=null){
						sxyv stateLabel=edgeState.AddLabel(label.Text,copyContext.j0qy(this,targetGraph,label,owner),U0qQ(targetGraph,label),label.PreferredSize,N0qH(label,label.Tag)).Yxys();
						if(callback!=null){
							callback(label,stateLabel);
						}
						B0qD(label,stateLabel);
						return;
					}
				}else if(owner is YxZ2){
					// Tries one port view state type first, then the other.
					SxZH portState=PxaH.TxaJ<C303>(owner);
					if(portState==null){
						portState=PxaH.TxaJ<r3gY>(owner);
					}
					if(portState!=null){
						sxyv stateLabel=portState.AddLabel(label.Text,copyContext.j0qy(this,targetGraph,label,owner),U0qQ(targetGraph,label),label.PreferredSize,N0qH(label,label.Tag)).Yxys();
						if(callback!=null){
							callback(label,stateLabel);
						}
						B0qD(label,stateLabel);
						return;
					}
				}
			}
			if(owner!=null){
				sxyv labelCopy=AddLabel(sourceGraph,targetGraph,owner,label);
				if(labelCopy!=null){
					if(callback!=null){
						callback(label,labelCopy);
					}
					B0qD(label,labelCopy);
				}
			}
		}

		[CanBeNull]
		protected virtual W3xJ j0qN([Fxfb] ox6I targetGraph) {
			return PxaH.TxaJ<W3xJ>(targetGraph);
		}

		[CanBeNull]
		protected virtual W3xJ N0qI([Fxfb] ox6I sourceGraph) {
			return PxaH.TxaJ<W3xJ>(sourceGraph);
		}

		/// <summary>
		/// Resets the identity cache, including the null entry.
		/// </summary>
		protected virtual void g0qi() {
			nullCopy=default;
			hasNullCopy=false;
			copies.Clear();
		}

		/// <summary>
		/// Adds a copy of the given <see cref="WxLX"/> to the targetGraph.
		/// </summary>
		/// <param name="sourceGraph">The graph that is copied.</param>
		/// <param name="targetGraph">The graph that is copied to.</param>
		/// <param name="targetEdge">The <see cref="txO9"/> of the targetGraph to which the 
		///                      newly created <see cref="WxLX"/> is added.
		///                    </param>
		/// <param name="sourceBend">The current <see cref="WxLX"/> of the sourceGraph.</param>
		/// <param name="offset">The location offset for the new bend.</param>
		/// <param name="index">The index where the new bend should be added.</param>
		/// <returns>The newly created bend.</returns>
		[CanBeNull]
		protected virtual WxLX Q0o8([Fxfb] ox6I sourceGraph, [Fxfb] ox6I targetGraph, [Fxfb] txO9 targetEdge, [Fxfb] WxLX sourceBend, PointD offset, int index) {
			WxLX newBend=targetGraph.Q0o8(targetEdge,cxou.Ux5E(sourceBend.Location)+offset,index);
			// The tag is copied only when the new bend did not already get the same tag. Otherwise
			// the existing reference is kept.
			if(newBend.Tag!=sourceBend.Tag){
				newBend.Tag=P0qA(sourceBend,sourceBend.Tag);
			}
			return newBend;
		}

		/// <summary>
		/// Adds a new edge to the targetGraph for the given edge and its ports.
		/// </summary>
		/// <param name="sourceGraph">The graph that is copied.</param>
		/// <param name="targetGraph">The graph that is copied to.</param>
		/// <param name="sourceEdge">The current <see cref="txO9"/> of the sourceGraph.</param>
		/// <param name="targetSourcePort">The <see cref="YxZ2"/> at the source of the newly created edge in the targetGraph.</param>
		/// <param name="targetTargetPort">The <see cref="YxZ2"/> at the target of the newly created edge in the targetGraph.</param>
		/// <returns>The newly created edge.</returns>
		[CanBeNull]
		protected virtual txO9 b0q6([Fxfb] ox6I sourceGraph, [Fxfb] ox6I targetGraph, [Fxfb] txO9 sourceEdge, [Fxfb] YxZ2 targetSourcePort, [Fxfb] YxZ2 targetTargetPort) {
			return targetGraph.lSog(targetSourcePort, targetTargetPort, G0q5(sourceGraph, sourceEdge), o0qJ(sourceEdge, sourceEdge.Tag));
		}

		/// <summary>
		/// Adds a new port to the targetGraph for the given port.
		/// </summary>
		/// <param name="sourceGraph">The graph that is copied.</param>
		/// <param name="targetGraph">The graph that is copied to.</param>
		/// <param name="targetOwner">The owner of the port to create.</param>
		/// <param name="sourcePort">The current <see cref="YxZ2"/> of the sourceGraph.</param>
		/// <returns>The newly created port.</returns>
		[CanBeNull]
		protected virtual YxZ2 r0of([Fxfb] ox6I sourceGraph, [Fxfb] ox6I targetGraph, [Fxfb] Lx9w targetOwner, [Fxfb] YxZ2 sourcePort) {
			m3bY copyContext = PxaH.TxaJ<m3bY>(sourceGraph);
			fxZm parameter;
			// A copy context, when present, chooses the port location parameter itself instead of
			// the cloning rules from j0qq.
			if(copyContext!=null){
				parameter=copyContext.D0qZ(this, targetGraph, sourcePort, targetOwner);
			}else{
				parameter=j0qq(sourceGraph, sourcePort);
			}
			return targetGraph.r0of(targetOwner, parameter, b0q4(sourceGraph,sourcePort),t0q1(sourcePort,sourcePort.Tag));
		}

		/// <summary>
		/// Adds a copy for the given label.
		/// </summary>
		/// <param name="sourceGraph">The graph the source label resides in.</param>
		/// <param name="targetGraph">The graph the copied label resides in.</param>
		/// <param name="targetOwner">The owner of the copied label.</param>
		/// <param name="sourceLabel">The label that is being copied.</param>
		/// <returns>The newly created label.</returns>
		[CanBeNull]
		protected virtual sxyv AddLabel([Fxfb] ox6I sourceGraph, [Fxfb] ox6I targetGraph, [Fxfb] zxZu targetOwner, [Fxfb] sxyv sourceLabel) {
			m3bY copyContext = PxaH.TxaJ<m3bY>(sourceGraph);
			Tx8L parameter;
			if(copyContext!=null){
				parameter=copyContext.j0qy(this, targetGraph, sourceLabel, targetOwner);
			}else{
				parameter=f0qC(sourceGraph, sourceLabel);
			}
			return targetGraph.AddLabel(targetOwner,sourceLabel.Text, parameter, U0qQ(sourceGraph,sourceLabel),sourceLabel.PreferredSize, N0qH(sourceLabel,sourceLabel.Tag));
		}

		/// <summary>
		/// Adds a copy for the given node.
		/// </summary>
		/// <param name="sourceGraph">The graph the source node resides in.</param>
		/// <param name="targetGraph">The graph the copied node resides in.</param>
		/// <param name="node">The node that is being copied.</param>
		/// <param name="offset">The location offset by which the new node is translated.</param>
		/// <returns>The newly created node.</returns>
		[CanBeNull]
		protected virtual zaldaNia.Graph.INode n0qv([Fxfb] ox6I sourceGraph,[Fxfb] ox6I targetGraph, [Fxfb] zaldaNia.Graph.INode node, PointD offset) {
			return targetGraph.ASoV(mxor.cxoI(node.Layout).oxrq(offset), Y0q9(sourceGraph,node),N0qk(node,node.Tag));
		}

		/// <summary>
		/// Adds a copy for the given group node.
		/// </summary>
		/// <param name="sourceGraph">The graph the source node resides in.</param>
		/// <param name="targetGraph">The graph the copied node resides in.</param>
		/// <param name="sourceGroupNode">The group node that is being copied.</param>
		/// <param name="targetParent">The parent node for the copied group node.</param>
		/// <param name="offset">The location offset by which the new node is translated.</param>
		/// <returns>The newly created group node.</returns>
		[CanBeNull]
		protected virtual zaldaNia.Graph.INode m0q2([Fxfb] ox6I sourceGraph,[Fxfb] ox6I targetGraph, [Fxfb] zaldaNia.Graph.INode sourceGroupNode, [CanBeNull] zaldaNia.Graph.INode targetParent, PointD offset) {
			return targetGraph.N0or(targetParent, mxor.cxoI(sourceGroupNode.Layout).oxrq(offset), Y0q9(sourceGraph,sourceGroupNode),N0qk(sourceGroupNode,sourceGroupNode.Tag));
		}

		/// <summary>
		/// Adds a copy for the given node.
		/// </summary>
		/// <param name="sourceGraph">The graph the source node resides in.</param>
		/// <param name="targetGraph">The graph the copied node resides in.</param>
		/// <param name="node">The node that is being copied.</param>
		/// <param name="targetParent">The parent node for the copied node.</param>
		/// <param name="offset">The location offset by which the new node is translated.</param>
		/// <returns>The newly created node.</returns>
		[CanBeNull]
		protected virtual zaldaNia.Graph.INode n0qv([Fxfb] ox6I sourceGraph, [Fxfb] ox6I targetGraph, [Fxfb] zaldaNia.Graph.INode node, [CanBeNull] zaldaNia.Graph.INode targetParent, PointD offset) {
			return targetGraph.ASoV(targetParent, mxor.cxoI(node.Layout).oxrq(offset), Y0q9(sourceGraph,node),N0qk(node,node.Tag));
		}

		/// <summary>
		/// Gets the tag that should be assigned to the copy of the given label.
		/// </summary>
		/// <param name="label">The label that is copied.</param>
		/// <param name="tag">The tag that should be assigned to the copy.</param>
		/// <returns>The instance tag for the copy of the given label.</returns>
		/// <seealso cref="P0qA"/>
		[CanBeNull]
		protected virtual object N0qH([Fxfb] sxyv label,[CanBeNull] object tag) {
			return P0qA(label,tag);
		}

		/// <summary>
		/// Gets the tag that should be assigned to the copy of the given edge.
		/// </summary>
		/// <param name="edge">The edge that is copied.</param>
		/// <param name="tag">The tag that should be assigned to the copy.</param>
		/// <returns>The instance tag for the copy of the given edge.</returns>
		/// <seealso cref="P0qA"/>
		[CanBeNull]
		protected virtual object o0qJ([Fxfb] txO9 edge,[CanBeNull] object tag) {
			return P0qA(edge,tag);
		}

		/// <summary>
		/// Gets the tag that should be assigned to the copy of the given port.
		/// </summary>
		/// <param name="port">The port that is copied.</param>
		/// <param name="tag">The tag that should be assigned to the copy.</param>
		/// <returns>The instance tag for the copy of the given port.</returns>
		/// <seealso cref="P0qA"/>
		[CanBeNull]
		protected virtual object t0q1([Fxfb] YxZ2 port,[CanBeNull] object tag) {
			return P0qA(port,tag);
		}

		/// <summary>
		/// Gets the tag that should be assigned to the copy of the given node.
		/// </summary>
		/// <param name="node">The node that is copied.</param>
		/// <param name="tag">The tag that should be assigned to the copy.</param>
		/// <returns>The instance tag for the copy of the given node.</returns>
		/// <seealso cref="P0qA"/>
		[CanBeNull]
		protected virtual object N0qk([Fxfb] zaldaNia.Graph.INode node,[CanBeNull] object tag) {
			return P0qA(node,tag);
		}

		/// <summary>
		/// Gets the copy for the given tag.
		/// </summary>
		/// <param name="owner">The graph item that is copied.</param>
		/// <param name="tag">The tag of the item that is copied.</param>
		/// <returns>The instance tag for the copy of the given item.</returns>
		[CanBeNull]
		protected internal virtual object P0qA([Fxfb] GxZi owner,[CanBeNull] object tag) {
			return GetCopy<object>(UVhW.Tags,tag);
		}

		/// <summary>
		/// Creates the view state of the given folding edge in the target graph.
		/// </summary>
		/// <param name="manager">The folding manager of the target graph.</param>
		/// <param name="viewEdge">The folding edge to create the state for.</param>
		/// <param name="edge">The edge whose state is copied.</param>
		/// <param name="callback">An optional callback invoked for each copied element together with its copy.</param>
		/// <param name="offset">The location offset for the copied bends.</param>
		private void CopyFolderEdge(W3xJ manager, GxYm viewEdge, txO9 edge, [CanBeNull] lV5c callback, PointD offset) {
			M3Pn sourceState=PxaH.TxaJ<M3Pn>(edge);
			// A port is passed to H33r only for an end whose source state is the default mode.
			// Other ends get null.
			YxZ2 sourcePort=sourceState.v3Eg()!=default(k30D)?null:viewEdge.KxYn.SourcePort;
			YxZ2 targetPort=sourceState.A3E0()==default(k30D)?viewEdge.KxYn.TargetPort:null;
			M3Pn state=manager.H33r(viewEdge,sourcePort,targetPort);
			// The fresh state is reset before it is filled, so nothing it held before remains.
			state.A0qM();
			state.S3EW();
			state.S3EL = G0q5(manager.Q3g8,edge);
			state.Tag = edge.Tag;
			// Port tags and style are copied only when the new state has a non-default mode at
			// that end. Copy events for the port are raised only when the mode is Separate.
			if (state.v3Eg() != default(k30D)) {
				state.D3Ej.Tag = edge.SourcePort.Tag;
				state.D3Ej.wSUZ = b0q4(manager.Q3g8,edge.SourcePort);
				state.D3Ej.m0yL = j0qq(manager.Q3g8,edge.SourcePort);
				CopyLabels(manager, edge.SourcePort, state.D3Ej, callback);
				if (state.v3Eg() == k30D.Separate) {
					if (callback != null) {
						callback(edge.SourcePort, state.D3Ej.H0yo());
					}
					A0qm(edge.SourcePort, state.D3Ej.H0yo());
				}
			}
			if (state.A3E0() != default(k30D)) {
				state.c3Ea.Tag = edge.TargetPort.Tag;
				state.c3Ea.wSUZ = b0q4(manager.Q3g8,edge.TargetPort);
				state.c3Ea.m0yL = j0qq(manager.Q3g8,edge.TargetPort);
				CopyLabels(manager, edge.TargetPort, state.c3Ea, callback);
				if (state.A3E0() == k30D.Separate) {
					if (callback != null) {
						callback(edge.TargetPort, state.c3Ea.H0yo());
					}
					A0qm(edge.TargetPort, state.c3Ea.H0yo());
				}
			}
			for (int index = 0; index < edge.Bends.Count; index++) {
				WxLX bend = edge.Bends[index];
				// State bends are added at their source index, shifted by the same offset as the
				// regular bends.
				WxLX bendCopy = state.a3Pu(cxou.Ux5E(bend.Location) + offset, index).oxLn();
				if (callback != null) {
					callback(bend, bendCopy);
				}
				r0qp(bend,bendCopy);
			}
			CopyLabels(manager, edge, state, callback);
		}

		private void CopyLabels(W3xJ manager, zxZu owner, Y30P state, lV5c callback) {
			foreach (sxyv label in owner.Labels) {
				SizeD preferredSize = label.PreferredSize;
				sxyv labelCopy = state.AddLabel(label.Text, f0qC(manager.Q3g8,label), U0qQ(manager.Q3g8,label), preferredSize, N0qH(label,label.Tag)).Yxys();
				if (callback != null) {
					callback(label, labelCopy);
				}
				B0qD(label,labelCopy);
			}
		}

		/// <summary>
		/// Copies the view state of the given collapsed node to the copied node.
		/// </summary>
		/// <param name="manager">The folding manager of the target graph.</param>
		/// <param name="node">The copied node.</param>
		/// <param name="sourceState">The view state of the original node.</param>
		/// <param name="callback">An optional callback invoked for each copied element together with its copy.</param>
		/// <param name="offset">The location offset for the copied layout.</param>
		private void CopyFolderNodeState(W3xJ manager, zaldaNia.Graph.INode node, N3SU sourceState, [CanBeNull] lV5c callback, PointD offset) {
			N3SU state = manager.j0CF(node);
			state.A0qM();
			state.O3Sp = Y0q9(manager.Q3g8,sourceState.k3S2());
			state.Layout = mxor.cxoI(sourceState.Layout).oxrq(offset);
			// Node state labels use the preferred size and tag from the state, but the parameter
			// and style from the state label's projected label.
			using (IEnumerator<jxy2> labels = sourceState.r0q0.GetEnumerator()) {
				while (labels.MoveNext()) {
					jxy2 stateLabel = labels.Current;
					sxyv label = stateLabel.Yxys();
					SizeD preferredSize = stateLabel.Exyu();
					sxyv labelCopy = state.AddLabel(stateLabel.Text, f0qC(manager.Q3g8,label), U0qQ(manager.Q3g8,label), preferredSize, N0qH(label,stateLabel.Tag)).Yxys();
					if (callback != null) {
						callback(label, labelCopy);
					}
					B0qD(label,labelCopy);
				}
			}
			using (IEnumerator<SxZH> targetPorts = state.D3SF.GetEnumerator())
			using (IEnumerator<SxZH> sourcePorts = sourceState.D3SF.GetEnumerator()) {
				// Ports are paired by position and stop at the shorter list. This assumes both
				// states list their ports in the same order.
				while (sourcePorts.MoveNext() && targetPorts.MoveNext()) {
					SxZH sourcePort = sourcePorts.Current;
					SxZH targetPort = targetPorts.Current;
					targetPort.m0yL = j0qq(manager.Q3g8,sourcePort.H0yo());
					targetPort.wSUZ = b0q4(manager.Q3g8,sourcePort.H0yo());
					CopyLabels(manager, sourcePort.H0yo(), targetPort, callback);
				}
			}
		}

		/// <summary>
		/// This event is raised when a node is copied.
		/// </summary>
		/// <seealso cref="c0qT(zaldaNia.Graph.INode, zaldaNia.Graph.INode)"/>
		public event EventHandler<NVlH<zaldaNia.Graph.INode>> E3Ra {
			// Lock-free subscribe: retries the compare-exchange until no other thread has changed
			// the delegate in between. The other events below use the same pattern.
			add {
				EventHandler<NVlH<zaldaNia.Graph.INode>> eventHandler=nodeCopied;
				EventHandler<NVlH<zaldaNia.Graph.INode>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<zaldaNia.Graph.INode>> value2=(EventHandler<NVlH<zaldaNia.Graph.INode>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref nodeCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<zaldaNia.Graph.INode>> eventHandler=nodeCopied;
				EventHandler<NVlH<zaldaNia.Graph.INode>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<zaldaNia.Graph.INode>> value2=(EventHandler<NVlH<zaldaNia.Graph.INode>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref nodeCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		/// <summary>
		/// This event is raised when a bend is copied.
		/// </summary>
		/// <seealso cref="r0qp(WxLX, WxLX)"/>
		public event EventHandler<NVlH<WxLX>> V3RL {
			add {
				EventHandler<NVlH<WxLX>> eventHandler=bendCopied;
				EventHandler<NVlH<WxLX>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<WxLX>> value2=(EventHandler<NVlH<WxLX>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref bendCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<WxLX>> eventHandler=bendCopied;
				EventHandler<NVlH<WxLX>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<WxLX>> value2=(EventHandler<NVlH<WxLX>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref bendCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		/// <summary>
		/// This event is raised when various items are copied.
		/// </summary>
		/// <seealso cref="m0qo(NVlH{object})"/>
		public event EventHandler<NVlH<object>> e3Rl {
			add {
				EventHandler<NVlH<object>> eventHandler=itemCopied;
				EventHandler<NVlH<object>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<object>> value2=(EventHandler<NVlH<object>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref itemCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<object>> eventHandler=itemCopied;
				EventHandler<NVlH<object>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<object>> value2=(EventHandler<NVlH<object>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref itemCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		/// <summary>
		/// This event is raised when an edge is copied.
		/// </summary>
		/// <seealso cref="x0qX(txO9, txO9)"/>
		public event EventHandler<NVlH<txO9>> o3R5 {
			add {
				EventHandler<NVlH<txO9>> eventHandler=edgeCopied;
				EventHandler<NVlH<txO9>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<txO9>> value2=(EventHandler<NVlH<txO9>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref edgeCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<txO9>> eventHandler=edgeCopied;
				EventHandler<NVlH<txO9>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<txO9>> value2=(EventHandler<NVlH<txO9>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref edgeCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		/// <summary>
		/// This event is raised when a port is copied.
		/// </summary>
		/// <seealso cref="A0qm(YxZ2, YxZ2)"/>
		public event EventHandler<NVlH<YxZ2>> S3RQ {
			add {
				EventHandler<NVlH<YxZ2>> eventHandler=portCopied;
				EventHandler<NVlH<YxZ2>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<YxZ2>> value2=(EventHandler<NVlH<YxZ2>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref portCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<YxZ2>> eventHandler=portCopied;
				EventHandler<NVlH<YxZ2>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<YxZ2>> value2=(EventHandler<NVlH<YxZ2>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref portCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		/// <summary>
		/// This event is raised when a label is copied.
		/// </summary>
		/// <seealso cref="B0qD(sxyv, sxyv)"/>
		public event EventHandler<NVlH<sxyv>> O3RO {
			add {
				EventHandler<NVlH<sxyv>> eventHandler=labelCopied;
				EventHandler<NVlH<sxyv>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<sxyv>> value2=(EventHandler<NVlH<sxyv>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref labelCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<sxyv>> eventHandler=labelCopied;
				EventHandler<NVlH<sxyv>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<sxyv>> value2=(EventHandler<NVlH<sxyv>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref labelCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		/// <summary>
		/// This event is raised when the whole graph is copied.
		/// </summary>
		/// <seealso cref="y0qs(ox6I, ox6I)"/>
		public event EventHandler<NVlH<ox6I>> V3RN {
			add {
				EventHandler<NVlH<ox6I>> eventHandler=graphCopied;
				EventHandler<NVlH<ox6I>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<ox6I>> value2=(EventHandler<NVlH<ox6I>>)Delegate.Combine(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref graphCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
			remove {
				EventHandler<NVlH<ox6I>> eventHandler=graphCopied;
				EventHandler<NVlH<ox6I>> eventHandler2;
				do{
					eventHandler2=eventHandler;
					EventHandler<NVlH<ox6I>> value2=(EventHandler<NVlH<ox6I>>)Delegate.Remove(eventHandler2,value);
					eventHandler=Interlocked.CompareExchange(ref graphCopied,value2,eventHandler2);
				}while((object)eventHandler!=eventHandler2);
			}
		}

		protected virtual void c0qT([Fxfb] zaldaNia.Graph.INode original,[Fxfb] zaldaNia.Graph.INode copy) {
			if(nodeCopied!=default){
				nodeCopied(this, new NVlH<zaldaNia.Graph.INode>(original, copy));
			}
		}
		protected virtual void r0qp([Fxfb] WxLX original,[Fxfb] WxLX copy) {
			if(bendCopied!=default){
				bendCopied(this, new NVlH<WxLX>(original, copy));
			}
		}
		protected virtual void x0qX([Fxfb] txO9 original,[Fxfb] txO9 copy) {
			if(edgeCopied!=default){
				edgeCopied(this, new NVlH<txO9>(original, copy));
			}
		}
		protected virtual void B0qD([Fxfb] sxyv original,[Fxfb] sxyv copy) {
			if(labelCopied!=default){
				labelCopied(this, new NVlH<sxyv>(original, copy));
			}
		}
		protected virtual void A0qm([Fxfb] YxZ2 original,[Fxfb] YxZ2 copy) {
			if(portCopied!=default){
				portCopied(this, new NVlH<YxZ2>(original, copy));
			}
		}
		protected virtual void y0qs([Fxfb] ox6I sourceGraph,[Fxfb] ox6I targetGraph) {
			if(graphCopied!=default){
				graphCopied(this, new NVlH<ox6I>(sourceGraph, targetGraph));
			}
		}
		private UVhW cachedTypes=UVhW.All;

		private bool copyHierarchy=true;

		private bool useFoldingState=true;

		private System.EventHandler<NVlH<zaldaNia.Graph.INode>> nodeCopied;

		private System.EventHandler<NVlH<WxLX>> bendCopied;

		private System.EventHandler<NVlH<object>> itemCopied;

		private System.EventHandler<NVlH<txO9>> edgeCopied;

		private System.EventHandler<NVlH<YxZ2>> portCopied;

		private System.EventHandler<NVlH<sxyv>> labelCopied;

		private System.EventHandler<NVlH<ox6I>> graphCopied;

		private UVhW clonedTypes=UVhW.All & ~UVhW.Tags;

		/// <summary>
		/// Compares by reference, so two distinct but equal styles or tags get separate copies.
		/// Hashing still uses GetHashCode, which must stay stable while an item is cached.
		/// </summary>
		private sealed class IdentityComparer:IEqualityComparer<object>{
			bool IEqualityComparer<object>.Equals(object first,object second){
				return first==second;
			}

			public int GetHashCode(object item){
				return item.GetHashCode();
			}
		}

		/// <summary>
		/// Answers every node with one shared value. It is mutated before each group is created, so
		/// it is only correct for the node being created at that moment.
		/// </summary>
		private class FixedExpandedState {
			internal bool Expanded;

			public bool IsExpanded(zaldaNia.Graph.INode node) {
				return Expanded;
			}
		}

		/// <summary>
		/// Available bit flags for selecting the style, parameter and tag objects that are cloned or reused for the copied items.
		/// </summary>
		/// <seealso cref="M3bt.L3R0"/>
		/// <seealso cref="M3bt.l3RB"/>
		[Flags]
		public enum UVhW{
			NodeStyle=1,
			EdgeStyle=2,
			PortStyle=4,
			LabelStyle=8,
			LabelLayoutParameter=16,
			PortLocationParameter=32,
			Tags=64,
			/// <summary>
			/// All is 255 and sets bits beyond those defined here (1 to 64 sum to 127).
			/// </summary>
			All=255,
		}
	}
}
