// Stand-in for the platform's pointer to a project model element, that finds the element again while it stands.
namespace JetBrains.ProjectModel
{
  public interface IProjectModelElementPointer
  {
    /// <summary>The element while it stands in the solution; null after it has gone.</summary>
    IProjectModelElement FindProjectElement(ISolution solution);
  }
}
