// Stand-in for the platform's configuration of a C# project.
using JetBrains.ProjectModel.Properties.Managed;

namespace JetBrains.ProjectModel.Properties.CSharp
{
  public class CSharpProjectConfiguration : ManagedProjectConfigurationBase
  {
    public bool AllowUnsafeCode { get; set; }

    public uint BaseAddress { get; set; }

    public bool CheckForOverflowUnderflow { get; set; }

    public uint FileAlignment { get; set; }

    public bool DebugSymbols { get; set; }

    public VSCSharpLanguageVersion LanguageVersion { get; set; }

    public string WarningsAsErrors { get; set; }

    public bool NoStdLibProperty { get; set; }
  }
}
