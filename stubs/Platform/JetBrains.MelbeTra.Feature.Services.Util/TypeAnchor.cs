// Stand-in for the feature services' anchor of a type named in text: the CLR name that it stands for.
namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public class TypeAnchor
  {
    public TypeAnchor(string clrName)
    {
      ClrName = clrName;
    }

    public string ClrName { get; }
  }
}
