// Stand-in for the Should library's assertions on values, failing through NUnit's Assert.
using NUnit.Framework;

namespace Should
{
  public static class ObjectAssertExtensions
  {
    public static void ShouldNotBeNull(this object value) => Assert.IsNotNull(value);

    public static void ShouldEqual<T>(this T actual, T expected) => Assert.AreEqual(expected, actual);
  }
}
