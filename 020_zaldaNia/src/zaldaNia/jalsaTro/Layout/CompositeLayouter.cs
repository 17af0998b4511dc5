using System;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Layout {
    // Wraps a list of layouting algorithms to be executed in sequence.
	public class CompositeLayouter : ILayoutStage {
		internal IList<ILayoutStage> layouters;

		// Initializes a new instance of this class.
		public CompositeLayouter() {
			this.layouters = new List<ILayoutStage>();
		}
        
        // Returns whether every layout algorithm in the sequence can handle the graph.
		public virtual bool CanLayout(LayoutGraph graph) {
			// An empty sequence counts as able to lay out any graph; the loop stops at the first
			// stage that refuses.
			foreach (ILayoutStage layouter in this.layouters) {
				if (layouter.CanLayout(graph)) {
					continue;
				}

				else {
					return false;
				}

			}
			return true;
		}


		// Runs all layout algorithms of the sequence on the graph.
		public virtual void PerformLayout(LayoutGraph graph) {
			if (this.layouters.Count > 0) {
				// Stages run in list order on the same graph, so each one starts from the result
				// of the one before it.
				foreach (ILayoutStage layouter in this.layouters) {
                    layouter.PerformLayout(graph);
				}
			}
		}

		// Appends a layout algorithm to the end of the layout sequence.
		public virtual void AddLayouter(ILayoutStage layouter) {
			// Inserting at Count appends, so stages added later run later.
			this.layouters.Insert(this.layouters.Count, layouter);
		}

		// Appends a collection of layout algorithms to the end of the layout sequence.
		public virtual void AddLayouters(ICollection<ILayoutStage> layouters) {
			foreach(ILayoutStage layouter in layouters) {
				this.layouters.Insert(this.layouters.Count, layouter);
			}
		}

		// Gets or sets the list of layouting algorithms in the layout sequence.
		public virtual IList<ILayoutStage> Layouters {
            get { return this.layouters; }
            // The given list is stored as it is, not copied, so later changes through either
            // reference change the sequence.
            set { this.layouters = value; }
        }

		// Removes all layout algorithms from the layout sequence.
		public virtual void ClearLayouters() {
			this.layouters.Clear();
		}
	}
}
