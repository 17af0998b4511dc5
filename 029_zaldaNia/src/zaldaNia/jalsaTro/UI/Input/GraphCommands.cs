using System.Reflection;
using System.Windows.Input;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Contains commands that may be used for operations on graphs.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public static class GraphCommands
  {
    /// <summary>
    /// Explicit static constructor: all commands exist before any member of the class is used.
    /// </summary>
    static GraphCommands()
    {
      // Each command is named by its string and owned by this type; the name is part of its
      // identity for routing and input bindings.
      SelectItemCommand = CommandFactory.Create("SelectItem", typeof(GraphCommands));
      DeselectItemCommand = CommandFactory.Create("DeselectItem", typeof(GraphCommands));
      ToggleItemSelectionCommand = CommandFactory.Create("ToggleItemSelection", typeof(GraphCommands));
      EditLabelCommand = CommandFactory.Create("EditLabel", typeof(GraphCommands));
      AddLabelCommand = CommandFactory.Create("AddLabel", typeof(GraphCommands));
      GroupSelectionCommand = CommandFactory.Create("GroupSelection", typeof(GraphCommands));
      AdjustGroupNodeSizeCommand = CommandFactory.Create("AdjustGroupNodeSize", typeof(GraphCommands));
      UngroupSelectionCommand = CommandFactory.Create("UngroupSelection", typeof(GraphCommands));
      DeselectAllCommand = CommandFactory.Create("DeselectAll", typeof(GraphCommands));
      ExpandGroupCommand = CommandFactory.Create("ExpandGroup", typeof(GraphCommands));
      CollapseGroupCommand = CommandFactory.Create("CollapseGroup", typeof(GraphCommands));
      EnterGroupCommand = CommandFactory.Create("EnterGroup", typeof(GraphCommands));
      ExitGroupCommand = CommandFactory.Create("ExitGroup", typeof(GraphCommands));
      // The command parameter is the node to toggle; the collapsible node renderer binds it to its
      // button.
      ToggleGroupStateCommand = CommandFactory.Create("ToggleGroupState", typeof(GraphCommands));
      BeginEdgeCreationCommand = CommandFactory.Create("BeginEdgeCreation", typeof(GraphCommands));
    }

    #region Commands

    /// <summary>
    /// A command for selecting an item.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand SelectItemCommand;

    /// <summary>
    /// A command to toggle the selection state of an item.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand ToggleItemSelectionCommand;

    /// <summary>
    /// A command for deselecting an item.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand DeselectItemCommand;

    /// <summary>
    /// A command for displaying an editor control for a label.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand EditLabelCommand;

    /// <summary>
    /// A command for adding a new label.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand AddLabelCommand;

    /// <summary>
    /// A command for grouping the selected items.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand GroupSelectionCommand;

    /// <summary>
    /// A command for adjusting the size of a group node.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand AdjustGroupNodeSizeCommand;

    /// <summary>
    /// A command to un-group the selected items.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand UngroupSelectionCommand;

    /// <summary>
    /// A command for clearing the selection.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand DeselectAllCommand;

    /// <summary>
    /// A command for expanding a group.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand ExpandGroupCommand;

    /// <summary>
    /// Represents a command to collapse a group node.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand CollapseGroupCommand;

    /// <summary>
    /// Represents a command to toggle the expansion state of a group node.
    /// </summary>
    /// <remarks>
    /// The command parameter is the node whose state is toggled.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand ToggleGroupStateCommand;

    /// <summary>
    /// A command for entering a group.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand EnterGroupCommand;

    /// <summary>
    /// A command for exiting a group.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand ExitGroupCommand;

    /// <summary>
    /// A command for initiating edge creation.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand BeginEdgeCreationCommand;

    #endregion
  }
}
