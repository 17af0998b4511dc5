// Stand-in for the platform's branding of the product's windows, created on demand: the name of the host that runs.
using JetBrains.Application.Parts;

namespace JetBrains.Application.BuildScript.Application
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class WindowBranding : IWindowBranding
  {
    public WindowBranding(HostInfo hostInfo)
    {
      ProductDisplayName = hostInfo.Name;
    }

    public string ProductDisplayName { get; }

    public JetBrains.DataFlow.IProperty<System.Drawing.Icon> WindowIcon { get; } = new JetBrains.DataFlow.Property<System.Drawing.Icon>("WindowIcon");

    public string MakeWindowCaption(string caption) => string.IsNullOrEmpty(caption) ? ProductDisplayName : caption + " - " + ProductDisplayName;
  }
}
