/*
 * Binds the Open, Save and SaveAs commands to the control and reads or writes its graph as
 * GraphML. The command handlers check FileOperationsEnabled, put the looked-up WaitInputMode into
 * waiting when its controller can be acquired, and then show the file dialogs. Reading and writing
 * go through a GraphMLIOHandler found on the control, then on the graph, then through the service
 * registry. The two dialogs are created on first use and share file names: an opened file's name
 * is copied to the save dialog, and Save writes to the last saved or opened name before it falls
 * back to the dialog. Every load ends by fitting the view to the content and clearing the undo
 * history.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Licensing;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using Window = System.Windows.Window;

namespace zaldaNia.jalsaTro.UI
{
  public partial class GraphControl
  {
    /// <summary>
    /// Created on first use by CreateOpenFileDialog. After a successful open, its FileName is also
    /// SaveToCurrentFile's second choice.
    /// </summary>
    private OpenFileDialog openFileDialog;
    /// <summary>
    /// Created on first use by CreateSaveFileDialog. Its FileName is SaveToCurrentFile's first
    /// choice, and it is set to the name of each file loaded through the open dialog.
    /// </summary>
    private SaveFileDialog saveFileDialog;

    /// <summary>
    /// Class-level bindings make every GraphControl handle these commands. Save and SaveAs share
    /// one handler, which tells them apart by e.Command.
    /// </summary>
    static partial void RegisterFileCommands()
    {
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Open, OnOpenExecuted, CanExecuteFileCommand));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Save, OnSaveExecuted, CanExecuteFileCommand));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.SaveAs, OnSaveExecuted, CanExecuteFileCommand));
    }

    #region File operations

    /// <summary>
    /// Enables the commands only for a GraphControl with file operations on. In any other case the
    /// event is left unhandled, so routing can go on asking elsewhere.
    /// </summary>
    private static void CanExecuteFileCommand(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.FileOperationsEnabled)
      {
        e.CanExecute = true;
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    private static void OnOpenExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.OpenFile();
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    private void OpenFile()
    {
      if (!FileOperationsEnabled)
      {
        return;
      }
      // The wait mode is set to waiting only if it is not already waiting and its controller can
      // be acquired. The finally block clears Waiting whenever a wait mode exists.
      var waitMode = Lookup(typeof(WaitInputMode)) as WaitInputMode;
      if (waitMode != null && !waitMode.Waiting && waitMode.Controller != null && waitMode.Controller.CanAcquire())
      {
        waitMode.Waiting = true;
      }
      try
      {
        ShowOpenFileDialog();
      }
      finally
      {
        if (waitMode != null)
        {
          waitMode.Waiting = false;
        }
      }
    }

    /// <summary>
    /// Returns true only when the user confirms the dialog and the graph loads. A failed load is
    /// written to the console, shown in an error box, and gives false. If CreateOpenFileDialog
    /// returns null, the result is false, and creation is tried again on the next call.
    /// </summary>
    public virtual bool ShowOpenFileDialog()
    {
      if (openFileDialog == null)
      {
        openFileDialog = CreateOpenFileDialog();
      }
      if (openFileDialog == null)
      {
        return false;
      }
      if (openFileDialog.ShowDialog() == true)
      {
        try
        {
          LoadGraph(openFileDialog.FileName);
          if (saveFileDialog != null)
          {
            // Keeps the save dialog's name in step with the loaded file, so a later Save writes
            // back to that file.
            saveFileDialog.FileName = openFileDialog.FileName;
          }
          return true;
        }
        catch (Exception exception)
        {
          Console.WriteLine(exception);
          ShowErrorMessage(CommandFactory.GetString("OpenFileFailed.Message"), CommandFactory.GetString("OpenFileFailed.Caption"));
        }
      }
      return false;
    }

    private void ShowErrorMessage(string message, string caption)
    {
      Window owner = MessageBoxOwner;
      if (owner != null)
      {
        MessageBox.Show(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        return;
      }
      MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
    }

    /// <summary>
    /// The owner is the window that contains the control, else the application's main window. It is
    /// null when there is no Application, and the box is then shown without an owner.
    /// </summary>
    [CanBeNull]
    private Window MessageBoxOwner
    {
      get
      {
        Window window = Window.GetWindow(this);
        if (window == null)
        {
          if (Application.Current == null)
          {
            return null;
          }
          window = Application.Current.MainWindow;
        }
        return window;
      }
    }

    private static void OnSaveExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.SaveFile(e);
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    /// <summary>
    /// Uses the same wait handling as OpenFile. Save writes to the current file, while SaveAs
    /// always asks for a name.
    /// </summary>
    private void SaveFile(ExecutedRoutedEventArgs e)
    {
      if (!FileOperationsEnabled)
      {
        return;
      }
      var waitMode = Lookup(typeof(WaitInputMode)) as WaitInputMode;
      if (waitMode != null && !waitMode.Waiting && waitMode.Controller != null && waitMode.Controller.CanAcquire())
      {
        waitMode.Waiting = true;
      }
      try
      {
        if (e.Command == ApplicationCommands.Save)
        {
          SaveToCurrentFile();
        }
        else if (e.Command == ApplicationCommands.SaveAs)
        {
          ShowSaveFileDialog();
        }
      }
      finally
      {
        if (waitMode != null)
        {
          waitMode.Waiting = false;
        }
      }
    }

    /// <summary>
    /// Takes the file name from the save dialog first, then from the open dialog. For example,
    /// after opening a.graphml with no save dialog yet, it writes a.graphml. With no name at all,
    /// it shows the save dialog instead. A write failure shows the exception text and returns false
    /// without showing the dialog.
    /// </summary>
    public virtual bool SaveToCurrentFile()
    {
      try
      {
        string fileName = null;
        if (saveFileDialog != null && !string.IsNullOrEmpty(saveFileDialog.FileName))
        {
          fileName = saveFileDialog.FileName;
        }
        if (fileName == null && openFileDialog != null && !string.IsNullOrEmpty(openFileDialog.FileName))
        {
          fileName = openFileDialog.FileName;
        }
        if (!string.IsNullOrEmpty(fileName))
        {
          SaveGraph(fileName);
          return true;
        }
      }
      catch (Exception exception)
      {
        Console.WriteLine(exception);
        ShowErrorMessage(CommandFactory.GetString("SaveFileFailed.Message") + ": " + exception.Message, CommandFactory.GetString("SaveFileFailed.Caption"));
        return false;
      }
      return ShowSaveFileDialog();
    }

    /// <summary>
    /// Returns true only after the dialog is confirmed and the write succeeds. A cancel gives
    /// false. Any exception from creating the dialog, showing it or writing also gives false, after
    /// an error message.
    /// </summary>
    public virtual bool ShowSaveFileDialog()
    {
      try
      {
        if (saveFileDialog == null)
        {
          saveFileDialog = CreateSaveFileDialog();
        }
        if (saveFileDialog != null && saveFileDialog.ShowDialog() == true)
        {
          SaveGraph(saveFileDialog.FileName);
          return true;
        }
      }
      catch (Exception exception)
      {
        Console.WriteLine(exception);
        ShowErrorMessage(CommandFactory.GetString("SaveFileFailed.Message") + ": " + exception.Message, CommandFactory.GetString("SaveFileFailed.Caption"));
      }
      return false;
    }

    protected virtual OpenFileDialog CreateOpenFileDialog()
    {
      return new OpenFileDialog { Filter = CommandFactory.GetString("GraphControl.OpenFileDialog.Filter") };
    }

    protected virtual SaveFileDialog CreateSaveFileDialog()
    {
      return new SaveFileDialog
      {
        DefaultExt = CommandFactory.GetString("GraphControl.SaveFileDialog.DefaultExt"),
        Filter = CommandFactory.GetString("GraphControl.SaveFileDialog.Filter")
      };
    }

    #endregion

    #region GraphML input and output

    public virtual void SaveGraph(Stream stream)
    {
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Write(Graph, stream);
    }

    /// <summary>
    /// The handler registered in the control's lookup wins over the graph's. With neither, a new
    /// handler comes from the service registry's factory.
    /// </summary>
    [NotNull]
    protected virtual GraphMLIOHandler CreateGraphMLHandler()
    {
      return LookupExtensions.Get<GraphMLIOHandler>(this) ?? LookupExtensions.Get<GraphMLIOHandler>(Graph) ?? ServiceRegistry.h().GetGraphMLIOHandlerFactory().Invoke();
    }

    public virtual void SaveGraph(string fileName)
    {
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Write(Graph, fileName);
    }

    public virtual void SaveGraph(TextWriter writer)
    {
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Write(Graph, writer);
    }

    /// <summary>
    /// Unlike the other overloads, this one clears the graph before reading. The file is read by
    /// its full path.
    /// </summary>
    public virtual void LoadGraph(FileInfo fileInfo)
    {
      GraphExtensions.Clear(Graph);
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Read(Graph, fileInfo.FullName);
      FitContent6();
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.Clear();
      }
    }

    /// <summary>
    /// Reads into the current graph without clearing it first. It then fits the view to the content
    /// and clears the undo history, so nothing from before the load can be undone. The stream and
    /// reader overloads do the same.
    /// </summary>
    public virtual void LoadGraph(string filename)
    {
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Read(Graph, filename);
      FitContent6();
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.Clear();
      }
    }

    public virtual void LoadGraph(Stream stream)
    {
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Read(Graph, stream);
      FitContent6();
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.Clear();
      }
    }

    public virtual void LoadGraph(TextReader reader)
    {
      GraphMLIOHandler handler = CreateGraphMLHandler();
      handler.Read(Graph, reader);
      FitContent6();
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null)
      {
        undoEngine.Clear();
      }
    }

    #endregion
  }
}
