// Stand-in for the platform's name of a .NET type from its full name.
namespace JetBrains.Metadata.Reader.Impl
{
  public class ClrTypeName
  {
    public ClrTypeName(string fullName)
    {
      FullName = fullName;
    }

    public string FullName { get; }

    public override string ToString() => FullName;
  }
}
