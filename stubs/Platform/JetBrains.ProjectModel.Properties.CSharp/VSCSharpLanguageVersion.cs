// Stand-in for the platform's C# language versions of a configuration.
namespace JetBrains.ProjectModel.Properties.CSharp
{
  public enum VSCSharpLanguageVersion
  {
    DEFAULT,
    LATEST
  }
}
