// Stand-in for the platform's performance guide's switch: a setting of the host or the product that slows work, which
// the guide shows by its id and name and can switch to the value it recommends.
namespace JetBrains.Application.PerformanceGuide
{
  public interface IPerformanceSwitchHandler
  {
    string Id { get; }

    string Name { get; }

    /// <summary>Reads the setting's value and tells whether it is the recommended one.</summary>
    System.Threading.Tasks.Task<PerformanceSwitchValue> UpdateStateAsync(JetBrains.Lifetimes.Lifetime lifetime);

    /// <summary>Sets the setting to the value of the state asked for (the recommended one for Correct).</summary>
    System.Threading.Tasks.Task<PerformanceSwitchValue> SetStateAsync(JetBrains.Lifetimes.Lifetime lifetime, PerformanceSwitchState state);
  }
}
