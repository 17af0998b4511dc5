using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
	/// Strategy for the computation of <see cref="IlmA.nlpX"/> instances, which geometrically represent
	/// the subtree of a root node.
	/// </summary>
	public abstract class PlG4 : cAUo, System.ICloneable
	{
		/// <summary>
		/// Provides the shapes of the subtrees of the nodes.
		/// </summary>
		internal IDataProvider NlGQ = null;
	
		/// <summary>
		/// Provides the shapes of the nodes.
		/// </summary>
		internal IDataProvider KlGz = null;
	
		/// <summary>
		/// The graph that is currently processed.
		/// </summary>
		[CanBeNull] protected LqyC YlPH;
	
		/// <summary>
		/// Returns the orientation of the given direct descendant of the root node currently being processed.
		/// </summary>
		/// <param name="child">The direct child whose orientation to return.</param>
		/// <returns> the orientation of the given direct child.</returns>
		///<seealso cref="njbw(rAp6, hl3A)"/>
		protected internal abstract hl3A bjby([NotNull] rAp6 child);
	
		[NotNull]
		protected abstract IlmA.nlpX njbw([NotNull] rAp6 localRoot, hl3A p1);

		public PlG4()
		{
		}

		[CanBeNull]
		public virtual SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot)
		{
			return null;
		}
	
		/// <returns>The current shape of the subtree with the given node as root.</returns>
		[CanBeNull]
		protected virtual IlmA.nlpX SjiH([NotNull] rAp6 node)
		{
			return (IlmA.nlpX) NlGQ.Get(node);
		}
	
		/// <returns>The current shape of the given node.</returns>
		[CanBeNull]
		protected virtual IlmA.nlpX Tjbz([NotNull] rAp6 node)
		{
			return (IlmA.nlpX) KlGz.Get(node);
		}

		/// <summary>
		/// Determines orientations for the children of the given localRoot.
		/// </summary>
		///<param name="localRoot">The root of the subtree to find orientations for.</param>
		///<param name="connectorMap">The map that receives the orientations.</param>
		public virtual void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap)
		{
			YlPH = (LqyC) localRoot.Graph;
			try
			{
				for (zaldaNia.Algorithms.Edge ae = localRoot.GApt; ae != null; ae = ae.gAyd)
				{
					rAp6 child = ae.Target;
					sbyte ahx = (sbyte)bjby(child);
					connectorMap.SetInt(child, ahx);
				}
			}
			finally
			{
				YlPH = null;
			}
		}
	
		/// <summary>
		/// Computation of the shape of a subtree.
		/// </summary>
		/// <param name="nodeShapeProvider">Provides shapes for graph nodes that are instances of <see cref="IlmA.nlpX"/>.</param>
		/// <param name="subtreeShapeProvider">Provides shapes for the subtrees of the nodes.</param>
		/// <param name="graph">The graph object that is laid out.</param>
		/// <param name="localRoot">The root of the subtree for which to compute the polygon.</param>
		///<param name="a">The orientation of the subtree in its parent's context.</param>
		[NotNull]
		public virtual IlmA.nlpX njbw([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider, [NotNull] LqyC graph, [NotNull] rAp6 localRoot, hl3A a)
		{
			NlGQ = subtreeShapeProvider;
			KlGz = nodeShapeProvider;
			YlPH = graph;

			try
			{
				return njbw(localRoot, a);
			}
			finally
			{
				NlGQ = null;
				KlGz = null;
				YlPH = null;
			}
		}

		/// <returns>A copy of this strategy.</returns>
		[NotNull]
		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}
}
