// Stand-in for the platform's state of a performance guide's switch: whether its setting has the recommended value.
namespace JetBrains.Application.PerformanceGuide
{
  public enum PerformanceSwitchState
  {
    Unknown,
    Correct,
    Incorrect
  }
}
