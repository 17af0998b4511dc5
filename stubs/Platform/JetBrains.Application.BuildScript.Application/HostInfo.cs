// Stand-in for the platform's description of the program that hosts the product: its name, the family of products it
// shares settings with (the hive), the product version (the wave) and whether versions install side by side.
namespace JetBrains.Application.BuildScript.Application
{
  public class HostInfo
  {
    private HostInfo(string name)
    {
      Name = name;
      Wave = 1;
    }

    public HostInfo(string shortName, string hive, uint wave, bool supportsSideBySide)
    {
      Name = shortName;
      Hive = hive;
      Wave = wave;
      SupportsSideBySide = supportsSideBySide;
    }

    public string Name { get; }

    public string ShortName => Name;

    /// <summary>The name with the product version, which tells this host from the others installed.</summary>
    public string FullIdentifierName => Name + Wave;

    public string Hive { get; }

    public uint Wave { get; }

    public bool SupportsSideBySide { get; }

    /// <summary>The host of the given name, of the product version that runs: the first, as no version is numbered here
    /// (a wave is never 0; the settings of the waves before it are looked for from it downwards).</summary>
    public static HostInfo CreateForCurrentWave(string name) => new HostInfo(name);
  }
}
