/*
 * Tests TestUtil.GetTestDataPathBase. With the assembly attribute, the data folder is the
 * attribute's path under the product home taken from an environment variable. Without it, the
 * folder is found from a product laid out on sources around the test assembly's location. Each
 * test gets its own temporary home, and TearDown clears the variable so no later test sees it.
 */
using System;
using System.IO;
using System.Reflection;
using JetBrains.Lifetimes;
using JetBrains.TestFramework;
using JetBrains.TestFramework.Compiler;
using JetBrains.TestFramework.Compiler.CodeDom;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using NUnit.Framework;

[assembly: TestDataPathBase("Data/ForTests")]

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class TestDataPathTests
  {
    /// <summary>
    /// The variable read for the product home, set by the first test and cleared in TearDown.
    /// </summary>
    private const string HomeVariable = "JET_PRODUCT_HOME_DIR";
    private LifetimeDefinition myLifetime;
    private FileSystemPath myHome;

    [SetUp]
    public void SetUp()
    {
      myLifetime = new LifetimeDefinition();
      myHome = FileSystemDefinition.CreateTemporaryDirectory(myLifetime.Lifetime, null, "product-home");
    }

    [TearDown]
    public void TearDown()
    {
      // The variable is cleared before the home folder goes away with the lifetime.
      Environment.SetEnvironmentVariable(HomeVariable, null);
      myLifetime.Terminate();
    }

    [Test]
    public void AssemblyAttributeNamesTheFolderUnderTheProductHome()
    {
      Environment.SetEnvironmentVariable(HomeVariable, myHome.FullPath);

      // The attribute's relative path "Data/ForTests" is joined under the home.
      Assert.That(TestUtil.GetTestDataPathBase(typeof(TestDataPathTests).Assembly), Is.EqualTo(myHome / "Data" / "ForTests"));
    }

    [Test]
    public void WithoutAttributeTheSubplatformsTestDataIsFound()
    {
      // A product on sources: the home marker, a subplatform with the test project and its test data.
      (myHome / "Product.Root").WriteAllText("");
      // Platform/Core holds Subplatform.xml and a src/Core.Tests project whose name matches the
      // assembly. The test data lies in Platform/test/data, beside the subplatform folder.
      var subplatform = (myHome / "Platform" / "Core").CreateDirectory();
      (subplatform / "Subplatform.xml").WriteAllText("<SubplatformInfo />");
      ((subplatform / "src" / "Core.Tests").CreateDirectory() / "Core.Tests.csproj").WriteAllText("<Project />");
      (subplatform.Directory / "test" / "data").CreateDirectory();
      var bin = (myHome / "Bin").CreateDirectory();

      var source = myHome / "Core.Tests.cs";
      source.WriteAllText("public class CoreTests { }");
      // The compiled assembly has no TestDataPathBase attribute, so the lookup must use its
      // location instead.
      var built = new TestCodeCompiler(myLifetime.Lifetime, new[] {new CodeDomTestCodeCompiler()})
        .Build(new BuildConfiguration {ProgramSourceFiles = new[] {source}});
      built.ResultFile.CopyFile(bin / "Core.Tests.dll", false);
      // Loaded from Bin under the home, so the lookup starts inside the product tree.
      var assembly = Assembly.LoadFrom((bin / "Core.Tests.dll").FullPath);

      Assert.That(TestUtil.GetTestDataPathBase(assembly), Is.EqualTo(myHome / "Platform" / "test" / "data"));
    }
  }
}
