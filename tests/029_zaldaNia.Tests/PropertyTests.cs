using System;
using NUnit.Framework;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A property that GraphML writes: its value is read from the owner, and a failed read is not taken for a null value.
  /// </summary>
  public class PropertyTests
  {
    public class Owner
    {
      private int reads;

      public string Name
      {
        get
        {
          if (reads++ == 0)
          {
            throw new InvalidOperationException("not ready");
          }
          return "ready";
        }
      }
    }

    [Test]
    public void AValueWhoseReadFailedIsReadAgain()
    {
      var property = new Property(typeof(Owner).GetProperty("Name"), new Owner());

      Assert.Throws<Exception>(() => { object unused = property.Value; });
      Assert.That(property.Value, Is.EqualTo("ready"));
    }
  }
}
