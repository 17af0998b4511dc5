using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.MsBuildLogger
{
  /// <summary>
  /// An event of an MSBuild build. No file of this part names its fields, so it carries none.
  /// </summary>
  public class MsBuildExeBuildEvent : IEquatable<MsBuildExeBuildEvent>, IPrintable
  {
    public static MsBuildExeBuildEvent Read(SerializationCtx ctx, UnsafeReader reader) => new MsBuildExeBuildEvent();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MsBuildExeBuildEvent value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MsBuildExeBuildEvent ()");

    public override string ToString() => "MsBuildExeBuildEvent ()";

    public bool Equals(MsBuildExeBuildEvent other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as MsBuildExeBuildEvent);

    public override int GetHashCode() => 0;
  }
}
