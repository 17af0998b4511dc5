// Stand-in for the platform's protocol signal without a value, of a reflection-bound model, made by the model itself.
using JetBrains.Core;
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.RdFramework.Reflection
{
  public class RdReflectSimpleSignal : RdSignal<Unit>
  {
    /// <summary>The name is for reading only: the model binds the signal under its field's name.</summary>
    public RdReflectSimpleSignal(string name)
    {
    }

    public void Fire() => Fire(Unit.Instance);
  }
}
