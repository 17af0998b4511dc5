// Stand-in for the product's presenter of XML documentation as rich text: the text of the documentation's summary.
using System.Xml;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Presentation
{
  public class XmlDocRichTextPresenter
  {
    private XmlDocRichTextPresenter(RichText richText)
    {
      RichText = richText;
    }

    public RichText RichText { get; }

    /// <summary>The summary of the documentation (all its text where it has none); the flag, language and module are for
    /// reading only.</summary>
    public static XmlDocRichTextPresenter Run(XmlNode xmlDoc, bool includeSummaryOnly, PsiLanguageType language, IPsiModule module) =>
      new XmlDocRichTextPresenter(new RichText((xmlDoc.SelectSingleNode("summary") ?? xmlDoc).InnerText.Trim()));
  }
}
