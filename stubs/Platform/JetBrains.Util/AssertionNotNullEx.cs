// Stand-in for the platform's assertion, called on the value, that it is not null.
namespace JetBrains.Util
{
  public static class AssertionNotNullEx
  {
    /// <summary>Throws with the message when the value is null.</summary>
    public static void AssertNotNull(this object value, string message) => Assertion.AssertNotNull(value, message);
  }
}
