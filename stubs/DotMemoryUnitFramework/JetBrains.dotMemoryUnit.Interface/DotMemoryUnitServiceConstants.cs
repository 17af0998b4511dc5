// Stand-in for the memory unit-testing framework's constants of the server: its exit codes and the command-line
// style it was started with.
namespace JetBrains.dotMemoryUnit.Interface
{
  public static class DotMemoryUnitServiceConstants
  {
    /// <summary>The style of the server's command line that the client is to expect: 2, the older one, by default.</summary>
    public static int CompatibilityVersion { get; set; } = 2;

    public static class ExitCode
    {
      public const int Success = 0;
      public const int Failure = 1;
      public const int InvalidUsage = 2;
      public const int UserAbort = 3;
    }
  }
}
