namespace JetBrains.TestFramework
{
  /// <summary>The same as ITearDown, for components of the older form.</summary>
  public interface IObsoleteTearDown
  {
    void TearDown();
  }
}
