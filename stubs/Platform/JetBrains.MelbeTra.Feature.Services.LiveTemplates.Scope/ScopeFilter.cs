// Stand-in for the live templates engine's kinds of scope that a category of scopes shows.
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  public enum ScopeFilter
  {
    ProjectScope
  }
}
