using System.Collections.Generic;
using System.Linq;
using JetBrains.UI.RichText;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class AnnotationTests
  {
    /// <summary>A value hint's annotation as the presenter composes it: a linked type name covers its own text, and
    /// an annotation appended after a name keeps its links on the text they cover and their actions.</summary>
    [Test]
    public void AppendedLinksStayOnTheirText()
    {
      var followed = new List<string>();
      var value = new Annotation(new RichText("{", TextStyle.Default));
      value.Append(new RichText("Shop.Cart"), () => followed.Add("Shop.Cart"));
      value.Append("}", TextStyle.Default);
      var hint = new Annotation(new RichText("cart"));
      hint.Append(" = ", TextStyle.Default);

      hint.Append(value);

      Assert.That(hint.Text.Text, Is.EqualTo("cart = {Shop.Cart}"));
      var link = hint.Hyperlinks.Single();
      Assert.That(hint.Text.Text.Substring(link.Range.StartOffset, link.Range.Length), Is.EqualTo("Shop.Cart"));
      link.LinkAction();
      Assert.That(followed, Is.EqualTo(new[] {"Shop.Cart"}));
      Assert.That(value.Hyperlinks.Single().Range.StartOffset, Is.EqualTo(1), "the appended annotation's own links stay");
    }
  }
}
