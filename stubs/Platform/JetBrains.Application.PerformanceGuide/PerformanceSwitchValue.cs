// Stand-in for the platform's value of a performance guide's switch: its state and the setting's current value.
namespace JetBrains.Application.PerformanceGuide
{
  public class PerformanceSwitchValue
  {
    public PerformanceSwitchValue(PerformanceSwitchState state, string currentValue)
    {
      State = state;
      CurrentValue = currentValue;
    }

    public PerformanceSwitchState State { get; }

    public string CurrentValue { get; }
  }
}
