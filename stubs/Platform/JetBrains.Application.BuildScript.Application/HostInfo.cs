// Stand-in for the platform's description of the program that hosts the product: its name.
namespace JetBrains.Application.BuildScript.Application
{
  public class HostInfo
  {
    private HostInfo(string name)
    {
      Name = name;
    }

    public string Name { get; }

    /// <summary>The host of the given name, of the product version that runs.</summary>
    public static HostInfo CreateForCurrentWave(string name) => new HostInfo(name);
  }
}
