// Stand-in for the platform diagramming API's kind of a dependency between two modules of a diagram: a reference the
// project needs (the default), one to another project's output, one implied by others, unused, removed.
namespace JetBrains.UI.Diagramming.API
{
  public enum DependencyType
  {
    Required,
    Referenced,
    Imported,
    Output,
    OutputAssembly,
    Cyclic,
    Next,
    Unused,
    REMOVED
  }
}
