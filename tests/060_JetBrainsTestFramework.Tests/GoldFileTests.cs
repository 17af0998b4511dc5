/*
 * Tests TestUtil's gold file comparison. A match returns null and leaves no .tmp file. A mismatch
 * returns a TestFailureException that carries a line diff and the gold path, and writes the output
 * to a .tmp file beside the gold. The bool argument makes the call throw instead of return. A
 * missing gold file yields a script that copies the output into place. DiffTexts is checked on its
 * own for numbering, case and context lines.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class GoldFileTests
  {
    private FileSystemPath myFolder;

    /// <summary>
    /// Each test gets a fresh, randomly named folder, which TearDown deletes.
    /// </summary>
    [SetUp]
    public void SetUp() => myFolder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "gold-" + Path.GetRandomFileName())).CreateDirectory();

    [TearDown]
    public void TearDown() => myFolder.Delete();

    private FileSystemPath Gold(string text)
    {
      var gold = myFolder / "Test.gold";
      gold.WriteAllText(text);
      return gold;
    }

    [Test]
    public void OutputIsComparedWithGoldFile()
    {
      var gold = Gold("first\nsecond\nthird\n");

      Assert.That(TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("first\nsecond\nthird\n"), gold, false, Encoding.UTF8), Is.Null);
      // On a match no .tmp output is written.
      Assert.That((myFolder / "Test.tmp").ExistsFile, Is.False);

      var failure = TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("first\nSecond\nthird\n"), gold, false, Encoding.UTF8);
      Assert.That(failure, Is.InstanceOf<TestFailureException>());
      // The output is saved under the gold file's base name with a .tmp extension.
      Assert.That((myFolder / "Test.tmp").ReadAllText2().Text, Is.EqualTo("first\nSecond\nthird\n"));
      Assert.That(failure.Data["Diff"], Is.EqualTo(Environment.NewLine + "-2 second" + Environment.NewLine + "+2 Second" + Environment.NewLine));
      Assert.That(failure.Data["GoldFile"], Is.EqualTo(gold.FullPath));
      // With the flag true, the failure is thrown instead of returned.
      Assert.Throws<TestFailureException>(() => TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("other"), gold, true, Encoding.UTF8));
    }

    [Test]
    public void CaseAndLineEndingsDecideOnlyWhenAsked()
    {
      var gold = Gold("one\r\ntwo\r\n");

      Assert.That(TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("ONE\r\ntwo\r\n"), gold, false, Encoding.UTF8, caseSensitive: false), Is.Null);
      // By default CRLF and LF endings compare equal.
      Assert.That(TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("one\ntwo\n"), gold, false, Encoding.UTF8), Is.Null);
      var failure = TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("one\ntwo\n"), gold, false, Encoding.UTF8, compareLineEndings: true);
      // With compareLineEndings the result is a fixed message instead of a line diff, since the
      // lines' text is the same.
      Assert.That(failure.Data["Diff"], Is.EqualTo("Line endings differ"));
    }

    [Test]
    public void MissingGoldFileOffersTheOutputAsGold()
    {
      var failure = TestUtil.CheckDataAgainstGoldFile(Encoding.UTF8.GetBytes("new output"), myFolder / "New.gold", false, Encoding.UTF8);

      Assert.That(failure.Message, Does.StartWith("There is no gold file at"));
      Assert.That((myFolder / "New.tmp").ReadAllText2().Text, Is.EqualTo("new output"));
      // CopyToGold holds a file URI of a script that names both the .tmp output and the gold path
      // it would be copied to.
      var script = FileSystemPath.Parse(new Uri((string) failure.Data["CopyToGold"]).LocalPath);
      Assert.That(script.ReadAllText2().Text, Does.Contain((myFolder / "New.tmp").FullPath).And.Contain((myFolder / "New.gold").FullPath));
    }

    [Test]
    public void DiffShowsDeletedAndInsertedLinesByNumber()
    {
      var gold = "a\nb\nc\nd\ne\nf\ng\nh\ni\nj\n";
      var temp = "a\nc\nd\nX\nY\ne\nf\ng\nh\ni\nj\n";
      var nl = Environment.NewLine;

      Assert.That(TestUtil.DiffTexts(gold, temp, true, false), Is.EqualTo(nl + "-2  b" + nl + nl + "+4  X" + nl + "+5  Y" + nl));
      Assert.That(TestUtil.DiffTexts(gold, gold.ToUpperInvariant(), false, false), Is.Null);
      // The fourth argument adds unchanged lines as context: "1  x", and "3  " for the empty line
      // after the final newline.
      Assert.That(TestUtil.DiffTexts("x\ny\n", "x\nz\n", true, true), Is.EqualTo("1  x" + nl + "-2 y" + nl + "+2 z" + nl + "3  " + nl));
    }
  }
}
