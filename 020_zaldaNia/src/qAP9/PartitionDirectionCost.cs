/*
 * Charges the minimum node corner distance penalty for a step whose row or column change matches
 * one of the patterns in IsMovingAway. Rows and columns are the partition-grid indices that
 * PartitionGridCellAnnotator writes onto cells. Initialize looks up the grid and ajeM drops it.
 * FjNU reads the penalty and decides whether the cost is active, and VjNF applies it to each step.
 */
using System;

using zaldaNia.Algorithms;

namespace qAP9
{
    internal class PartitionDirectionCost : qAoN
    {
        private double penalty;
        private bool enabled;
        private TlzK grid;

        protected internal override void ajeM()
        {
            base.ajeM();
            this.grid = (TlzK)null;
        }

        protected internal override void Initialize(QlNU context)
        {
            base.Initialize(context);
            this.grid = TlzK.qlzC(context.XjKM);
        }

        protected internal override void FjNU(DlNB context)
        {
            base.FjNU(context);
            this.penalty = HjNB.NYh0().xj7x.GetMinimumNodeCornerDistancePenalty();
            // With no grid, or with a penalty of 0 or less, VjNF never charges anything.
            this.enabled = this.grid != null && this.penalty > 0.0;
        }

        internal override void VjNF(JleK cell, wlMu nextCell, QlMh[] checkpoints, ulb3[] directions, double[] costs, double[] extraCosts)
        {
            double cost = 0.0;
            if (this.enabled && cell.VYAw() != null && this.IsMovingAway(cell, nextCell))
                cost = this.penalty;
            // Calls Mqfm.b with the costs array only when a positive penalty applies.
            if (cost > 0.0)
                Mqfm.b<double>(costs, cost);
        }

        private bool IsMovingAway(JleK cell, wlMu nextCell)
        {
            wlMu sourceCell = HjNB.YYhB(0);
            int sourceRow = this.GetRow(sourceCell);
            int sourceColumn = this.GetColumn(sourceCell);
            wlMu targetCell = HjNB.pYhM(0);
            int targetRow = this.GetRow(targetCell);
            int targetColumn = this.GetColumn(targetCell);
            wlMu currentCell = cell.HYAt;
            int currentRow = this.GetRow(currentCell);
            int currentColumn = this.GetColumn(currentCell);
            int nextRow = this.GetRow(nextCell);
            int nextColumn = this.GetColumn(nextCell);
            // Row patterns, for example with source row 2 and target row 5, a step from row 4 to
            // row 3 matches. With source and target both in row 3, a step from row 6 to row 5
            // matches.
            if (sourceRow < targetRow && nextRow < currentRow || sourceRow > targetRow && nextRow > currentRow || sourceRow == targetRow && currentRow > targetRow && currentRow > nextRow || sourceRow == targetRow && currentRow < targetRow && currentRow < nextRow)
                return true;
            // Reached only when no row pattern matched, and columns use the same four patterns.
            return sourceColumn < targetColumn && nextColumn < currentColumn || sourceColumn > targetColumn && nextColumn > currentColumn || sourceColumn == targetColumn && currentColumn > targetColumn && currentColumn > nextColumn || sourceColumn == targetColumn && currentColumn < targetColumn && currentColumn < nextColumn;
        }

        private int GetRow(wlMu cell)
        {
            // Reads the row index stored under klMo. A missing value gives -1, which then takes
            // part in the comparisons like any other row.
            int? nullable = (int?)cell.IYlN(RlMN.klMo);
            if (!nullable.HasValue)
                return -1;
            return gqw7.b((IConvertible)nullable);
        }

        private int GetColumn(wlMu cell)
        {
            // Column index stored under ElMW, with the same -1 rule for a missing value.
            int? nullable = (int?)cell.IYlN(RlMN.ElMW);
            if (!nullable.HasValue)
                return -1;
            return gqw7.b((IConvertible)nullable);
        }
    }
}
