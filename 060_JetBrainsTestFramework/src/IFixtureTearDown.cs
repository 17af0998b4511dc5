namespace JetBrains.TestFramework
{
  /// <summary>A component of the test shell whose state is cleaned after each fixture (see TearDownComponents).</summary>
  public interface IFixtureTearDown
  {
    void FixtureTearDown();
  }
}
