/*
 * Rounds tracked durations up to a power-of-two multiple of a starting step, so that nearby values
 * fall into the same bucket.
 */
namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface
{
  public static class ParameterValuesQuantizers
  {
    public static class SharedParameterValuesQuantizers
    {
      /// <summary>The first of 100, 200, 400, … that the value doesn't exceed.</summary>
      public static readonly IParameterValuesQuantizer ExponentialWithInitialStepHundred = new Exponential(100);
    }

    private sealed class Exponential : IParameterValuesQuantizer
    {
      private readonly long myInitialStep;

      public Exponential(long initialStep) => myInitialStep = initialStep;

      public long Quantize(long value)
      {
        var step = myInitialStep;
        // Doubles until the step reaches the value. With a step of 100, 250 gives 400, 200 stays
        // 200, and zero or a negative value gives 100.
        while (step < value)
          step *= 2;
        return step;
      }
    }
  }
}
