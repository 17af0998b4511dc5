// Stand-in for the completion engine's colours of a lookup window.
using JetBrains.Util.Media;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupWindowRenderOptions
  {
    public System.Drawing.Color ItemForeground { get; set; }

    public JetRgbaColor Background { get; set; }

    public JetRgbaColor Border { get; set; }
  }
}
