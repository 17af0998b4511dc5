// Stand-in for the product's presentation of a candidate's parameter: its name, its direction (ref, out; null for none)
// and its description.
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public class ParamPresentationInfo
  {
    public RichText Name { get; set; }

    public string Direction { get; set; }

    public RichTextBlock Description { get; set; }
  }
}
