// Stand-in for the platform's handler of making the project model's files writable.

namespace JetBrains.ProjectModel.Model2.Transaction
{
  public static class EnsureWritableHandler
  {
    public enum QueryIsWritableResult
    {
    }
  }
}
