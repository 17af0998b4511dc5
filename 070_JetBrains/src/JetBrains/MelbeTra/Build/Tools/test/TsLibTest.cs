/*
 * NUnit fixture that runs TsLibGenerator over a set of XML library descriptions. The fixture
 * supplies the test data directory and a factory building the generator from an input path, a
 * temporary output path and a logger. Each test passes one data file name to the inherited DoTest.
 */
using Microsoft.Build.Utilities;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Build.Tools.test
{
  [TestFixture]
  public class TsLibTest : LibGeneratorTestBase
  {
    /// <summary>
    /// The path starts with a backslash and uses backslash separators throughout.
    /// </summary>
    protected override string RelativeTestDataPath { get { return "\\..\\Psi.Features\\test\\data\\Tools\\tsLibGen"; } }
    protected override ILibGenerator CreateGenerator(string inputFile, string tmpFile, TaskLoggingHelper helper)
    {
      return new TsLibGenerator(inputFile, tmpFile, helper);
    }

    [Test]
    public void Test001() { DoTest("AJAX.xml"); }

    [Test]
    public void Test002() { DoTest("DHTML.xml"); }

    [Test]
    public void Test003() { DoTest("DOMCore.xml"); }

    [Test]
    public void Test004() { DoTest("DOMEvents.xml"); }

    [Test]
    public void Test005() { DoTest("DOMTraversalAndRange.xml"); }

    [Test]
    public void Test006() { DoTest("DOMXPath.xml"); }

    [Test]
    public void Test007() { DoTest("E4X.xml"); }

    [Test]
    public void Test008() { DoTest("EcmaScript.xml"); }

    [Test]
    public void Test009() { DoTest("EcmaScript5.xml"); }

    [Test]
    public void Test010() { DoTest("HTML5.xml"); }

    [Test]
    public void Test011() { DoTest("WebGL.xml"); }
  }
}
