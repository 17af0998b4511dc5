using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Utils;

namespace zaldaNia.Controls.Input
{
    /// <summary>
    /// Commands that operate on the graph.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public static class GraphCommands
    {
        #region Selection

        /// <summary>
        /// Command that marks the data item(s) as selected.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand SelectItem = Localization.CreateCommand("SelectItem", typeof(GraphCommands));
        /// <summary>
        /// Command that marks the data item(s) as not selected.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand DeselectItem = Localization.CreateCommand("DeselectItem", typeof(GraphCommands));
        /// <summary>
        /// Command that toggles the selection state of the data item(s).
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ToggleItemSelection = Localization.CreateCommand("ToggleItemSelection", typeof(GraphCommands));
        /// <summary>
        /// Command that begins label editing.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand EditLabel = Localization.CreateCommand("EditLabel", typeof(GraphCommands));
        /// <summary>
        /// Command that begins interactive label creation for a label owner.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand AddLabel = Localization.CreateCommand("AddLabel", typeof(GraphCommands));
        #endregion

        #region Folding

        // GROUPING

        /// <summary>
        /// Command that invokes logic to create or determine the group node to hold the
        /// current selection.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand GroupSelection = Localization.CreateCommand("GroupSelection", typeof(GraphCommands));

        /// <summary>
        /// Command that adjusts the size of a group node.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand AdjustGroupNodeSize = Localization.CreateCommand("AdjustGroupNodeSize", typeof(GraphCommands));

        /// <summary>
        /// Command that ungroups the current selection.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand UngroupSelection = Localization.CreateCommand("UngroupSelection", typeof(GraphCommands));

        /// <summary>
        /// Command that clears the currently selected items.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand DeselectAll = Localization.CreateCommand("DeselectAll", typeof(GraphCommands));

        /// <summary>
        /// Command that puts the parameter node, which must be a group node, into expanded state.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ExpandGroup = Localization.CreateCommand("ExpandGroup", typeof(GraphCommands));

        /// <summary>
        /// Command that puts the parameter node, which must be a group node, into collapsed state.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand CollapseGroup = Localization.CreateCommand("CollapseGroup", typeof(GraphCommands));
        /// <summary>
        /// Command that toggles the state of the parameter node, which must be a group node,
        /// between expanded and collapsed.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ToggleExpansionState = Localization.CreateCommand("ToggleExpansionState", typeof(GraphCommands));
        /// <summary>
        /// Command that enters a group node.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand EnterGroup = Localization.CreateCommand("EnterGroup", typeof(GraphCommands));

        /// <summary>
        /// Command that exits the current group.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ExitGroup = Localization.CreateCommand("ExitGroup", typeof(GraphCommands));
        #endregion
        #region Editing

        /// <summary>
        /// Command that begins interactive edge creation.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand BeginEdgeCreation = Localization.CreateCommand("BeginEdgeCreation", typeof(GraphCommands));

        /// <summary>
        /// Command that duplicates the data item(s).
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand Duplicate = Localization.CreateCommand("Duplicate", typeof(GraphCommands));
        /// <summary>
        /// Command that reverses edges.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ReverseEdge = Localization.CreateCommand("ReverseEdge", typeof(GraphCommands));

        #endregion

        #region Z-Order

        /// <summary>
        /// Command that changes the z-order of the parameter data item(s) one step towards the front.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand Raise = Localization.CreateCommand("Raise", typeof(GraphCommands));
        /// <summary>
        /// Command that changes the z-order of the parameter data item(s) one step towards the back.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand Lower = Localization.CreateCommand("Lower", typeof(GraphCommands));

        /// <summary>
        /// Command that brings the parameter data item(s) to the front.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ToFront = Localization.CreateCommand("ToFront", typeof(GraphCommands));
        /// <summary>
        /// Command that sends the parameter data item(s) to the back.
        /// </summary>
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly RoutedUICommand ToBack = Localization.CreateCommand("ToBack", typeof(GraphCommands));

        #endregion
    }
}
