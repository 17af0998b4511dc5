using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A file in the list that the file system model's call "refreshFiles" takes. No file of this part names
  /// its fields, so it carries none.
  /// </summary>
  public class FileToSave : IEquatable<FileToSave>, IPrintable
  {
    public static FileToSave Read(SerializationCtx ctx, UnsafeReader reader) => new FileToSave();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, FileToSave value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("FileToSave ()");

    public override string ToString() => "FileToSave ()";

    public bool Equals(FileToSave other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as FileToSave);

    public override int GetHashCode() => 0;
  }
}
