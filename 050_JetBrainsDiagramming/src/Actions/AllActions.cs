
/*
 * Defines the diagram's undo, redo and PNG export actions, plus two action groups whose
 * constructors take those actions. Each action reads the diagram descriptor from the data context
 * through DefaultPlatformGraphViewer.DiagramDescriptor. Update reports whether the action is
 * available, and Execute looks the descriptor up again before passing the work to its
 * JalsaTroWrapper.
 */
namespace JetBrains.Diagramming.Actions
{
  public class AllActions
  {
    [ActionGroup("BaseDiagramContextMenu", ActionGroupInsertStyles.Embedded)]
    public class BaseDiagramContextMenuActionGroup : IAction
    {
      /// <summary>
      /// The constructor takes the three "show only" actions and stores none of them.
      /// </summary>
      public BaseDiagramContextMenuActionGroup(
        ShowOnlyThisNodeAction showOnlyTheseAction,
        ShowOnlyThisAndReferencedAction refenced,
        ShowOnlyThisAndDependentAction dependent)
      {
      }
    }
  }

  [ActionGroup("BaseDiagramToolbar", ActionGroupInsertStyles.Separated, Text = "BaseDiagramToolbar", Id = 6348)]
  public class BaseDiagramToolbar : IAction
  {
    /// <summary>
    /// Takes the undo, redo and export actions and keeps no reference to them.
    /// </summary>
    public BaseDiagramToolbar(
      UndoActionHandler undo,
      RedoActionHandler redo,
      ExportToPictureAction exportToPictureAction)
    {
    }
  }

  [Action("Export To PNG...", Id = 2552, Icon = typeof(Export))]
public class ExportToPictureAction : IExecutableAction
{
  /// <summary>
  /// Returns true only when the context holds a diagram descriptor; presentation and nextUpdate are
  /// left untouched.
  /// </summary>
  public bool Update(JetBrains.Application.DataContext.IDataContext context, JetBrains.Application.UI.Actions.ActionPresentation presentation, JetBrains.Application.UI.Actions.DelegateUpdate nextUpdate)
  {
    var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor);

    return diagramDescriptor != null;
  }

  public void Execute(JetBrains.Application.DataContext.IDataContext context, JetBrains.Application.UI.Actions.DelegateExecute nextExecute)
  {
    var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor);
    // Execute repeats the check and quietly does nothing when no diagram is in the context.
    if (diagramDescriptor == null)
      return;

    using var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
    saveFileDialog.OverwritePrompt = true;
    string fileName = "Dependencies Graph";
    // Formatting with "{0}" leaves the name unchanged, so the dialog proposes "Dependencies Graph"
    // and DefaultExt supplies ".png" when the user types no extension.
    saveFileDialog.FileName = string.Format("{0}", fileName);
    saveFileDialog.DefaultExt = "png";
    saveFileDialog.Filter = "Architecture Graph (*.png)|*.png";
    saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
    // Cancel, or any result other than OK, leaves without writing a file.
    if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
      return;
    var fileToSave = JetBrains.Util.FileSystemPath.TryParse(saveFileDialog.FileName);
    // An empty path from TryParse stops the export instead of passing an unusable path on.
    if (fileToSave.IsEmpty)
      return;
    diagramDescriptor.JalsaTroWrapper.ExportToPng(fileToSave);
  }
}

[Action("RedoGraph", "Redo (Ctrl+Y)", Id=2556, Icon = typeof(Redo))]
public class RedoActionHandler : IExecutableAction
{
  public bool Update(JetBrains.Application.DataContext.IDataContext context, JetBrains.Application.UI.Actions.ActionPresentation presentation, JetBrains.Application.UI.Actions.DelegateUpdate nextUpdate)
  {
    var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor);

    // Redo is enabled only while the descriptor's UndoHelper reports CanRedo.
    return diagramDescriptor != null && diagramDescriptor.UndoHelper.CanRedo;
  }

  public void Execute(JetBrains.Application.DataContext.IDataContext context, JetBrains.Application.UI.Actions.DelegateExecute nextExecute)
  {
    var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor);
    if (diagramDescriptor == null)
      return;
    // Redo is not done here; the action fires the wrapper's RedoEvent, and the handlers of that
    // event do the work.
    diagramDescriptor.JalsaTroWrapper.RedoEvent.FireIncoming();
  }
}

[Action("UndoGraph", "Undo (Ctrl+Z)", Id=2555, Icon = typeof(Undo))]
public class UndoActionHandler : IExecutableAction
{
  public bool Update(JetBrains.Application.DataContext.IDataContext context, JetBrains.Application.UI.Actions.ActionPresentation presentation, JetBrains.Application.UI.Actions.DelegateUpdate nextUpdate)
  {
    var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor);

    // Undo is enabled only while UndoHelper reports CanUndo.
    return diagramDescriptor != null && diagramDescriptor.UndoHelper.CanUndo;
  }

  public void Execute(JetBrains.Application.DataContext.IDataContext context, JetBrains.Application.UI.Actions.DelegateExecute nextExecute)
  {
    var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor);
    if (diagramDescriptor == null)
      return;

    // Like redo, this fires the wrapper's UndoEvent and relies on its handlers.
    diagramDescriptor.JalsaTroWrapper.UndoEvent.FireIncoming();
  }
}
}
