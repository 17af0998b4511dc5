/*
 * Solves 3x3 linear systems by Cramer's rule and multiplies a matrix by a vector; ColorChunkImage
 * uses both to move color vectors into a basis and back out again.
 */
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  internal static class MatrixUtil
  {
    [NotNull]
    public static double[] SolveEquations([NotNull] double[,] a, [NotNull] double[] b)
    {
      // Each unknown is the determinant of a with that column replaced by b, divided by det(a).
      // For example, with a as the identity and b = {2,3,4}, det is 1 and the replaced matrices
      // have determinants 2, 3 and 4, so x = {2,3,4}. When det is 0, the double divisions give
      // infinity or NaN instead of throwing.
      var x = new double[3];
      var det = Determinant(a);
      var det1 = ChangeColumn(a, b, colNo: 0);
      var det2 = ChangeColumn(a, b, colNo: 1);
      var det3 = ChangeColumn(a, b, colNo: 2);

      x[0] = Determinant(det1) / det;
      x[1] = Determinant(det2) / det;
      x[2] = Determinant(det3) / det;
      return x;
    }

    [NotNull]
    private static double[,] ChangeColumn([NotNull] double[,] A, [NotNull] double[] b, int colNo)
    {
      // Cloning leaves a unchanged for the other column replacements.
      var newMatrix = (double[,])A.Clone();

      newMatrix[0, colNo] = b[0];
      newMatrix[1, colNo] = b[1];
      newMatrix[2, colNo] = b[2];
     
      return newMatrix;
    }

    private static double Determinant([NotNull] double[,] a)
    {
      // Cofactor expansion along the first row.
      return 0
             + a[0, 0]*(a[1, 1]*a[2, 2] - a[1, 2]*a[2, 1])
             - a[0, 1]*(a[1, 0]*a[2, 2] - a[1, 2]*a[2, 0])
             + a[0, 2]*(a[1, 0]*a[2, 1] - a[1, 1]*a[2, 0]);
    }

    [NotNull]
    public static double[] Multiply([NotNull] double[,] matrix, [NotNull] double[] vector)
    {
      // The sizes come from the matrix, so any shape works; vector must have at least as many
      // entries as the matrix has columns.
      var rezRowCount = matrix.GetLength(0);
      var myColCount = matrix.GetLength(1);

      var vectorResult = new double[rezRowCount];
      for (var i = 0; i < rezRowCount; i++)
      {
        double sum = 0;
        for (var j = 0; j < myColCount; j++)
        {
          sum += matrix[i, j]*vector[j];
        }
        vectorResult[i] = sum;
      }
      return vectorResult;
    }
  }
}
