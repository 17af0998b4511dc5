// Stand-in for the platform's pointers to project model elements: a pointer of an element, and the element it points
// to while it stands (none for no pointer).
namespace JetBrains.ProjectModel
{
  public static class ProjectModelElementPointerEx
  {
    public static IProjectModelElementPointer CreatePointer(this IProjectModelElement element) => new ElementPointer(element);

    public static IProjectModelElement GetValidProjectElement(this IProjectModelElementPointer pointer, ISolution solution) =>
      pointer?.FindProjectElement(solution);

    private sealed class ElementPointer : IProjectModelElementPointer
    {
      private readonly IProjectModelElement myElement;

      public ElementPointer(IProjectModelElement element) => myElement = element;

      public IProjectModelElement FindProjectElement(ISolution solution) =>
        myElement is IProjectItem item && !item.IsValid() ? null : myElement;
    }
  }
}
