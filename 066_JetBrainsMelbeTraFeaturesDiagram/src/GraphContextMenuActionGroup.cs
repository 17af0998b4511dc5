namespace JetBrains.MelbeTra.Features.Diagramming {
    /// <summary>
    /// The context menu of the architecture diagram (the group that its wrapper names); its entries are the groups
    /// inserted into it.
    /// </summary>
    [ActionGroup("GraphContextMenu")]
    public class GraphContextMenuActionGroup : IAction {
        public GraphContextMenuActionGroup() {
        }
    }
}
