// Stand-in for the profiler's filter by attribute: the mask (* as a wildcard) of the attribute's class.
namespace JetBrains.Profiler.Windows.Info
{
  public class AttributeFilterPattern
  {
    public string ClassMask { get; set; }
  }
}
