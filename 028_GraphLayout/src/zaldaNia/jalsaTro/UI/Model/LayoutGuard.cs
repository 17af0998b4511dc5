namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Found in a graph's lookup while a layout runs on it: tells whether edges removed from the graph must be handled
    /// during the run (the layout switches it off for its run).
    /// </summary>
    public class LayoutGuard
    {
        public bool MustHandleRemovedEdges { get; set; }
    }
}
