/*
 * Picks how many rows to split a number of indicators into for a view of a given size, then
 * derives per-indicator sizes. Run estimates three real-valued row counts: from a minimum row
 * height and from minimum and maximum width-to-height ratios. It snaps each one to a row count
 * that matches a whole number of columns and chooses between them by comparison. CalculatedLayout
 * keeps the choice and gives the visual size in view units and a logical size scaled to
 * NaturalIndicatorHeight.
 */
using System;
using JetBrains.UI.Extensions;
using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
    /// <summary>
    /// Calculator for the layout strategy of indicators with number of columns to use
    /// </summary>
    public static class DashboardLayoutCalculator
    {
        /// <summary>
        /// Indicator width is kept between about 1.618 times its height (the golden ratio) and 8
        /// times its height.
        /// </summary>
        public static readonly double
            MaxIndicatorWidthToHeightFactor = 8, //purely cosmetic, there's no minimum preferred width
            MinIndicatorWidthToHeightFactor = (Math.Sqrt(5) + 1) / 2, //purely cosmetic, there's no maximum preferred width
            MinPreferredRowHeight = 24 //minimum preferred height of a row
            
            //NaturalIndicatorHeight is the natural height of the indicator, does not affect layout at all, appearance only
            ;
        
        public static readonly double NaturalIndicatorHeight = 24;
        
        public static Size DefaultIndicatorSize {
            // About 38.8 by 24.
            get { return new Size(MinPreferredRowHeight * MinIndicatorWidthToHeightFactor, MinPreferredRowHeight); }
        }

        public static int GetColumnCountFromRowCount(int nRows, int nIndicators)
        {
            if (nRows == 0)
                return 0;

            // 10 indicators in 3 rows give Ceiling(3.33) = 4 columns; zero rows give zero columns.
            return (int) Math.Ceiling(nIndicators / (double)nRows);
        }
        
        public static double GetRowCountApproxFromFactor(double factor, Size sizeView, int nIndicators)
        {
            // Solves r(r+1) = factor*n*H/W, which makes indicator width W*r/n divided by visual
            // height H/(r+1) equal to factor. Example: W=400, H=200, n=10, factor 8 gives 40, so r
            // = 0.5*(-1+sqrt(161)) ≈ 5.84.
            return 0.5 *
                   (-sizeView.Width + Math.Sqrt(sizeView.Width * (sizeView.Width + 4.0 * factor * nIndicators * sizeView.Height))) /
                   sizeView.Width;
        }
        
        public static double GetRowCountApproxFromIndicatorHeight(double fIndicatorHeight, Size sizeView)
        {
            // Equals H/h − 1, the r for which H/(r+1) = h; H=200 and h=24 give ≈7.33.
            return -(fIndicatorHeight - sizeView.Height) / fIndicatorHeight;
        }
        
        public static CalculatedLayout Run(Size size, int nIndicators)
        {
            var nRows = Run_ChooseRowCount(size, nIndicators);
            return new CalculatedLayout {ViewSize = size, RowCount = nRows, IndicatorsCount = nIndicators};
        }
        
        private static int RowCountCeiling(double value, int nIndicators)
        {
            // Flooring the column count n/value rounds the row count up; with n=10 and 5.84, 1.71
            // floors to 1 column, so 10 rows.
            return RowCountRoundCore(nIndicators, value, Math.Floor);
        }

        private static int RowCountFloor(double value, int nIndicators)
        {
            // Ceiling of the column count rounds rows down; with n=10 and 5.84, 1.71 rises to 2
            // columns, so 5 rows.
            return RowCountRoundCore(nIndicators, value, Math.Ceiling);
        }

        private static int RowCountRoundCore(int nIndicators, double value, Func<double, double> FOperationOnInverse)
        {
            if (nIndicators == 0 || nIndicators == 1)
                return nIndicators;
            // Clamping value to (1, n) keeps the inverse above 1, so the rounded column count is
            // never zero in the division below.
            if (value <= 1)
                return 1;
            if (value >= nIndicators)
                return nIndicators;
            
            double inverse = (double) nIndicators /  value;
            int newFactor = (int) FOperationOnInverse(inverse);

            return (int)Math.Ceiling((double) nIndicators / newFactor);
        }

        private static int Run_ChooseRowCount(Size size, int nIndicators)
        {
            // Taller rows mean fewer rows, and the width ratio grows with row count.
            var nMinRowCountApprox = GetRowCountApproxFromIndicatorHeight(MinPreferredRowHeight, size);
            var nRowCountFromMinWidthFactorApprox = GetRowCountApproxFromFactor(MinIndicatorWidthToHeightFactor, size, nIndicators);
            var nRowCountFromMaxWidthFactorApprox = GetRowCountApproxFromFactor(MaxIndicatorWidthToHeightFactor, size, nIndicators);

            var nTolerantRowCount = RowCountFloor(nRowCountFromMaxWidthFactorApprox, nIndicators);
            var nLongColumnBoundaryRowCount = RowCountCeiling(nRowCountFromMinWidthFactorApprox, nIndicators);
            var nMinIndicatorHeightBoundaryRowCount = RowCountFloor(nMinRowCountApprox, nIndicators);

            // The three tests trace, for W=400, H=200, n=10: estimates 7.33, 2.39 and 5.84 snap to
            // 5, 3 and 5 rows; 3 ≥ 5 fails, 5 ≤ 3 fails, 5 ≤ 5 holds, so 5 rows are chosen.
            if (nLongColumnBoundaryRowCount >= nTolerantRowCount) //too small area
                return nLongColumnBoundaryRowCount;
            if (nMinIndicatorHeightBoundaryRowCount <= nLongColumnBoundaryRowCount) //minimum height boundary is greatest possible within tolerances
                return nLongColumnBoundaryRowCount;
            if (nMinIndicatorHeightBoundaryRowCount <= nTolerantRowCount) //minimum height boundary is in the "more comfortable" zone 
                return nMinIndicatorHeightBoundaryRowCount; //satisfy both height and tolerance constraints
            
            return nTolerantRowCount;
        }
        
        public struct CalculatedLayout
        {
            public Size ViewSize;
            public int RowCount;
            public int IndicatorsCount;

            public Size GetFullRowIndicatorLogicalSize()
            {
                var sizeFullRow = new Size(ViewSize.Width, GetIndicatorVisualSize().Height);
                var factor = NaturalIndicatorHeight / sizeFullRow.Height;
                return sizeFullRow.Mul(factor);
            }

            public double GetIndicatorAspect()
            {
                return GetIndicatorVisualWidth() / GetIndicatorVisualHeight();
            }

            public Size GetIndicatorLogicalSize()
            {
                var sizeVisual = GetIndicatorVisualSize();
                // Heights below one unit are left unscaled, which keeps the factor finite.
                var factor = sizeVisual.Height < 1 ? 1 : NaturalIndicatorHeight / sizeVisual.Height;
                return sizeVisual.Mul(factor);
            }

            public double GetIndicatorVisualHeight()
            {
                // Divides by one more than the row count, matching the r+1 used in both estimate
                // formulas.
                return ViewSize.Height / (RowCount + 1);
            }

            public Size GetIndicatorVisualSize()
            {
                return new Size(GetIndicatorVisualWidth(), GetIndicatorVisualHeight());
            }

            public double GetIndicatorVisualWidth()
            {
                // With no indicators or no rows, one indicator spans the full width.
                if (IndicatorsCount <= 0 || RowCount <= 0)
                    return ViewSize.Width;
                return ViewSize.Width / GetColumnCountFromRowCount(RowCount, IndicatorsCount);
            }

            public override string ToString()
            {
                // Placeholders are out of order, so the text reads ViewSize, IndicatorsCount,
                // RowCount.
                return String.Format("(ViewSize={1}, IndicatorsCount={2}, RowCount={0})", RowCount, ViewSize,
                    IndicatorsCount);
            }
        }
    }
}
