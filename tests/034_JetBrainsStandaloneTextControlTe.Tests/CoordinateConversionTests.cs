using System.Text;
using ActiproSoftware.Text.Implementation;
using JetBrains.DocumentModel;
using NUnit.Framework;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class CoordinateConversionTests
  {
    [Test]
    public void ARangeOfTheDocumentIsTheSameLinesAndColumnsOfTheEditorsText()
    {
      // The document keeps Windows line breaks; the editor's text has line feeds only, so offsets differ past a break.
      var document = new Document("ab\r\ncdef\r\ng", Encoding.UTF8);
      var snapshot = new TextSnapshot("ab\ncdef\ng");

      var range = new JetBrains.Util.TextRange(5, 8).ToActiproTextRange(document, snapshot);
      Assert.That((range.StartOffset, range.EndOffset), Is.EqualTo((4, 7)));

      var back = new ActiproSoftware.Text.TextSnapshotRange(snapshot, range).ToDocumentTextRange(document);
      Assert.That((back.StartOffset, back.EndOffset), Is.EqualTo((5, 8)));
    }
  }
}
