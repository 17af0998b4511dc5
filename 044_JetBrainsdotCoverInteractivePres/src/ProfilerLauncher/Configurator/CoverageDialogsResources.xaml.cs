/*
 * Merges this XAML resource dictionary into the platform-wide resources when the shell creates the
 * component, so its entries are available to the application's windows.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.UI.Wpf;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator
{
  [ShellComponent(Requirement = InstantiationRequirement.Application)]
  public partial class CoverageDialogsResources
  {
    public CoverageDialogsResources(IPlatformResourceDictionary resources)
    {
      // Loads the dictionary's entries before it is merged.
      InitializeComponent();
      resources.PlatformResources.MergedDictionaries.Add(this);
    }
  }
}
