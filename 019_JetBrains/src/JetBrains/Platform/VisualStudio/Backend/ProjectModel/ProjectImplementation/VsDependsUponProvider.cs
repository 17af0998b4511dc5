/*
 * Suggests the names of the files a project file depends upon, such as the markup page behind a
 * code-behind file or the source file behind a designer file. It does this by matching the file
 * name against a static suffix table and replacing the matched suffix, yielding one candidate per
 * match.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectImplementation;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.ProjectImplementation
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class VsDependsUponProvider : DependsUponProvider
  {
    /// <summary>
    /// Keys are suffixes of the dependent file and values are what replaces them. One name can
    /// match several keys: "Page.aspx.designer.cs" matches ".aspx.designer.cs" and ".designer.cs",
    /// yielding "Page.aspx" and "Page.aspx.cs".
    /// </summary>
    private static readonly IDictionary<string, string> ourNameSuffixMap =
      new Dictionary<string, string>
      {
        {".asax.cs", ".asax"}, {".asax.designer.cs", ".asax"}, {".asax.vb", ".asax"}, {".asax.designer.vb", ".asax"},
        {".aspx.cs", ".aspx"}, {".aspx.designer.cs", ".aspx"}, {".aspx.vb", ".aspx"}, {".aspx.designer.vb", ".aspx"},
        {".ascx.cs", ".ascx"}, {".ascx.designer.cs", ".ascx"}, {".ascx.vb", ".ascx"}, {".ascx.designer.vb", ".ascx"},
        {".designer.cs", ".cs"}, {".generated.cs", ".cs"}, {".designer.vb", ".vb"}, {".generated.vb", ".vb"},
        {".xaml.cs", ".xaml"}, {".xaml.vb", ".xaml"},
        {".cshtml.cs", ".cshtml"}, {".cshtml.vb", ".cshtml"},
        {".razor.cs", ".razor"}, {".razor.vb", ".razor"},
      };

    protected override IEnumerable<string> GetDependsUponNameCandidates(IProjectFile projectFile)
    {
      var fileName = projectFile.Name;

      foreach (var pair in ourNameSuffixMap)
      {
        var suffix = pair.Key;
        // The match ignores case, so "Form1.Designer.cs" still yields "Form1.cs".
        if (fileName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
        {
          // The matched suffix is cut off and the mapped one appended, e.g. "Default.aspx.cs"
          // minus ".aspx.cs" gives "Default", plus ".aspx" gives "Default.aspx".
          var candidate = fileName.Substring(0, fileName.Length - suffix.Length) + pair.Value;
          yield return candidate;
        }
      }
    }
  }
}
