// Stand-in for the platform's base of a class of named instances, shown by their names.
using JetBrains.Annotations;

namespace JetBrains.Util
{
  public abstract class EnumPattern
  {
    private readonly string myName;

    protected EnumPattern([NotNull] string name)
    {
      myName = name;
    }

    public override string ToString() => myName;
  }
}
