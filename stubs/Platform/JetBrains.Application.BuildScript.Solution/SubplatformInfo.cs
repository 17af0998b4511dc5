// Stand-in for the platform's description of a subplatform (its Subplatform.xml): the company's names, a version that
// overrides the product's, the subplatforms it refers to, and whether only the build needs it.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public class SubplatformInfo
  {
    public SubplatformInfo()
    {
    }

    public SubplatformInfo(string companyNameHuman, string companyNameLegal, JetSemanticVersion versionOverride, List<SubplatformReference> subplatformReferences, bool isCompileTimeOnly)
    {
      CompanyNameHuman = companyNameHuman;
      CompanyNameLegal = companyNameLegal;
      VersionOverride = versionOverride;
      if (subplatformReferences != null)
        SubplatformReferences.AddRange(subplatformReferences);
      IsCompileTimeOnly = isCompileTimeOnly;
    }

    public string CompanyNameHuman { get; set; }

    public string CompanyNameLegal { get; set; }

    public JetSemanticVersion VersionOverride { get; set; }

    public List<SubplatformReference> SubplatformReferences { get; } = new List<SubplatformReference>();

    public bool IsCompileTimeOnly { get; set; }
  }
}
