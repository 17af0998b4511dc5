/*
 * Plain settings holder with a base id and two switches, one for logging and one for old storage,
 * all printed by ToString.
 */
namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class ContollerTaskParams
  {
    public string BaseId { get; set; }

    public bool EnableLogging { get; set; }

    public bool UseOldBuildStorage { get; set; }

    public override string ToString()
    {
      return string.Format("BaseId: {0}, EnableLogging: {1}, UseOldBuildStorage: {2}", BaseId, EnableLogging, UseOldBuildStorage);
    }
  }
}
