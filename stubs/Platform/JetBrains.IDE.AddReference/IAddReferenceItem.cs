// Stand-in for the platform's item of the Add Reference dialog: a reference that the dialog offers to add to a project.
namespace JetBrains.IDE.AddReference
{
  public interface IAddReferenceItem
  {
  }
}
