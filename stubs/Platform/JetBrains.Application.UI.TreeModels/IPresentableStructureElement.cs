// Stand-in for the platform's element of a structure that a presenter presents: the object it shows.
namespace JetBrains.Application.UI.TreeModels
{
  public interface IPresentableStructureElement
  {
    object PresentationObject { get; }
  }
}
