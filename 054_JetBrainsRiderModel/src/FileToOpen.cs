using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A file to open, and reformat, with an existing solution. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class FileToOpen : IEquatable<FileToOpen>, IPrintable
  {
    public static FileToOpen Read(SerializationCtx ctx, UnsafeReader reader) => new FileToOpen();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, FileToOpen value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("FileToOpen ()");

    public override string ToString() => "FileToOpen ()";

    public bool Equals(FileToOpen other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as FileToOpen);

    public override int GetHashCode() => 0;
  }
}
