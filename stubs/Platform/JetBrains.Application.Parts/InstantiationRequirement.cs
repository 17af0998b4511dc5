// Stand-in for the platform's requirement that a component has for being created: the application's UI.
namespace JetBrains.Application.Parts
{
  public enum InstantiationRequirement
  {
    /// <summary>Created only in a process that runs the application's UI.</summary>
    Application
  }
}
