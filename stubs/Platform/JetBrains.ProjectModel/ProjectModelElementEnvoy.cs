// Stand-in for the platform's handle of a project model element that outlives the element's instance; handles of the same
// element are equal.
namespace JetBrains.ProjectModel
{
  public class ProjectModelElementEnvoy
  {
    private readonly IProjectModelElement myElement;

    public ProjectModelElementEnvoy()
    {
    }

    public ProjectModelElementEnvoy(IProjectModelElement element)
    {
      myElement = element;
    }

    /// <summary>The handle of the element as built for the target framework.</summary>
    public ProjectModelElementEnvoy(IProjectModelElement element, JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId targetFrameworkId) : this(element)
    {
      TargetFrameworkId = targetFrameworkId;
    }

    /// <summary>Null for all of the element's target frameworks.</summary>
    public JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId { get; }

    /// <summary>The element while it stands in the project model; null after it has gone.</summary>
    /// <summary>Envoys of the same element are equal.</summary>
    public override bool Equals(object obj) => obj is ProjectModelElementEnvoy other && Equals(myElement, other.myElement);

    public override int GetHashCode() => myElement?.GetHashCode() ?? 0;

    public IProjectModelElement GetValidProjectElement() => myElement is IProjectItem item && !item.IsValid() ? null : myElement;
  }
}
