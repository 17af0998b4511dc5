// Stand-in for the platform's culture that the application shows its strings in.
using System.Reflection;
using System.Resources;

namespace JetBrains.Application.I18n
{
  public sealed class CultureContext
  {
    /// <summary>The manager of the assembly's resources of that name.</summary>
    public JetResourceManager CreateResourceManager(string baseName, Assembly assembly) => new JetResourceManager(new ResourceManager(baseName, assembly));
  }
}
