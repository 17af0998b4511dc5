/*
 * Holds three strings that describe the packed payload and moves them to and from a binary stream.
 * WriteTo and ReadFrom must keep the same order: UniqueName, EntryAssemblyFile, then Greeting.
 */
#nullable enable
using System;
using System.IO;

namespace JetBrains.dotMemory.ConsoleSingleExe
{
  public sealed class SingleExeStuffHeader
  {
    /// <summary>Unique ID of the stuff in this exe</summary>
    public string UniqueName { get; private set; } = null!;

    /// <summary>Path to the file to run</summary>
    public string EntryAssemblyFile { get; private set; } = null!;

    public string Greeting { get; private set; } = null!;

    public SingleExeStuffHeader(string uniqueName, string entryAssemblyFile, string greeting)
    {
      UniqueName = uniqueName ?? throw new ArgumentNullException(nameof(uniqueName));
      EntryAssemblyFile = entryAssemblyFile ?? throw new ArgumentNullException(nameof(entryAssemblyFile));
      Greeting = greeting ?? throw new ArgumentNullException(nameof(greeting));
    }

    private SingleExeStuffHeader()
    {
    }

    public void WriteTo(BinaryWriter writer)
    {
      if (writer == null)
        throw new ArgumentNullException(nameof(writer));

      // BinaryWriter prefixes each string with its length, so no separators are needed, but the
      // reader must use the same text encoding.
      writer.Write(UniqueName);
      writer.Write(EntryAssemblyFile);
      writer.Write(Greeting);
    }

    public static SingleExeStuffHeader ReadFrom(BinaryReader reader)
    {
      if (reader == null)
        throw new ArgumentNullException(nameof(reader));

      // This goes through the private constructor and skips the null checks. ReadString does not
      // return null, and it throws if the stream ends early.
      var header = new SingleExeStuffHeader
      {
        UniqueName = reader.ReadString(),
        EntryAssemblyFile = reader.ReadString(),
        Greeting = reader.ReadString(),
      };

      return header;
    }
  }
}
