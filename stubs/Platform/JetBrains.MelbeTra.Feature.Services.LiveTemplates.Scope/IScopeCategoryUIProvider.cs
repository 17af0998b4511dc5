// Stand-in for the live templates engine's provider of the UI of a category of scopes (an engine, not rebuilt): the
// main point of its category.
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  public interface IScopeCategoryUIProvider
  {
    TemplateScopePoint MainPoint { get; }
  }
}
