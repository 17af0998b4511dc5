// Stand-in for the platform's reading of MSBuild's boolean values.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public static class BooleanUtil
  {
    /// <summary>"true" or "false" in any case; anything else gives the default.</summary>
    public static bool SafeParseBool(string value, bool defaultValue) => bool.TryParse(value, out var result) ? result : defaultValue;
  }
}
