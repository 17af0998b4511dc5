namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views.ModuleStatSectionExplorer
{
  /// <summary>
  /// The modules loaded while coverage ran, each with its loads.
  /// </summary>
  public partial class ModuleStatSectionExplorerControl
  {
    public ModuleStatSectionExplorerControl()
    {
      InitializeComponent();
    }
  }
}
