// Stand-in for the installer's record of an installed product (host): its name to show and, when the record has it, its
// host description. The stand-in's installations carry no host description.
using JetBrains.Application.BuildScript.Application;

namespace JetBrains.Application.BuildScript.Install
{
  public class InstalledHostDescription
  {
    public InstalledHostDescription(string presentableName, HostInfo hostInfo)
    {
      PresentableName = presentableName;
      HostInfo = hostInfo;
    }

    public string PresentableName { get; }

    public HostInfo HostInfo { get; }
  }
}
