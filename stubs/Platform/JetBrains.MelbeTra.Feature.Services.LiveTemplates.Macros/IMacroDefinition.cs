// Stand-in for the live templates engine's definition of a macro (what fills a template's field; an engine, not
// rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros
{
  public interface IMacroDefinition
  {
    string Description { get; }
  }
}
