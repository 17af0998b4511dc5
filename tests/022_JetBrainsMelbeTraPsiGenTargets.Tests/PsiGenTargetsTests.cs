/*
 * Runs two MSBuild tasks directly, with BuildLog as their engine, inside a fresh temporary folder
 * that each test gets and loses. ParserGen is run once on a grammar file that exists and once on
 * one that does not, and RemoveItemsInFolder is run on paths inside and outside a folder.
 */
using System.IO;
using System.Linq;
using Microsoft.Build.Utilities;
using NUnit.Framework;

namespace JetBrains.MelbeTra.PsiGen.Targets.Tests
{
  [TestFixture]
  public class PsiGenTargetsTests
  {
    private string myDir;

    [SetUp]
    public void SetUp()
    {
      // A random name gives each test its own folder; TearDown deletes it with all its contents.
      myDir = Path.Combine(Path.GetTempPath(), "psigen-" + Path.GetRandomFileName());
      Directory.CreateDirectory(myDir);
    }

    [TearDown]
    public void TearDown() => Directory.Delete(myDir, true);

    [Test]
    public void ParserGenRunsGeneratorAndRoutesItsOutputToBuildLog()
    {
      var grammar = Path.Combine(myDir, "Css.psi");
      // The test expects this grammar to yield one warning that names the file and no errors.
      File.WriteAllText(grammar, "options { }");
      var output = Path.Combine(myDir, "Generated");
      var log = new BuildLog();

      var task = new ParserGen { BuildEngine = log, InputFile = new TaskItem(grammar), OutputFolder = new TaskItem(output) };

      Assert.That(task.Execute(), Is.True);
      Assert.That(Directory.Exists(output));
      Assert.That(log.Errors, Is.Empty);
      Assert.That(log.Warnings.Single(), Does.Contain(grammar));
    }

    [Test]
    public void ParserGenFailsWithGeneratorErrorInBuildLog()
    {
      // This file is never written, so the generator fails: Execute returns false and the one
      // error names the path.
      var grammar = Path.Combine(myDir, "Missing.psi");
      var log = new BuildLog();

      var task = new ParserGen { BuildEngine = log, InputFile = new TaskItem(grammar), OutputFolder = new TaskItem(Path.Combine(myDir, "Generated")) };

      Assert.That(task.Execute(), Is.False);
      Assert.That(log.Errors.Single(), Does.Contain(grammar));
    }

    [Test]
    public void RemoveItemsInFolderKeepsOnlyItemsOutsideFolder()
    {
      var folder = Path.Combine(myDir, "Gen");
      // Gen.cs and Generated/b.cs start with the folder's path but lie outside the folder, so they
      // must be kept.
      string[] outside = { Path.Combine(myDir, "a.cs"), Path.Combine(myDir, "Generated", "b.cs"), Path.Combine(myDir, "Gen.cs") };
      // GEN/e.cs differs from the folder only in case and still counts as inside, and so does the
      // folder path itself.
      string[] inside = { Path.Combine(folder, "c.cs"), Path.Combine(folder, "Deep", "d.cs"), Path.Combine(myDir, "GEN", "e.cs"), folder };

      var task = new RemoveItemsInFolder
      {
        BuildEngine = new BuildLog(),
        Directory = new TaskItem(folder),
        Items = inside.Concat(outside).Select(path => new TaskItem(path)).ToArray(),
      };

      Assert.That(task.Execute(), Is.True);
      // The task rewrites Items; only the outside paths remain, in their given order.
      Assert.That(task.Items.Select(item => item.ItemSpec), Is.EqualTo(outside));
    }
  }
}
