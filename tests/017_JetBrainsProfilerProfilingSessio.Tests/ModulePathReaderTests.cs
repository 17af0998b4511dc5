/*
 * Writes small binary snapshot files to a temporary path and checks the module paths that two
 * readers get from them. WriteSnapshot lays out the header and the sections, and Bytes builds each
 * section's payload in memory.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.Lifetimes;
using JetBrains.Profiler.ProfilingSessions.Sessions;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Profiler.ProfilingSessions.Tests
{
  /// <summary>
  /// The module paths read from a snapshot file that the test writes: a magic number, then each section as its type, its
  /// size and its bytes.
  /// </summary>
  [TestFixture]
  public class ModulePathReaderTests
  {
    /// <summary>
    /// Set before each test and deleted after it; the random name keeps tests from sharing a file.
    /// </summary>
    private string myFile;

    [SetUp]
    public void MakeFile() => myFile = Path.Combine(Path.GetTempPath(), "modules-" + Path.GetRandomFileName());

    [TearDown]
    public void DeleteFile() => File.Delete(myFile);

    private void WriteSnapshot(uint magic, params (int Type, byte[] Data)[] sections)
    {
      using (var writer = new BinaryWriter(File.Create(myFile)))
      {
        writer.Write(magic);
        writer.Write(sections.Length);
        foreach (var (type, data) in sections)
        {
          writer.Write(type);
          // The length goes as a long, so a reader takes eight bytes here, not four.
          writer.Write((long) data.Length);
          writer.Write(data);
        }
      }
    }

    private static byte[] Bytes(Action<BinaryWriter> write)
    {
      var stream = new MemoryStream();
      // Disposing the writer flushes it first; ToArray still works on the closed stream.
      using (var writer = new BinaryWriter(stream))
        write(writer);
      return stream.ToArray();
    }

    [Test]
    public void APerformanceSnapshotGivesTheModulePathsOfEachProcess()
    {
      WriteSnapshot(0x46505444, (0x30, Bytes(w =>
      {
        // A count of two, then per record two ints and a string written by BinaryWriter with its
        // length prefix; only the strings are checked.
        w.Write(2);
        w.Write(10); w.Write(1); w.Write("/bin/first.dll");
        w.Write(20); w.Write(1); w.Write("/bin/second.dll");
      })));

      using (var lifetime = new LifetimeDefinition())
      {
        var paths = new PerformanceJustModulePathReader(lifetime.Lifetime, FileSystemPath.Parse(myFile)).ReadModulePath();
        Assert.That(paths, Is.EqualTo(new[] {"/bin/first.dll", "/bin/second.dll"}));
      }
    }

    [Test]
    public void ATimelineSnapshotGivesTheNativeModulePathsThenTheManagedOnes()
    {
      var modules = new MemoryStream();
      var writer = new BinaryWriter(modules);
      // Writes a byte count and the UTF-16 text with a terminating zero, and returns where the
      // record starts. For example, "/bin/managed.dll" is 17 characters with the zero, so 34
      // bytes, and the next record starts at 4 + 34 = 38.
      long Record(string path)
      {
        var position = modules.Position;
        var data = Encoding.Unicode.GetBytes(path + "\0");
        writer.Write(data.Length);
        writer.Write(data);
        return position;
      }
      var managed = Record("/bin/managed.dll");
      var native = Record("/lib/native.so");
      writer.Flush();
      // The first two sections hold only offsets into the third; the expected order puts the
      // native path first, although it was recorded second.
      WriteSnapshot(0x4D455444,
        (0x856, Bytes(w => { w.Write(7L); w.Write(managed); })),
        (0x857, Bytes(w => w.Write(native))),
        (0x861, modules.ToArray()));

      using (var lifetime = new LifetimeDefinition())
      {
        var paths = new EtwJustModulePathReader(lifetime.Lifetime, FileSystemPath.Parse(myFile)).ReadModulePath();
        Assert.That(paths, Is.EqualTo(new[] {"/lib/native.so", "/bin/managed.dll"}));
      }
    }
  }
}
