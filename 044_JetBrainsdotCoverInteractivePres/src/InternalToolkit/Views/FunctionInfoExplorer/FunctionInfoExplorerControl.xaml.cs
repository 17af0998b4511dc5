namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views.FunctionInfoExplorer
{
  /// <summary>
  /// The snapshot's functions, filtered by assembly, name and token, and the details of the one selected.
  /// </summary>
  public partial class FunctionInfoExplorerControl
  {
    public FunctionInfoExplorerControl()
    {
      InitializeComponent();
    }
  }
}
