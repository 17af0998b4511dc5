namespace JetBrains.MsBuildRunner
{
  // MelbeTra disable once UnusedMember.Global
  public class AssemblyReferenceClass_PlatformIde
  {
    /// <summary>
    /// Only a public parameterless constructor exists, so the type can be created by reflection or
    /// named from other assemblies without any setup.
    /// </summary>
    public AssemblyReferenceClass_PlatformIde()
    {
    }
  }
}
