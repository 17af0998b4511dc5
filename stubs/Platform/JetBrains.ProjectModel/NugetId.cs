// Stand-in for the platform's id of a NuGet package.

namespace JetBrains.ProjectModel
{
  public class NugetId
  {
    public NugetId()
    {
    }

    public NugetId(string id)
    {
      ID = id;
    }

    /// <summary>The package's id.</summary>
    public string ID { get; }
  }
}
