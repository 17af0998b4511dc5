// Stand-in for the live templates engine's choice of the file name of a file template's section (an engine, not
// rebuilt).
namespace JetBrains.MelbeTra.LiveTemplates.FileTemplates
{
  public interface ISectionFilenameSelector
  {
  }
}
