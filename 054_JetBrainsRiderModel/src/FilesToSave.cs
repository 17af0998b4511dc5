/*
 * Holds the list of FileToSave values that travels over the protocol. Read decodes each element
 * with FileToSave.Read and hands the list to the constructor, which keeps that list itself rather
 * than a copy; Write encodes each element with FileToSave.Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The files that the file system model's call "refreshFiles" takes.
  /// </summary>
  public class FilesToSave : IEquatable<FilesToSave>, IPrintable
  {
    public FilesToSave(List<FileToSave> files)
    {
      if (files == null) throw new ArgumentNullException("files");
      Files = files;
    }

    public List<FileToSave> Files { get; private set; }

    public static FilesToSave Read(SerializationCtx ctx, UnsafeReader reader) => new FilesToSave(Serializers.ReadList(ctx, reader, FileToSave.Read));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, FilesToSave value) => Serializers.WriteList(ctx, writer, value.Files, FileToSave.Write);

    public void Print(PrettyPrinter printer)
    {
      printer.Println("FilesToSave (");
      using (printer.IndentCookie())
      {
        printer.Print("files = "); Files.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    /// <summary>
    /// Compares elements in order. Every FileToSave equals any other FileToSave, so two lists of
    /// the same length with no null elements compare equal, and hashing by the count alone stays
    /// consistent with this.
    /// </summary>
    public bool Equals(FilesToSave other) => !ReferenceEquals(other, null) && Files.SequenceEqual(other.Files);

    public override bool Equals(object obj) => Equals(obj as FilesToSave);

    public override int GetHashCode() => Files.Count;
  }
}
