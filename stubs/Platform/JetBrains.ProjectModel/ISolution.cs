// Stand-in for the platform's open solution; the parts only hand it on.
namespace JetBrains.ProjectModel
{
  public interface ISolution
  {
  }
}
