// Stand-in for the live templates engine's options UI of a scope point (the host shows it).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  public interface IScopeOptionsUIBase
  {
  }
}
