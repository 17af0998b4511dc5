// Stand-in for the platform's target framework id: a framework named by its moniker.
namespace JetBrains.Metadata.Reader.API
{
  public class TargetFrameworkId
  {
    private TargetFrameworkId(string name)
    {
      Name = name;
    }

    /// <summary>The framework that the parts are built for.</summary>
    public static readonly TargetFrameworkId Default = new TargetFrameworkId(".NETFramework,Version=v4.8");

    public string Name { get; }

    public override string ToString() => Name;
  }
}
