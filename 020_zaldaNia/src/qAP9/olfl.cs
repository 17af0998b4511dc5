namespace qAP9
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Layering strategy that layers every component of the graph on its own and merges the
	/// layered components into a single sequence of layers.
	/// </summary>
	public class olfl : UqAo
	{
		private UqAo singleComponentLayerer;
		private qlng layerMerger;
		private IComparer<Object> nodeSequencer;

		/// <summary>
		/// Creates a new instance of <see cref="olfl"/> with default configuration.
		/// </summary>
		public olfl([NotNull] UqAo singleComponentLayerer) : this(singleComponentLayerer, new nlnd(), null)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="olfl"/> with layered components merger and component comparator.
		/// </summary>
		/// <param name="singleComponentLayerer">
		/// the algorithm for single layered node sets
		/// </param>
		/// <param name="merger">
		/// the algorithm merging the layered components
		/// </param>
		/// <param name="componentComparator">
		/// A comparator that orders the node lists of the components; may be null.
		/// </param>
		public olfl([NotNull] UqAo singleComponentLayerer, [NotNull] qlng merger, [CanBeNull] IComparer<Object> componentComparator)
		{
			if (singleComponentLayerer == null || merger == null)
			{
				throw new System.ArgumentException("Single component layerer and merger instance must not be null");
			}
			this.nodeSequencer = componentComparator;
			this.layerMerger = merger;
			this.singleComponentLayerer = singleComponentLayerer;
		}

		public virtual void qjrj(LqyC graph, TVhJ layers, pVhg layeringData)
		{
			UqAo singleComponentLayerer = this.XY3j;
			qlng layerMerger = this.oYm7;
			NqCc componentIndex = graph.IjbT();
			try
			{
				int componentCount = AhRC.qhRt(graph, componentIndex);
				if (componentCount == 1)
				{
					// a single component, i.e. a valid layering is achieved by calling the single component layerer...
					singleComponentLayerer.qjrj(graph, layers, layeringData);
					return;
				}
				Cqsf[] nodeSequences = new Cqsf[componentCount];
				for (int i = 0; i < nodeSequences.Length; i++)
				{
					nodeSequences[i] = new Cqsf();
				}

				// split the nodes of the graph into node lists for the particular components...
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N())
				{
					nodeSequences[componentIndex.GetInt(nodeCursor.qjnJ)].Add(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
				// sort node lists if a comparator is present...
				SYmN(nodeSequences, componentIndex);
				// apply single component layering on every partial graph...
				// while merging the calculated components to a whole sequence of layers...
				GhOA componentHider = new GhOA(graph, componentIndex); // create a new instance for every main graph
				for (int i = 0; i < componentCount; i++)
				{
					object component = componentIndex.Get(nodeSequences[i].CqsZ());
					componentHider.OY6v(component);
					TVhJ componentLayers = layers.DjgZ();
					singleComponentLayerer.qjrj(graph, componentLayers, layeringData);
					// merge the result ...
					layerMerger.wY3D(graph, layeringData, componentLayers, layers);
				}
				componentHider.xY6i();
			}
			finally
			{
				graph.Djb6(componentIndex);
			}
		}

		/// <summary>
		/// Called after precomputing all component node sequences. Custom implementations can sort the sequences appropriately.
		/// </summary>
		protected virtual void SYmN([NotNull] Cqsf[] nodeLists, [NotNull] IDataProvider componentIndexProvider)
		{
			IComparer<Object> nodeSequencer = this.qYmd;
			if (nodeSequencer != null)
			{
				Mqfm.a(nodeLists, nodeSequencer);
			}
		}

		/// <summary>
		/// Gets or sets the algorithm that layers a single component.
		/// </summary>
		/// <value>
		/// the algorithm that layers a single component.
		/// </value>
		/// <exception cref="ArgumentException">
		/// if <paramref name="value" /> is null.
		/// </exception>
		[NotNull]
		public virtual UqAo XY3j
		{
			get
			{
				return singleComponentLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("SingleComponentLayerer must not be null");
				}
				this.singleComponentLayerer = value;
			}
		}

		/// <summary>
		/// Gets or sets the algorithm for merging the sequence of calculated layered node sets of the single components.
		/// </summary>
		/// <value>
		/// the algorithm for merging the sequence of calculated layered node sets of the single components.
		/// </value>
		/// <exception cref="ArgumentException">
		/// if <paramref name="value" /> is null.
		/// </exception>
		[NotNull]
		public virtual qlng oYm7
		{
			get
			{
				return layerMerger;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("LayeredComponentsMerger must not be null");
				}
				this.layerMerger = value;
			}
		}

		/// <summary>
		/// Gets or sets the comparator that defines the ordering of the node lists of the components.
		/// <para>
		/// If no comparator is set, the node lists are not sorted.
		/// </para>
		/// </summary>
		/// <value>
		/// the comparator that defines the ordering of the node lists of the components.
		/// </value>
		[CanBeNull]
		public virtual IComparer<Object> qYmd
		{
			get
			{
				return nodeSequencer;
			}
			set
			{
				this.nodeSequencer = value;
			}
		}
	}
}
