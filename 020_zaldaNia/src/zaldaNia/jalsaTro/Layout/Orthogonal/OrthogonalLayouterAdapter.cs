using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Labeling;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// An orthogonal layout algorithm that delegates the main layout phase to an <see cref="OrthogonalLayouterCore"/>.
	/// </summary>
	public class OrthogonalLayouterAdapter : LayoutStage
	{
		OrthogonalLayouterCore gridLayouter;
		double layoutQuality;
		
		bool considerEdgeLabels;
		bool considerNodeLabels;
		
		ILayouter labelLayoutTranslator;
		SegmentLengthSettings edgeLayoutDescriptor;

		/// <summary>
		/// Creates an instance of OrthogonalLayouterAdapter.
		/// </summary>
		public OrthogonalLayouterAdapter()
		{
			// Created first because the following lines read its parallel-edge and component
			// settings to initialise this stage.
			gridLayouter = new OrthogonalLayouterCore();
            // This translator also places self-loop edge labels after the normal label
            // translation.
            labelLayoutTranslator = new SelfLoopLabelTranslator();
			this.GroupingEnabled = false;

            ParallelEdgeLayouterEnabled = gridLayouter.ParallelEdgeLayouterEnabled;
            this.ComponentLayouter = gridLayouter.ComponentLayouter;
            ComponentLayouterEnabled = gridLayouter.ComponentLayouterEnabled;

            // Goes through the setter so the core's flip and sew-up options match the default
            // quality of 1.
            LayoutQuality = 1;

            OrientationStage = new PartitionOrientationLayouter { ConsiderEdgeLabels = false };
		}

		/// <summary>
		/// Gets / sets whether drawing optimization should be performed after the main layout phase.
		/// </summary>
		public virtual bool PostprocessingEnabled
		{
			get
			{ 
				return gridLayouter.IsPostprocessingEnabled(); 
			}
			set 
			{
				gridLayouter.SetPostprocessingEnabled(value);
			}
		}

        /// <summary>
        /// Creates a default segment length settings instance
        /// </summary>
        /// <returns>a new instance of <see cref="SegmentLengthSettings"/></returns>
        protected virtual SegmentLengthSettings CreateSegmentLengths()
        {
            return new SegmentLengthSettings();
        }


        /// <summary>
        /// Returns the configured <see cref="SegmentLengthSettings"/>, used as the default settings for this <see cref="OrthogonalLayouterAdapter"/>.
        /// </summary>
        /// <remarks>
        /// The <see cref="SegmentLengthSettings"/>-configuration for individual edges may differ from this layouter configuration,
        /// because the <see cref="EdgeLayoutDescriptorDpKey"/> can be used to specify individual <see cref="SegmentLengthSettings"/> for an edge.
        /// </remarks>
        /// <seealso cref="EdgeLayoutDescriptorDpKey"/>
        public virtual SegmentLengthSettings SegmentLengths
        {
            get {
                // Created lazily through the overridable factory; the setter rejects null, so this
                // getter never returns null.
                if(edgeLayoutDescriptor == null) 
                {
                    edgeLayoutDescriptor = CreateSegmentLengths(); 
                }
                return edgeLayoutDescriptor;
            }
            set {
                if(value == null)
                {
                    throw new ArgumentNullException();
                }
                edgeLayoutDescriptor = value; 
            }
        }
		
		/// <summary>
		/// Gets / sets whether node labels will be considered for the computation.
		/// </summary>
		/// <exception cref="InvalidOperationException"> 
		/// when getting this property while node labels shall be considered and 
		/// no <see cref="LabelLayoutTranslator"/> is registered as label layouter.
		/// </exception>
		public virtual bool ConsiderNodeLabels
		{
			get 
			{
				// When a LabelLayoutTranslator is registered its flag is the answer, not the
				// stored field.
				ILayouter t = LabelLayouter;
				if (t is LabelLayoutTranslator) 
				{
					return ((LabelLayoutTranslator)t).TranslateNodeLabels;
				}
				// The field says labels are wanted but no translator is present to handle them.
				if (considerNodeLabels) 
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set 
			{
				considerNodeLabels = value;
				// Re-applies the edge-label setter, which is where the translator is installed and
				// both label flags are pushed to it.
				IntegratedEdgeLabeling = this.considerEdgeLabels;
			}
		}


		/// <summary>
		/// Gets / sets whether edge labels should be considered in the computation.
		/// </summary>
		/// <exception cref="InvalidOperationException"> 
		/// when getting this property while edge labels shall be considered and 
		/// no <see cref="LabelLayoutTranslator"/> is registered as label layouter.
		/// </exception>
		public virtual bool IntegratedEdgeLabeling
		{
			get 
			{
				ILayouter t = LabelLayouter;
				if (t is LabelLayoutTranslator) 
				{
					// Reports true only when edge labels are both translated and written back.
					if (!((LabelLayoutTranslator)t).TranslateEdgeLabels) 
					{
						return false;
					}
					return ((LabelLayoutTranslator)t).WriteBackEdgeLabels;
				}
				if (this.considerEdgeLabels)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set 
			{
				considerEdgeLabels = value;
				// Either label kind being wanted installs the same translator with both flags;
				// only when neither is wanted is label layout switched off.
				if (this.considerEdgeLabels) 
				{
					LabelLayouter = labelLayoutTranslator;
					if (LabelLayouter is LabelLayoutTranslator) 
					{
						((LabelLayoutTranslator)LabelLayouter).TranslateEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).WriteBackEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).TranslateNodeLabels = considerNodeLabels;
					}
					LabelLayouterEnabled = true;
				} 
				else if (this.considerNodeLabels) 
				{
					LabelLayouter = labelLayoutTranslator;
					if (LabelLayouter is LabelLayoutTranslator) 
					{
						((LabelLayoutTranslator)LabelLayouter).TranslateEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).WriteBackEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).TranslateNodeLabels = considerNodeLabels;
					}
					LabelLayouterEnabled = true;
				} 
				else 
				{
					if (LabelLayouter is LabelLayoutTranslator) 
					{
						((LabelLayoutTranslator)LabelLayouter).TranslateEdgeLabels = false;
						((LabelLayoutTranslator)LabelLayouter).WriteBackEdgeLabels = false;
						((LabelLayoutTranslator)LabelLayouter).TranslateNodeLabels = false;
					}
					LabelLayouterEnabled = false;
				}
			}
		}
		
		/// <summary>
		/// Gets / sets the parameter for defining how much costs shall be invested in layout improvements.
		/// </summary>
		/// <remarks>1.0 by default.</remarks>
		public virtual double LayoutQuality
		{
			get 
			{
				return layoutQuality;
			}
			set 
			{
				// Thresholds: at 0.5 or more both flip and sew-up run, from 0.2 up only sew-up,
				// below 0.2 neither.
				gridLayouter.SetFlipLayout(value >= 0.5);
				gridLayouter.SetSewUpLayout(value >= 0.2);
				this.layoutQuality = value;
			}
		}
		
		/// <summary>
		/// Gets / sets the grid size used for the layout.
		/// </summary>
		public virtual int Grid
		{
			get
			{
				return gridLayouter.GetGridSpacing();
			}
			set
			{
                gridLayouter.SetGridSpacing(value);
			}
		}

        /// <inheritdoc />
        public override ILayouter ComponentLayouter
        {
            set
            {
                base.ComponentLayouter = value;
            }
        }

        /// <inheritdoc />
		public override bool CanLayout(LayoutGraph graph)
		{
			return gridLayouter.CanLayout(graph);
		}

        /// <inheritdoc />
		public override void DoLayout(LayoutGraph graph)
        {
            // The settings and component layouter are handed over on every run, so changes made
            // after construction take effect.
            gridLayouter.SetSegmentLengths(SegmentLengths);
            gridLayouter.ComponentLayouter = ComponentLayouter;
            gridLayouter.DoLayout(graph);
		}
		
        /// <inheritdoc />
		public override void PrepareLayout(LayoutGraph graph)
		{
			// Component placement uses the grid both as grid and as spacing, and makes room for
			// labels when either label option is on.
			if (this.ComponentLayouter is ComponentLayouter)
			{
				ComponentLayouter componentLayouter = (ComponentLayouter)this.ComponentLayouter;
				componentLayouter.GridSpacing = Grid;
				componentLayouter.ComponentSpacing = Grid;
				// These getters throw if a label option is on but no LabelLayoutTranslator is
				// registered.
				componentLayouter.ConsiderLabels = ConsiderNodeLabels || IntegratedEdgeLabeling;
			}
			base.PrepareLayout(graph);
		}

		/// <summary>
		/// Key to register additional <see cref="SegmentLengthSettings"/> instances on edges.
		/// </summary>
		/// <remarks>
		/// Instances registered this way will be used to
		/// specify the segment lengths of each <see cref="Edge"/>,
		/// instead of the default settings specified in <see cref="SegmentLengths"/>.
		/// </remarks>
		public static readonly object EdgeLayoutDescriptorDpKey = OrthogonalLayouter.EdgeLayoutDescriptorDpKey;

        internal class SelfLoopLabelTranslator : LabelLayoutTranslator
        {
            /// <inheritdoc/>
            public override void PerformLayout(LayoutGraph graph)
            {
                base.PerformLayout(graph);
                if (TranslateEdgeLabels)
                {
                    // Self-loop labels are placed only when a core layouter ran; the empty first
                    // list means no other labels are given to the labeler.
                    if (CoreLayouter != null)
                    {
                        DoublyLinkedList selfLoopLabels = new DoublyLinkedList();
                        for (IEdgeCursor edges = graph.CreateEdgeCursor(); edges.Ok; edges.Next())
                        {
                            Edge selfLoop = edges.Edge;
                            if (selfLoop.SelfLoop)
                            {
                                ILabelLayout[] labels = graph.GetEdgeLabelLayout(selfLoop);
                                for (int i = 0; i < labels.Length; i++)
                                {
                                    selfLoopLabels.Add(labels[i]);
                                }
                            }
                        }
                        new ConflictGraphLabeler().Label(graph, new DoublyLinkedList(), selfLoopLabels);
                    }
                }
            }

            /// <inheritdoc/>
            public override bool CanFixedLabelsAffectLayout(LayoutGraph graph)
            {
                // Always reports that fixed labels can change the layout.
                return true;
            }
		}
	}
}
