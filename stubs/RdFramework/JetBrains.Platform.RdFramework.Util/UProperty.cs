// Stand-in for the platform's property that is both a protocol property and a platform property: set on one side, it
// changes on the other.
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.RdFramework.Util
{
  public class UProperty<T> : RdProperty<T>
  {
    public UProperty()
    {
    }

    /// <summary>The name is for reading only.</summary>
    public UProperty(string name, T value)
    {
      Value = value;
    }
  }
}
