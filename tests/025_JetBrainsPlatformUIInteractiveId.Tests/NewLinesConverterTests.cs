using System.Globalization;
using System.Windows.Data;
using NUnit.Framework;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Tests
{
  [TestFixture]
  public class NewLinesConverterTests
  {
    [Test]
    public void OneLineEditShowsLineBreaksAsReturnSymbolsAndTakesThemBack()
    {
      IValueConverter converter = NewLinesConverter.Instance;
      Assert.That(converter.Convert("first\nsecond\r\nthird", typeof(string), null, CultureInfo.InvariantCulture), Is.EqualTo("first↵second\r↵third"));
      Assert.That(converter.ConvertBack("first↵second", typeof(string), null, CultureInfo.InvariantCulture), Is.EqualTo("first\nsecond"));
      Assert.That(converter.Convert(42, typeof(string), null, CultureInfo.InvariantCulture), Is.Null);
    }
  }
}
