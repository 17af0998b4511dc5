// Stand-in for the completion engine's options of a lookup window (an engine, not rebuilt): its font, colours and the
// session's multiplier.
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupWindowOptions
  {
    public System.Drawing.Font LookupFont { get; set; }

    public LookupWindowRenderOptions RenderOptions { get; set; }

    /// <summary>How many times the session was asked for more items (items that came with the last ask are new).</summary>
    public int Multiplier { get; set; } = 1;
  }
}
