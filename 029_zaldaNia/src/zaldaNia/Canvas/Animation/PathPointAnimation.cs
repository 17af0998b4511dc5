using System;
using System.Windows;

using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Animation {
  /// <summary>
  /// Moves a point along a path.
  /// </summary>
  /// <remarks>
  /// The animation will have approximately constant speed.
  /// </remarks>
  public class PathPointAnimation : IAnimation {
    private readonly GeometryPath _path;

    // the point to move
    private readonly IPositionSettable _point;

    private readonly TimeSpan _preferredAnimationDuration;

    /// <summary>
    /// Creates a new instance that animates the point to move along the path.
    /// </summary>
    /// <param name="point">The point to move.</param>
    /// <param name="path">The path that defines the movement.</param>
    /// <param name="preferredDuration">The preferred duration of the animation.</param>
    public PathPointAnimation(IPositionSettable point, GeometryPath path, TimeSpan preferredDuration) {
      _point = point;
      _path = path;
      _preferredAnimationDuration = preferredDuration;
    }

    #region IAnimation Members

    public virtual void Initialize() {}

    public virtual void Update(double time) {
      // The time is treated as the normalized parameter, 0 at the path start and 1 at its end.
      PointD p = GetPointOnPath(_path, time);
      _point.X = p.X;
      _point.Y = p.Y;
    }

    public virtual void Finish() {}

    /// <inheritdoc/>
    public TimeSpan PreferredDuration {
      get { return _preferredAnimationDuration; }
    }

    #endregion

    /// <summary>
    /// Returns an interpolated point according to a normalized parameter t.
    /// </summary>
    /// <param name="path">The path to retrieve the point at the specified normalized time from.</param>
    /// <param name="t">The normalized time to retrieve the point for along the specified path.</param>
    /// <returns>The point on the specified path at the specified normalized time.</returns>
    private static PointD GetPointOnPath(GeometryPath path, double t) {
      // The whole path is flattened and measured on every call, so each update walks the path
      // twice.
      double pathLength = PathLength(path);
      double length = pathLength*t;

      // Resolution 1.0 must match the one used in PathLength so segment lengths sum to the same
      // total.
      PathCursor pip = new PathCursor(path, 1.0);
      if (pip.IsFinished()) {
        throw new Exception("path without any coordinates");
      }

      PointD p1 = pip.GetStart();
      PointD p2 = pip.GetEnd();

      double soFar = 0.0d;
      double previous = 0.0d;

      while (pip.HasCurrent()) {
        PointD delta = p2 - p1;
        double sl = delta.VectorLength;
        soFar += sl;

        // Stops at the first segment whose end reaches fraction t; the remaining distance is then
        // interpolated within that segment, which gives roughly constant speed.
        if (soFar/pathLength >= t) {
          // Distance past the start of this segment, e.g. length 30 with previous 20 on a segment
          // of length 20 gives halfway along it.
          double travel = length - previous;
          delta *= (travel/sl);
          return p1 + delta;
        }
        previous = soFar;
        pip.Advance();
        if (pip.HasCurrent()) {
          p1 = pip.GetStart();
          p2 = pip.GetEnd();
        }
      }
      // Reached only when t exceeds the covered fraction, e.g. above 1; the point then stays at
      // the last segment's end.
      return p2;
    }

    /// <summary>
    /// Computes the total length of the path.
    /// </summary>
    private static double PathLength(GeometryPath path) {
      // compute euclidean distance between consecutive points on the path
      double pathLength = 0.0;
      PathCursor pip = new PathCursor(path, 1.0);
      while (pip.HasCurrent()) {
        pathLength += pip.GetDirection().VectorLength;
        pip.Advance();
      }
      return pathLength;
    }

    /// <summary>
    /// Helper class to walk the line segments of a flattened path.
    /// </summary>
    internal class PathCursor {
      private double[] _pairs;
      private bool _dirty;
      private readonly GeometryPath _path;
      private readonly GeometryPath.PathCursor _enumerator;

      public PathCursor(GeometryPath p, double resolution) {
        _path = p.Flatten(resolution);
        _enumerator = _path.GetCursor();
        _pairs = null;
        InitPairs();
      }

      public bool HasCurrent() {
        return _pairs != null;
      }

      public bool IsFinished() {
        return !HasCurrent();
      }

      public double[] GetCoordinates() {
        return HasCurrent() ? _pairs : null;
      }

      public PointD GetStart() {
        return HasCurrent() ? new PointD(_pairs[0], _pairs[1]) : PointD.Origin;
      }

      public PointD GetEnd() {
        return HasCurrent() ? new PointD(_pairs[2], _pairs[3]) : PointD.Origin;
      }

      public PointD GetDirection() {
        // Without a current segment this returns a unit vector, but PathLength only calls it while
        // a segment exists.
        return HasCurrent() ? GetEnd() - GetStart() : new PointD(1, 0);
      }

      public void Advance() {
        // _dirty means the enumerator still holds an unread point; it becomes the new end while
        // the old end becomes the start.
        if (_dirty) {
          double[] swap = new double[2];
          _pairs[0] = _pairs[2];
          _pairs[1] = _pairs[3];
          _enumerator.GetSegment(swap);
          _pairs[2] = swap[0];
          _pairs[3] = swap[1];
          _dirty = _enumerator.MoveNext();
        } else {
          // No further point exists, so the cursor is finished.
          _pairs = null;
        }
      }

      private void InitPairs() {
        double[] coords = new double[2];
        _dirty = _enumerator.MoveNext();
        if (_dirty) {
          _pairs = new double[4];
          _enumerator.GetSegment(coords);
          _pairs[0] = coords[0];
          _pairs[1] = coords[1];
          _dirty = _enumerator.MoveNext();
        }
        // A path with a single point yields no segment, so the cursor starts out finished.
        if (_dirty) {
          _enumerator.GetSegment(coords);
          _pairs[2] = coords[0];
          _pairs[3] = coords[1];
          _dirty = _enumerator.MoveNext();
        } else {
          _pairs = null;
        }
      }
    }
  }
}
