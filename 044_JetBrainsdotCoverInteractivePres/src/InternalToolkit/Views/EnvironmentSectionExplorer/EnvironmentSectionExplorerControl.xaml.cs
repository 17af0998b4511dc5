namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Views.EnvironmentSectionExplorer
{
  /// <summary>
  /// The entries of the snapshot's environment section, by name and value.
  /// </summary>
  public partial class EnvironmentSectionExplorerControl
  {
    public EnvironmentSectionExplorerControl()
    {
      InitializeComponent();
    }
  }
}
