using System;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;

namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// The example model's bindable base of Baz: a property y and a plain value x. Each kind travels as its own
  /// class through the registry.
  /// </summary>
  public abstract class Bar : RdBindableBase
  {
    [JetBrains.Annotations.NotNull] protected readonly RdProperty<string> _y;

    protected Bar([JetBrains.Annotations.NotNull] RdProperty<string> y, int x)
    {
      if (y == null) throw new ArgumentNullException("y");
      _y = y;
      X = x;
    }

    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdProperty<string> Y { get { return _y; } }
    public int X { get; private set; }
  }
}
