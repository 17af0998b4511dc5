// Stand-in for the platform's forks of the content model: the stand-ins never fork it.
namespace JetBrains.Application.ContentModel
{
  public static class ContentModelFork
  {
    public static bool IsCurrentlyForked => false;

    public static void AssertNotForked()
    {
    }

    /// <summary>Throws with the message when the content model is forked (it never is here).</summary>
    public static void HardAssertNotForked(string message)
    {
      if (IsCurrentlyForked)
        throw new System.InvalidOperationException(message);
    }
  }
}
