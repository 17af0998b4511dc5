// Stand-in for the platform's reference of a subplatform to another: its name, and whether only the build needs it.
namespace JetBrains.Application.BuildScript.Solution
{
  public class SubplatformReference
  {
    public SubplatformName Name { get; set; }

    public bool IsCompileTimeOnly { get; set; }
  }
}
