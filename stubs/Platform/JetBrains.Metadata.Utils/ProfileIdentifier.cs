// Stand-in for the platform's profile of a target framework ("Client", ...); the default profile is the full framework.
namespace JetBrains.Metadata.Utils
{
  public class ProfileIdentifier
  {
    private ProfileIdentifier(string name)
    {
      Name = name;
    }

    public static readonly ProfileIdentifier Default = new ProfileIdentifier("");

    public string Name { get; }
  }
}
