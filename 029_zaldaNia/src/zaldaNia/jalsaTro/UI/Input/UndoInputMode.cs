using System.Windows.Input;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The child mode of the graph editor that undoes and redoes the changes of the graph it edits, through the
  /// undo engine in the graph's lookup, while it is enabled.
  /// </summary>
  public class UndoInputMode : InputModeBase
  {
    /// <summary>Tells whether the undo or redo command can run now.</summary>
    public void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
    {
      UndoEngine engine = GetUndoEngine();
      e.CanExecute = Enabled && engine != null && (e.Command == ApplicationCommands.Redo ? engine.CanRedo() : engine.CanUndo());
      e.Handled = true;
    }

    public void Undo()
    {
      UndoEngine engine = GetUndoEngine();
      if (Enabled && engine != null && engine.CanUndo())
      {
        engine.Undo();
      }
    }

    public void Redo()
    {
      UndoEngine engine = GetUndoEngine();
      if (Enabled && engine != null && engine.CanRedo())
      {
        engine.Redo();
      }
    }

    public bool IsEnabled()
    {
      return Enabled;
    }

    /// <summary>Uninstalls this mode from the context it was installed in.</summary>
    public void Uninstall()
    {
      if (InputModeContext != null)
      {
        Uninstall(InputModeContext);
      }
    }

    private UndoEngine GetUndoEngine()
    {
      IGraph graph = InputModeContext != null ? InputModeContext.GetGraph() : null;
      return graph != null ? graph.Lookup(typeof(UndoEngine)) as UndoEngine : null;
    }
  }
}
