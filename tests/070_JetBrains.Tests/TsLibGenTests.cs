/*
 * Tests the build task that turns an XML library description into TypeScript declarations. Two
 * tests run it through a generated MSBuild project under dotnet, and two call the generator
 * directly with the task's log. Each test writes its input into a new temp folder, which TearDown
 * deletes.
 */
using System.Diagnostics;
using System.IO;
using JetBrains.MelbeTra.Build.Tools;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Build.Tools.Tests
{
  [TestFixture]
  public class TsLibGenTests
  {
    /// <summary>
    /// The folder last made by NewDir; it stays null when a test makes none, and TearDown checks
    /// for that.
    /// </summary>
    private string myDir;

    private string NewDir()
    {
      var dir = myDir = Path.Combine(Path.GetTempPath(), "tslibgen-" + Path.GetRandomFileName());
      Directory.CreateDirectory(dir);
      return dir;
    }

    [TearDown]
    public void TearDown()
    {
      if (myDir != null)
        Directory.Delete(myDir, true);
    }

    /// <summary>
    /// Runs the project of the README's example on dir's lib.xml through `dotnet msbuild`, and
    /// returns its exit code and its log.
    /// </summary>
    private static int RunGenProject(string dir, out string log)
    {
      var task = Path.Combine(TestContext.CurrentContext.TestDirectory, "070_JetBrains.exe");
      // The project is rewritten for each run; its input and output paths are relative to dir.
      File.WriteAllText(Path.Combine(dir, "gen.proj"),
        "<Project DefaultTargets='Declarations'>" +
        $"<UsingTask TaskName='JetBrains.MelbeTra.Build.Tools.TsLibGen' AssemblyFile='{task}' />" +
        "<Target Name='Declarations'><TsLibGen InputFile='lib.xml' OutputFile='out/lib.d.ts' /></Target>" +
        "</Project>");

      // The working directory is dir, so the project's relative paths resolve inside it; only
      // standard output is captured as the log.
      var info = new ProcessStartInfo("dotnet", "msbuild gen.proj -nologo") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
      using (var process = Process.Start(info))
      {
        log = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return process.ExitCode;
      }
    }

    [Test]
    public void TaskWritesDeclarationsOfLibraryXmlWhenRunByMsBuild()
    {
      var dir = NewDir();
      File.WriteAllText(Path.Combine(dir, "lib.xml"),
        "<Library>" +
        "<class name='Point' template='T'>" +
        "<method name='__constructor__'><param name='x' type='int|String'/><param name='y' type='Number'/></method>" +
        "<property name='x' type='Number'/>" +
        "<method name='add' returnType='$__Type__$'><param name='other' type='Array.&lt;Point&gt;' optional='true'/></method>" +
        "<static><method name='origin' returnType='Point'/></static>" +
        "</class>" +
        "<class name='Global'><method name='log'><param name='items' type='*' rest='true'/></method><property name='version' type='String'/></class>" +
        "<trait name='Named' extends='Array'><property name='name' type='String' optional='true'/></trait>" +
        "</Library>");
      // The build log is the failure message when the exit code is not 0.
      Assert.That(RunGenProject(dir, out var log), Is.EqualTo(0), log);

      // Traced from the input: "int|String" on the single constructor union gives two
      // constructors, one taking number and one taking string; Array.<Point> becomes Point[];
      // $__Type__$ becomes Point; the static origin goes into the "declare var" block; the Global
      // members become top-level declarations; a rest "*" becomes "...items: any[]"; and the trait
      // becomes an interface extending Array<any>.
      Assert.That(File.ReadAllLines(Path.Combine(dir, "out", "lib.d.ts")), Is.EqualTo(new[]
      {
        "",
        "interface Point<T> {",
        "x: number;",
        "add(other?: Point[]): Point;",
        "}",
        "declare var Point: {",
        "new <T>(x: number, y: number): Point<T>;",
        "new <T>(x: string, y: number): Point<T>;",
        "prototype: Point<any>;",
        "origin(): Point;",
        "}",
        "",
        "declare function log(...items: any[]): void;",
        "declare var version: string;",
        "",
        "interface Named extends Array<any> {",
        "name?: string;",
        "}",
      }));
    }

    [Test]
    public void TaskFailsTheBuildWhenTheLibraryElementIsMissing()
    {
      var dir = NewDir();
      // A root element other than Library makes the build exit with a non-zero code.
      File.WriteAllText(Path.Combine(dir, "lib.xml"), "<Lib/>");
      Assert.That(RunGenProject(dir, out var log), Is.Not.EqualTo(0), log);
    }

    [Test]
    public void OnlyASingleUnionParameterExpandsIntoOverloads()
    {
      var dir = NewDir();
      var input = Path.Combine(dir, "lib.xml");
      var output = Path.Combine(dir, "lib.d.ts");
      File.WriteAllText(input,
        "<Library><class name='Global'>" +
        "<method name='one'><param name='a' type='int|long'/></method>" +
        "<method name='two'><param name='a' type='int|String'/><param name='b' type='String|Boolean'/></method>" +
        "</class></Library>");

      // Generate returns true when the file is written; the build's msbuild step is bypassed here.
      Assert.That(new TsLibGenerator(input, output, new TsLibGen().Log).Generate(), Is.True);

      // For "one", int and long both map to number, so there is one declaration; "two" has two
      // union parameters, so each becomes any instead of 2 × 2 overloads.
      Assert.That(File.ReadAllLines(output), Is.EqualTo(new[]
      {
        "",
        "declare function one(a: number): void;",
        "declare function two(a: any, b: any): void;",
      }));
    }

    [Test]
    public void TraitResolvesTheContainingTypePlaceholderToItself()
    {
      var dir = NewDir();
      var input = Path.Combine(dir, "lib.xml");
      var output = Path.Combine(dir, "lib.d.ts");
      File.WriteAllText(input,
        "<Library><class name='Point'/>" +
        "<trait name='Named'><method name='rename' returnType='$__Type__$'/></trait></Library>");

      Assert.That(new TsLibGenerator(input, output, new TsLibGen().Log).Generate(), Is.True);

      // Inside a trait the placeholder resolves to the trait's own name, Named.
      Assert.That(File.ReadAllLines(output), Has.Member("rename(): Named;"));
    }
  }
}
