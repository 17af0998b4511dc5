// Stand-in for the platform's reader of a subplatform's description: the XML of SubplatformInfo (its values as
// attributes, the references as SubplatformReference elements in SubplatformInfo.SubplatformReferences), in any
// namespace; comments are skipped.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public static class SubPlatformInfoReader
  {
    public static SubplatformInfo Read(Stream stream)
    {
      var root = XDocument.Load(stream).Root ?? throw new InvalidDataException("No SubplatformInfo element.");
      string Attribute(XElement element, string name) => element.Attribute(name)?.Value;
      bool Flag(XElement element, string name) => bool.TryParse(Attribute(element, name), out var value) && value;
      var info = new SubplatformInfo
      {
        CompanyNameHuman = Attribute(root, "CompanyNameHuman"),
        CompanyNameLegal = Attribute(root, "CompanyNameLegal"),
        VersionOverride = Attribute(root, "VersionOverride") is string version ? JetSemanticVersion.Parse(version) : null,
        IsCompileTimeOnly = Flag(root, "IsCompileTimeOnly")
      };
      foreach (var reference in root.Descendants().Where(e => e.Name.LocalName == "SubplatformReference"))
        info.SubplatformReferences.Add(new SubplatformReference
        {
          Name = new SubplatformName(RelativePath.Parse(Attribute(reference, "Name") ?? "")),
          IsCompileTimeOnly = Flag(reference, "IsCompileTimeOnly")
        });
      return info;
    }
  }
}
