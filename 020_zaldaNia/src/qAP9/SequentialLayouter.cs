using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Init;
using zaldaNia.Layout;

// <summary>
// Executes multiple layout algorithms in a row.
// </summary>
namespace qAP9
{
    public class SequentialLayouter : jAYF
    {
        public SequentialLayouter()
        {
            this.layouters = new List<jAYF>();
        }

        // <summary>
        // Applies all layout algorithms in the combination sequentially.
        // Param: graph the graph where the layout should take place
        // </summary>
        public virtual void ApplyLayout([NotNull] LqyC graph)
        {
            if (this.layouters.Count > 0)
            {
                foreach (jAYF layrner in this.layouters)
                {
                    layrner.ApplyLayout(graph);
                }
            }
        }


        // <summary>
        // Adds a layout algorithm at the end of the combination.
        // Param: layouter the layout algorithm to be added
        // </summary>
        public virtual void AppendLayouter([NotNull] jAYF layouter)
        {
            this.layouters.Insert(this.layouters.Count, layouter);
        }


        // <summary>
        // Adds a collection of layout algorithms at the end of the combination.
        // Param: layouters the layout algorithms to be added
        // </summary>
        public virtual void AppendLayouters([NotNull] ICollection<jAYF> layouters)
        {
            foreach (jAYF lay in layouters)
            {
                this.layouters.Insert(this.layouters.Count, lay);
            }
        }


        // <summary>
        // Collection of layout algorithms to be executed in order.
        // </summary>
        [NotNull]
        public virtual IList<jAYF> Layouters
        {
            get { return this.layouters; }
            set { this.layouters = value; }
        }


        // <summary>
        // Removes all algorithms from the combination.
        // </summary>
        public virtual void ClearLayouters()
        {
            this.layouters.Clear();
        }

        internal IList<jAYF> layouters;
    }
}
