// Stand-in for the live templates engine's context of a template (where it is offered; an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context
{
  public interface ITemplateContext
  {
    string Description { get; }
  }
}
