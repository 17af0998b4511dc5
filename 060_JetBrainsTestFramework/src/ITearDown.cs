namespace JetBrains.TestFramework
{
  /// <summary>A component of the test shell whose state is cleaned after each test (see TearDownComponents).</summary>
  public interface ITearDown
  {
    void TearDown();
  }
}
