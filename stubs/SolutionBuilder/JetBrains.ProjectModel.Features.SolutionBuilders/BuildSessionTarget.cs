// Stand-in for the platform's targets of a build session: build, rebuild, clean.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public sealed class BuildSessionTarget : IBuildSessionTarget
  {
    public static readonly BuildSessionTarget Build = new BuildSessionTarget(nameof(Build));
    public static readonly BuildSessionTarget Rebuild = new BuildSessionTarget(nameof(Rebuild));
    public static readonly BuildSessionTarget Clean = new BuildSessionTarget(nameof(Clean));

    private readonly string myName;

    private BuildSessionTarget(string name)
    {
      myName = name;
    }

    public override string ToString() => myName;
  }
}
