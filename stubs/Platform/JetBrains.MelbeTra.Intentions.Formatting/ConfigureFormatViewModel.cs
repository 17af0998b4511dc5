// Stand-in for the language engine's view model of the dialog that configures the formatting settings (an engine, not
// rebuilt): its commands to cancel, save, or save into comments of the file, and the commit of the settings edited.
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public class ConfigureFormatViewModel
  {
    public ConfigureFormatViewModel(ISolution solution, IConfigureFormatContext context)
    {
      Solution = solution;
      Context = context;
    }

    public ISolution Solution { get; }

    public IConfigureFormatContext Context { get; }

    /// <summary>Whether the settings could be read for the context; the dialog isn't shown otherwise.</summary>
    public bool InitializedOk { get; protected set; } = true;

    public Signal<object> CancelCommand { get; } = new Signal<object>("ConfigureFormatViewModel.CancelCommand");

    public Signal<object> SaveCommand { get; } = new Signal<object>("ConfigureFormatViewModel.SaveCommand");

    public Signal<object> SaveToCommentsCommand { get; } = new Signal<object>("ConfigureFormatViewModel.SaveToCommentsCommand");

    /// <summary>Writes the settings edited; the error to show, or null.</summary>
    public virtual string Commit() => null;
  }
}
