using System;
using System.Drawing;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  internal static class ColorProgressUtil
  {
    /// <summary>
    /// Recolours the bitmap in place, treating each pixel as an offset from white and rescaling it
    /// so the offset farthest from white ends up matching the target colour's distance from white.
    /// </summary>
    public static void ColorChunkImage([NotNull] Bitmap image, Color color)
    {
      var originColor = Color.White;

      // most distinct color in the image 
      var mostDistinctColor = originColor;
      // Starts below any real distance so the first pixel always becomes the most distinct one; an
      // image that is entirely white leaves white as the result with distance zero.
      double maxDistance = int.MinValue;
      for (var x = 0; x < image.Width; x++)
      for (var y = 0; y < image.Height; y++)
      {
        var currentColor = image.GetPixel(x, y);
        var currentColorDistance = Vector.FromColor(currentColor, originColor).Length;
        if (currentColorDistance > maxDistance)
        {
          maxDistance = currentColorDistance;
          mostDistinctColor = currentColor;
        }
      }
      
      Converter<Vector, Vector> vectorTransformation;

      // If the target colour is white this is zero, and every ratio of maxDistance to it below
      // divides by zero.
      var myColorDistance = Vector.FromColor(color, originColor).Length;

      // Построим базис так чтобы он включал два цвета: цвет в который красим и самый отличный цвет в картинке
      var ax = Vector.FromColor(color, originColor);
      var bx = Vector.FromColor(mostDistinctColor, originColor);
      var cx = Vector.Multiply(ax, bx);

      // A zero cross product means the target and the most distinct colour lie on one line through
      // white, so no three-vector basis exists and a plain scale is used instead.
      if (cx.Length == 0)
        // Если эти векторы лежат на одной прямой - построить базис не получилось, значит трансформацию можно сразу упростить
        vectorTransformation = input => (input * (maxDistance / myColorDistance));
      else
      {
        var A = new[,]
          {
            {ax.X, bx.X, cx.X},
            {ax.Y, bx.Y, cx.Y},
            {ax.Z, bx.Z, cx.Z}
          }; // матрица перехода, по строкам смотреть компоненты векторов ax, bx, cx - базиса
        var AR = new[,]
          {
            {bx.X, ax.X, cx.X},
            {bx.Y, ax.Y, cx.Y},
            {bx.Z, ax.Z, cx.Z}
          }; // матрица обратного перехода, для случая, когда ax и bx изначально задом наперед, модифицировать ее пришлось... порой вообще не понимаю, что я делаю...

        vectorTransformation = input =>
        {
          // переводим вектор в базис ax, bx, cx
          var br = new[] {input.X, input.Y, input.Z};
          // Solves A·X = input, so X holds the input's coordinates in the ax, bx, cx basis; A must
          // have a nonzero determinant here.
          var X = MatrixUtil.SolveEquations(A, br);
          
          // и из базиса назад в нормальные координаты
          var newV = MatrixUtil.Multiply(AR, X);
          return new Vector(newV[0], newV[1], newV[2]) * (maxDistance / myColorDistance);
        };
      }

      Converter<Color, Color> converter = input =>
      {
        var inputAsVector = Vector.FromColor(input, originColor);
        var resultVector = vectorTransformation(inputAsVector);
        var resultColor = resultVector.ToColor(originColor);
        // Keeps the alpha of the target colour for every pixel, so the source pixel's alpha is
        // dropped.
        return Color.FromArgb(color.A, resultColor);
      };

      ProcessBitmap(image, converter);
    }

    /// <summary>
    /// Pixels are converted one at a time with GetPixel and SetPixel, and each distinct colour is
    /// converted only once because results are cached.
    /// </summary>
    private static void ProcessBitmap(Bitmap bitmap, Converter<Color, Color> converter)
    {
      //Cache transformation results
      var cache = new System.Collections.Generic.Dictionary<Color, Color>();

      for (var x = 0; x < bitmap.Width; x++)
      for (var y = 0; y < bitmap.Height; y++)
      {
        var originalColor = bitmap.GetPixel(x, y);
        Color newColor;
        // Equal pixel values always give the same result, so a cache hit saves the matrix solve.
        if (!cache.TryGetValue(originalColor, out newColor))
        {
          newColor = converter(originalColor);
          cache.Add(originalColor, newColor);
        }

        bitmap.SetPixel(x, y, newColor);
      }
    }
  }
}
