// Stand-in for the profiler's maker of configuration parts from their type names, used when reading XML.
namespace JetBrains.Profiler.Factories
{
  public interface IHostXmlResurrector
  {
    /// <summary>A new object of the named part; throws FactoryNotFoundException for a name it doesn't know.</summary>
    object Resurrect(string typeName);
  }
}
