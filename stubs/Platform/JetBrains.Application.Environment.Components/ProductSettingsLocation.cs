// Stand-in for the platform's place of the product's own settings, created as a component; the parts only take it.
using JetBrains.Application.BuildScript.Application;

namespace JetBrains.Application.Environment.Components
{
  [ShellComponent]
  public class ProductSettingsLocation
  {
    public ProductSettingsLocation(HostInfo hostInfo)
    {
    }
  }
}
