// Stand-in for the live templates engine's point of a template's scope (where a template is available; an engine, not
// rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  public interface ITemplateScopePoint
  {
  }
}
