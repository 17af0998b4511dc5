// Stand-in for the platform's protocol property of a reflection-bound model, made by the model itself.
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.RdFramework.Reflection
{
  public class RdReflectProperty<T> : RdProperty<T>
  {
    /// <summary>The name is for reading only: the model binds the property under its field's name.</summary>
    public RdReflectProperty(string name)
    {
    }
  }
}
