// Stand-in for the platform's discovery of the products installed beside the running one: a product is installed when
// its host folder, named after it, lies in the folder of the running product's assemblies.
using System.IO;
using JetBrains.Util;

namespace JetBrains.Application.Install.Installable
{
  public class InstalledProductsDiscoveryComponent
  {
    /// <summary>The host folder of the installed product of the name; null when it is not installed.</summary>
    public FileSystemPath GetInstalledHostFolder(string productName)
    {
      var folder = Path.Combine(Path.GetDirectoryName(typeof(InstalledProductsDiscoveryComponent).Assembly.Location), productName);
      return Directory.Exists(folder) ? FileSystemPath.Parse(folder) : null;
    }
  }
}
