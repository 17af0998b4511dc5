/*
 * MarkAttribute and DumpedPart are shaped to exercise the catalogue dumper: two instances of one
 * attribute with an int, a bool, a Type and an enum argument, plus a field and a method with a
 * parameter. The test dumps a catalogue of DumpedPart alone and compares the exact text.
 */
using System;
using System.IO;
using JetBrains.Application.Parts;
using JetBrains.TestFramework.Utils;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  /// <summary>
  /// AllowMultiple lets DumpedPart carry Mark twice.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public sealed class MarkAttribute : Attribute
  {
    /// <summary>
    /// The constructor stores nothing, yet order still appears in the dump, so the dumper reads the
    /// attribute's recorded arguments rather than an instance.
    /// </summary>
    public MarkAttribute(int order)
    {
    }

    public bool Flag { get; set; }
    public Type Kind { get; set; }
    public DayOfWeek Day { get; set; }
  }

  /// <summary>
  /// In the dump, the Mark(1) instance comes first, and arguments are listed lower-cased and sorted
  /// by name. The enum value Tuesday is written as its underlying Int32 value 2.
  /// </summary>
  [Mark(2, Flag = true, Kind = typeof(string), Day = DayOfWeek.Tuesday)]
  [Mark(1)]
  public class DumpedPart
  {
    public int Count;

    public string Name(int index) => "";
  }

  [TestFixture]
  public class PartCatalogueDumperTests
  {
    [Test]
    public void TheCatalogueIsWrittenInOrdinalOrderWithTaggedValues()
    {
      // A fixed "\n" newline keeps the expected text the same on every platform.
      var writer = new StringWriter {NewLine = "\n"};
      new PartCatalogueDumper(writer).Dump(new PartsCatalogueOfRuntimeTypes(new[] {typeof(DumpedPart)}));

      string Name(Type type) => type.AssemblyQualifiedName;
      var mark = Name(typeof(MarkAttribute));
      Assert.That(writer.ToString(), Does.StartWith(typeof(DumpedPart).Assembly.FullName + "\n  at 060_JetBrainsTestFramework.Tests.dll\n"));
      // Members include the implicit constructor, typed as void. Each member has a Parameters
      // block, which is empty for the field and the constructor.
      Assert.That(writer.ToString(), Does.EndWith(
        Name(typeof(DumpedPart)) + "\n" +
        "  Attributes:\n" +
        "    " + mark + "\n" +
        "      order = Int32:1\n" +
        "    " + mark + "\n" +
        "      day = Int32:2\n" +
        "      flag = Bool:True\n" +
        "      kind = typeof(" + Name(typeof(string)) + ")\n" +
        "      order = Int32:2\n" +
        "  Members:\n" +
        "    .ctor : " + Name(typeof(void)) + "\n" +
        "      Parameters:\n" +
        "    Count : " + Name(typeof(int)) + "\n" +
        "      Parameters:\n" +
        "    Name : " + Name(typeof(string)) + "\n" +
        "      Parameters:\n" +
        "      " + Name(typeof(int)) + "\n" +
        "\n"));
    }
  }
}
