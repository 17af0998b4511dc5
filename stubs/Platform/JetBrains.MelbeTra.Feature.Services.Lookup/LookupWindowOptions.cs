// Stand-in for the completion engine's options of a lookup window (an engine, not rebuilt): its font, colours and the
// session's multiplier.
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupWindowOptions
  {
    public System.Drawing.Font LookupFont { get; set; }

    public LookupWindowRenderOptions RenderOptions { get; set; }
  }
}
