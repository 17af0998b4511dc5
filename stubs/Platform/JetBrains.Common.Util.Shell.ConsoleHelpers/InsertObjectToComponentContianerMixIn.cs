// Stand-in for the platform's host mix-in that puts a ready-made object into the component container, where
// components take it like any other component.
namespace JetBrains.Common.Util.Shell.ConsoleHelpers
{
  public class InsertObjectToComponentContianerMixIn
  {
    public InsertObjectToComponentContianerMixIn(object instance)
    {
      Instance = instance;
    }

    public object Instance { get; }
  }
}
