using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A project model item by its name and location (such as RdFrameworkFolderDescriptor); each kind travels
  /// as its own class through the registry.
  /// </summary>
  public abstract class RdProjectModelItemDescriptor
  {
    protected RdProjectModelItemDescriptor([JetBrains.Annotations.NotNull] string name, [JetBrains.Annotations.NotNull] RdProjectModelItemLocation location)
    {
      if (name == null) throw new ArgumentNullException("name");
      if (location == null) throw new ArgumentNullException("location");
      Name = name;
      Location = location;
    }

    [JetBrains.Annotations.NotNull] public string Name { get; private set; }
    [JetBrains.Annotations.NotNull] public RdProjectModelItemLocation Location { get; private set; }

    public static CtxReadDelegate<RdProjectModelItemDescriptor> Read = Polymorphic<RdProjectModelItemDescriptor>.Read;

    public static CtxWriteDelegate<RdProjectModelItemDescriptor> Write = Polymorphic<RdProjectModelItemDescriptor>.Write;
  }
}
