using System;
using System.IO;
using System.Reflection;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Compiler;
using JetBrains.TestFramework.Compiler.CodeDom;
using JetBrains.TestFramework.Compiler.IlAsm;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class TestCodeCompilerTests
  {
    /// <summary>
    /// Ending this lifetime in TearDown removes the temporary folder and ends the compilers.
    /// </summary>
    private LifetimeDefinition myLifetime;
    private FileSystemPath myFolder;

    [SetUp]
    public void SetUp()
    {
      myLifetime = new LifetimeDefinition();
      myFolder = FileSystemDefinition.CreateTemporaryDirectory(myLifetime.Lifetime, null, "compiler-test");
    }

    [TearDown]
    public void TearDown() => myLifetime.Terminate();

    private FileSystemPath Source(string name, string text)
    {
      var file = myFolder / name;
      file.WriteAllText(text);
      return file;
    }

    /// <summary>
    /// Both specific compilers are offered; the test only needs one of them to take the C# source.
    /// </summary>
    private TestCodeCompiler CreateCompiler() =>
      new TestCodeCompiler(myLifetime.Lifetime, new ISpecificTestCodeCompiler[] {new IlAsmTestCodeCompiler(), new CodeDomTestCodeCompiler()});

    [Test]
    public void TestCodeIsBuiltOnceByTheCompilerThatHandlesIt()
    {
      var compiler = CreateCompiler();
      var configuration = new BuildConfiguration
      {
        ProgramSourceFiles = new[] {Source("Answer.cs", "public static class Answer { public static int Get() { return VALUE; } }")},
        Defines = new[] {"UNUSED"},
        CompilerTarget = CompilerTarget.Library,
        CustomAssemblyName = "Answers.dll"
      };
      // The source is rewritten after the configuration is made; the first text would not compile.
      // With UNUSED defined, Get returns 42 instead of 0.
      configuration.ProgramSourceFiles[0].WriteAllText("public static class Answer { public static int Get() {\n#if UNUSED\n return 42;\n#else\n return 0;\n#endif\n } }");

      var result = compiler.Build(configuration);

      Assert.That(result.ResultFile.Name, Is.EqualTo("Answers.dll"));
      // Loading from bytes leaves the file on disk unlocked.
      var type = Assembly.Load(File.ReadAllBytes(result.ResultFile.FullPath)).GetType("Answer");
      Assert.That(type.GetMethod("Get").Invoke(null, null), Is.EqualTo(42));
      // SameAs shows the second build returns the first result's path instead of building again.
      Assert.That(compiler.Build(configuration).ResultFile, Is.SameAs(result.ResultFile));
    }

    [Test]
    public void CompileErrorsFailTheBuild()
    {
      var configuration = new BuildConfiguration {ProgramSourceFiles = new[] {Source("Broken.cs", "public class Broken { int }")}};

      // Compile errors surface as an NUnit AssertionException, so they fail the test that asked
      // for the build.
      Assert.That(() => CreateCompiler().Build(configuration), Throws.InstanceOf<AssertionException>());
    }

    [Test]
    public void BuildNeedsACompilerForTheVersionAndSomethingToBuild()
    {
      var compiler = CreateCompiler();

      // No compiler given here handles this compiler type and version.
      Assert.That(() => compiler.Build(new BuildConfiguration {CompilerVersion = Tuple.Create(CompilerType.MsNetCompilers, new JetSemanticVersion(2, 0, 0, 0))}),
        Throws.Exception.With.Message.StartsWith("Build request was unhandled"));
      Assert.That(() => compiler.Build(new BuildConfiguration()), Throws.Exception.With.Message.EqualTo("Nothing to build"));
      // A relative path that resolves to no file fails with FileNotFoundException.
      Assert.That(() => compiler.Build(new BuildConfiguration {ProgramSourceFiles = new[] {FileSystemPath.Parse("relative.cs")}}),
        Throws.InstanceOf<FileNotFoundException>());
    }
  }
}
