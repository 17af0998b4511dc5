/*
 * Contains NUnit tests for reading SubplatformInfo XML. One DoTest overload serializes an object
 * with XamlWriter, prints the XML and reads it back with SubPlatformInfoReader. The other writes
 * given XML text into a stream and reads that. Both compare the company names and compile-time
 * flag, the version only when one is expected, and each reference's name and flag in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;
using NUnit.Framework;
using Should;

namespace JetBrains.TestFramework.Solution
{
  public class SubPlatformInfoSerializerTests : BaseTestNoShell
  {
    /// <summary>
    /// Round trip: the expected object is also the source of the XML, so this checks that writer
    /// and reader agree.
    /// </summary>
    private static void DoTest([NotNull] SubplatformInfo subplatformInfo)
    {
      using (var ms = new MemoryStream())
      {
        // XamlWriter.Save writes the object graph as XAML into the memory stream.
        System.Windows.Markup.XamlWriter.Save(subplatformInfo, ms);
        // Rewinds so the reader dumps the whole XML to the console.
        ms.Seek(0, SeekOrigin.Begin);
        var sr = new StreamReader(ms);
        Console.WriteLine("Dump xml content:");
        Console.Write(sr.ReadToEnd());

        // ReadToEnd left the stream at its end, so it must be rewound again before parsing.
        ms.Seek(0, SeekOrigin.Begin);
        var readResult = SubPlatformInfoReader.Read(ms);

        readResult.ShouldNotBeNull();
        readResult.CompanyNameHuman.ShouldEqual(subplatformInfo.CompanyNameHuman);
        readResult.CompanyNameLegal.ShouldEqual(subplatformInfo.CompanyNameLegal);
        readResult.IsCompileTimeOnly.ShouldEqual(subplatformInfo.IsCompileTimeOnly);

        // When the expected version is null, the version read back is not checked at all.
        if (subplatformInfo.VersionOverride != null)
        {
          readResult.VersionOverride.ShouldNotBeNull();
          readResult.VersionOverride.ToString().ShouldEqual(subplatformInfo.VersionOverride.ToString());
        }

        // Counts are compared first, so the index loop cannot run past the end of the read list.
        readResult.SubplatformReferences.Count.ShouldEqual(subplatformInfo.SubplatformReferences.Count);
        for (int index = 0; index < subplatformInfo.SubplatformReferences.Count; index++)
        {
          readResult.SubplatformReferences[index].Name.ShouldEqual(subplatformInfo.SubplatformReferences[index].Name);

          // Data generator is allowed to produce null values for reference as is.
          if (subplatformInfo.SubplatformReferences[index] == null)
            continue;
          readResult.SubplatformReferences[index].IsCompileTimeOnly.ShouldEqual(
            subplatformInfo.SubplatformReferences[index].IsCompileTimeOnly);
        }
        // Closing the StreamReader also closes the memory stream, before the using block disposes
        // it.
        sr.Close();
      }
    }

    /// <summary>
    /// Reads hand-written XML text and checks the result against a separately built expected
    /// object.
    /// </summary>
    private static void DoTest([NotNull] string xmlFileContent, [NotNull] SubplatformInfo subplatformInfo)
    {
      using (var ms = new MemoryStream())
      {
        // Writes ASCII bytes while the XML declares utf-8; the test texts are plain ASCII, so the
        // bytes are the same.
        var sw = new StreamWriter(ms, Encoding.ASCII);
        Console.WriteLine("Dump xml content: {0}", xmlFileContent);
        sw.Write(xmlFileContent);
        // Flush is needed so the written text reaches the memory stream before it is rewound and
        // read.
        sw.Flush();

        ms.Seek(0, SeekOrigin.Begin);
        var readResult = SubPlatformInfoReader.Read(ms);

        readResult.ShouldNotBeNull();
        readResult.CompanyNameHuman.ShouldEqual(subplatformInfo.CompanyNameHuman);
        readResult.CompanyNameLegal.ShouldEqual(subplatformInfo.CompanyNameLegal);
        readResult.IsCompileTimeOnly.ShouldEqual(subplatformInfo.IsCompileTimeOnly);

        if (subplatformInfo.VersionOverride != null)
        {
          readResult.VersionOverride.ShouldNotBeNull();
          readResult.VersionOverride.ToString().ShouldEqual(subplatformInfo.VersionOverride.ToString());
        }

        readResult.SubplatformReferences.Count.ShouldEqual(subplatformInfo.SubplatformReferences.Count);
        for (int index = 0; index < subplatformInfo.SubplatformReferences.Count; index++)
        {
          readResult.SubplatformReferences[index].Name.ShouldEqual(subplatformInfo.SubplatformReferences[index].Name);

          // Data generator is allowed to produce null values for reference as is.
          if (subplatformInfo.SubplatformReferences[index] == null)
            continue;
          readResult.SubplatformReferences[index].IsCompileTimeOnly.ShouldEqual(
            subplatformInfo.SubplatformReferences[index].IsCompileTimeOnly);
        }
        // Closing the writer also closes the underlying memory stream.
        sw.Close();
      }
    }

    [Test]
    public void ShouldCorrectlyReadFullSubPlatformInfo()
    {
      DoTest(
        new SubplatformInfo(
          "TestCompanyHuman",
          "TestCompanyLegal",
          JetSemanticVersion.FromVersion4(new Version(1, 2, 3, 4)),
          new List<SubplatformReference> {
                                    new SubplatformReference { Name = new SubplatformName((RelativePath) "1/2/3") },
                                    new SubplatformReference { Name = new SubplatformName((RelativePath) "4/5/6"), IsCompileTimeOnly = true }
                                  },
          false)
        );
    }

    /// <summary>
    /// Uses the parameterless constructor, so every compared value comes from its defaults.
    /// </summary>
    [Test]
    public void ShouldCorrectlyReadMinimalSubPlatformInfo()
    {
      DoTest(
        new SubplatformInfo());
    }

    /// <summary>
    /// Passes null for legal name, version and references, checking that the reader yields matching
    /// defaults.
    /// </summary>
    [Test]
    public void ShouldCorrectlyReadMinimalSubPlatformInfoWithoutReferences()
    {
      DoTest(
        new SubplatformInfo("TestCompanyHuman", null, null, null, false));
    }

    [Test]
    public void ShouldCorrectlyReadUsualSubPlatformInfo()
    {
      // Uses references with only names set, leaving IsCompileTimeOnly at its default.
      DoTest(
        new SubplatformInfo(
          "TestCompanyHuman",
          null,
          null,
          new List<SubplatformReference> {
                                      new SubplatformReference { Name = new SubplatformName((RelativePath) "1/2/3") },
                                      new SubplatformReference { Name = new SubplatformName((RelativePath) "4/5/6") }
                                    },
          false)
        );
    }

    [Test]
    public void ShouldCorrectlyReadUsualSubPlatformInfoManualWritten()
    {
      // The XML uses backslash names while the expected names are built from forward-slash paths,
      // so this passes only if both forms compare equal as SubplatformName.
      DoTest(
        @"<?xml version=""1.0"" encoding=""utf-8""?>
<SubplatformInfo CompanyNameHuman=""TestCompanyHuman"" xmlns=""urn:schemas-jetbrains-com:build-subplatform-info"">
  <SubplatformInfo.SubplatformReferences>
    <SubplatformReference Name=""1\2\3"" />
    <SubplatformReference Name=""4\5\6"" />
  </SubplatformInfo.SubplatformReferences>
</SubplatformInfo>
",
        new SubplatformInfo(
          "TestCompanyHuman",
          null,
          null,
          new List<SubplatformReference> {
                                      new SubplatformReference { Name = new SubplatformName((RelativePath) "1/2/3") },
                                      new SubplatformReference { Name = new SubplatformName((RelativePath) "4/5/6") }
                                    },
          false)
        );
    }

    [Test]
    public void ShouldCorrectlyReadUsualSubPlatformInfoManualWrittenWithComment()
    {
      // The first reference sits in an XML comment, so the reader must skip it and return one
      // reference.
      DoTest(
        @"<?xml version=""1.0"" encoding=""utf-8""?>
<SubplatformInfo CompanyNameHuman=""TestCompanyHuman"" xmlns=""urn:schemas-jetbrains-com:build-subplatform-info"">
  <SubplatformInfo.SubplatformReferences>
    <!--<SubplatformReference Name=""1\2\3"" />-->
    <SubplatformReference Name=""4\5\6"" />
  </SubplatformInfo.SubplatformReferences>
</SubplatformInfo>
",
        new SubplatformInfo(
          "TestCompanyHuman",
          null,
          null,
          new List<SubplatformReference> {
                                      new SubplatformReference { Name = new SubplatformName((RelativePath) "4/5/6") }
                                    },
          false)
        );
    }

    [Test]
    public void ShouldCorrectlyReadCompileTimeOnly()
    {
      // Same data as the full test but with the top-level IsCompileTimeOnly set to true.
      DoTest(
        new SubplatformInfo(
          "TestCompanyHuman",
          "TestCompanyLegal",
          JetSemanticVersion.FromVersion4(new Version(1, 2, 3, 4)),
          new List<SubplatformReference> {
                                    new SubplatformReference { Name = new SubplatformName((RelativePath) "1/2/3")},
                                    new SubplatformReference { Name = new SubplatformName((RelativePath) "4/5/6"), IsCompileTimeOnly = true}
                                  },
          true)
        );
    }
  }
}
