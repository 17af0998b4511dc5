using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The projects that a NuGet uninstall request is for. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class RdNuGetProjects : IEquatable<RdNuGetProjects>, IPrintable
  {
    public static RdNuGetProjects Read(SerializationCtx ctx, UnsafeReader reader) => new RdNuGetProjects();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdNuGetProjects value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdNuGetProjects ()");

    public override string ToString() => "RdNuGetProjects ()";

    public bool Equals(RdNuGetProjects other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdNuGetProjects);

    public override int GetHashCode() => 0;
  }
}
