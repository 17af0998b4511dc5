// Stand-in for the platform's forks of the content model: the stand-ins never fork it.
namespace JetBrains.Application.ContentModel
{
  public static class ContentModelFork
  {
    public static bool IsCurrentlyForked => false;

    public static void AssertNotForked()
    {
    }
  }
}
