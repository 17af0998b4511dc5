using System;
using System.Windows;
using zaldaNia.Geometry;

namespace zxGs
{
#pragma warning restore 1591
  /// <summary>
  /// Ring buffer of timestamped samples; each slot holds the time followed by the coordinates, so
  /// with dimensions 2 a slot is 3 doubles.
  /// </summary>
  sealed class SampleBuffer
#pragma warning restore 1591
  {
    private readonly int dimensions;
    private readonly int capacity;
    private readonly double[] samples;

    private int nextIndex;
    private int count;

    /// <summary>
    /// Initializes a new instance of the <see cref="SampleBuffer"/> class.
    /// </summary>
    /// <param name="dimensions">The dimension of the samples to be buffered.</param>
    /// <param name="capacity">The buffer's capacity.</param>
    public SampleBuffer(int dimensions, int capacity)
    {
      this.dimensions = dimensions;
      this.capacity = capacity;
      this.samples = new double[capacity * (1 + dimensions)];
    }

    /// <summary>
    /// Add a data point to the buffer.
    /// </summary>
    public void Add(double[] sample, double time)
    {
      int offset = nextIndex * (1 + dimensions);

      // The time goes first in the slot; all readers expect the coordinates to start at offset +
      // 1.
      samples[offset++] = time;

      for (int i = 0; i < dimensions; i++)
      {
        samples[offset++] = sample[i];
      }

      // Wraps to 0 after capacity, overwriting the oldest slot; count keeps growing past capacity.
      nextIndex = ++nextIndex % capacity;
      count++;
    }

    /// <summary>
    /// Returns a line point + direction * t through the two newest samples, or null with fewer than
    /// two.
    /// </summary>
    public double[][] ComputeLastSegment()
    {
      if (count >= 2)
      {
        int head = nextIndex;
        int size = capacity;

        // Get the offsets in the cyclic array of the last two samples.
        int last = ((head - 1 + size)%size)*(dimensions + 1) + 1;
        int previous = ((head - 2 + size)%size)*(dimensions + 1) + 1;

        double[] point = new double[dimensions];
        double[] direction = new double[dimensions];

        double previousTime = samples[previous - 1];
        double lastTime = samples[last - 1];

        Array.Copy(samples, previous, point, 0, dimensions);
        Array.Copy(samples, last, direction, 0, dimensions);

        // Two samples with equal times give a zero delta, so no segment is returned.
        double timeDelta = lastTime - previousTime;
        if (timeDelta == 0)
        {
          return null;
        }

        for (int i = 0; i < dimensions; i++)
        {
          // The unknown parameters.
          direction[i] = (direction[i] - point[i])/timeDelta;

          // Represent the position x as x = point + direction * time.
          point[i] -= previousTime*direction[i];
        }

        return new[] {point, direction};
      }

      return null;
    }

    /// <summary>
    /// Compute a linear approximation (regression line).
    /// </summary>
    /// <param name="start">Start of interval in which samples are considered.</param>
    /// <param name="end">End of interval in which samples are considered.</param>
    /// <param name="discretization">Step size on arc length.</param>
    /// <returns>The point and direction vector 
    /// describing the regression line.</returns>
    [CanBeNull]
    public double[][] ComputeRegression(double start, double end, double discretization)
    {
      // Least squares fit of each coordinate against time over samples in start..end, walking from
      // newest to oldest.
      int sampleCount = 0;
      double minTime = double.MaxValue;
      double maxTime = double.MinValue;

      double sumTimeSquared = 0;
      double sumTime = 0;
      double[] sumValue = new double[dimensions];
      double[] sumTimeValue = new double[dimensions];

      // Caps count at capacity so the loop never revisits overwritten slots.
      count = Math.Min(capacity, count);

      for (int index = 0; index < count; index++)
      {
        int offset = ((nextIndex - 1 - index + capacity)%capacity)*(1 + dimensions);

        double time = samples[offset++]; // get parameter value

        // Stops at the first sample outside the window; older ones are not examined.
        if (time < start) break;
        if (time > end) break;

        sampleCount++;

        minTime = Math.Min(minTime, time);
        maxTime = Math.Max(maxTime, time);

        sumTime += time;
        sumTimeSquared += time*time;

        for (int dim = 0; dim < dimensions; dim++)
        {
          double value = samples[offset++];

          sumValue[dim] += value;
          sumTimeValue[dim] += time*value;
        }
      }

      if (sampleCount == 0)
      {
        return null;
      }
      // A single sample gives that position with a zero direction.
      if (sampleCount == 1)
      {
        return new[]
          {
            sumValue,
            new double[dimensions]
          };
      }
      // Samples that span too short a time give no usable slope, so no result is returned.
      if (maxTime - minTime <= discretization)
      {
        return null;
      }

      double[] slope = new double[dimensions],
        intercept = new double[dimensions];

      double denominator = sampleCount*sumTimeSquared - sumTime*sumTime;
      // A near-zero denominator means all times are nearly equal; slope and intercept then stay
      // zero.
      if (Math.Abs(denominator) > 0.000001)
      {
        for (int dim = 0; dim < dimensions; dim++)
        {
          slope[dim] = (sampleCount*sumTimeValue[dim] - sumTime*sumValue[dim])/denominator;
          intercept[dim] = (sumValue[dim]*sumTimeSquared - sumTime*sumTimeValue[dim])/denominator;
        }
      }
      return new[]
        {
          intercept,
          slope
        };
    }

    public void Clear()
    {
      count = 0;
    }

    /// <summary>
    /// Gets the last element in the queue.
    /// </summary>
    internal double[] GetLastSample()
    {
      // Returns time then coordinates of the newest sample, or null when the buffer is empty.
      if (count > 0)
      {
        int sampleSize = dimensions + 1;
        double[] result = new double[sampleSize];
        int offset = ((nextIndex - 1 + capacity)%capacity)*sampleSize;
        Array.Copy(samples, offset, result, 0, sampleSize);
        return result;
      }
      return null;
    }
  }

#pragma warning restore 1591
  /// <summary>
  /// Records pointer locations in a buffer of two-dimensional samples and estimates motion from
  /// them.
  /// </summary>
  class MotionRecorder
#pragma warning restore 1591
  {
    private readonly SampleBuffer buffer;

    /// <summary>
    /// The buffer holds the last discretizationFrames locations, 40 by default.
    /// </summary>
    public MotionRecorder(int discretizationFrames = 40)
    {
      this.buffer = new SampleBuffer(2, discretizationFrames);
    }

    public void Reset()
    {
      buffer.Clear();
    }

    public void AddLocation(PointD location)
    {
      double time = JVBj.a();

      buffer.Add(new[]
        {
          location.X,
          location.Y
        }, time);
    }

    /// <summary>
    /// Fits over the last timeSpan seconds and returns the position at the current time and the
    /// velocity, or null.
    /// </summary>
    [CanBeNull]
    public PointD[] EstimateMotion(double discretization = 0.05, double timeSpan = 0.2)
    {
      double now = JVBj.a();
      double start = now - timeSpan;
      double[][] regression = buffer.ComputeRegression(start, now, discretization);

      if (regression == null)
      {
        return null;
      }

      // Evaluates intercept + slope * now per axis to get the position now.
      var position = new PointD(regression[0][0] + regression[1][0]*now, regression[0][1] + regression[1][1]*now);
      var direction = new PointD(regression[1][0], regression[1][1]);

      return new[]
        {
          position,
          direction
        };
    }

    /// <summary>
    /// True when nothing is recorded, or when location lies within 5 of the last sample recorded
    /// before timeLimit.
    /// </summary>
    internal bool IsAtRest(double timeLimit, PointD location)
    {
      double[] lastSample = buffer.GetLastSample();
      if (lastSample != null)
      {
        var lastLocation = new PointD(lastSample[1], lastSample[2]);
        return location.sxyG(lastLocation) < 5 && lastSample[0] < timeLimit;
      }
      return true;
    }

    /// <summary>
    /// Gets the derivative using the last two recorded samples.
    /// </summary>
    public PointD[] GetDerivative()
    {
      double now = JVBj.a();
      double[][] segment = buffer.ComputeLastSegment();
      if (segment == null)
      {
        return null;
      }

      // Extrapolates the last segment to the current time.
      var position = new PointD(segment[0][0] + segment[1][0]*now, segment[0][1] + segment[1][1]*now);
      var direction = new PointD(segment[1][0], segment[1][1]);
      return new[]
        {
          position,
          direction
        };
    }
  }
}
