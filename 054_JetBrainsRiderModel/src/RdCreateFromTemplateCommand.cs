using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request to create a file from a template. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdCreateFromTemplateCommand : IEquatable<RdCreateFromTemplateCommand>, IPrintable
  {
    public static RdCreateFromTemplateCommand Read(SerializationCtx ctx, UnsafeReader reader) => new RdCreateFromTemplateCommand();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdCreateFromTemplateCommand value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdCreateFromTemplateCommand ()");

    public override string ToString() => "RdCreateFromTemplateCommand ()";

    public bool Equals(RdCreateFromTemplateCommand other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdCreateFromTemplateCommand);

    public override int GetHashCode() => 0;
  }
}
