/*
 * Lays out the partition grid's columns and rows one after another and registers a CellInfo for
 * each grid cell under that cell's rectangle, then copies that grid position onto routing cells.
 * ijNa sorts columns and rows by XYFe(), gives each one an origin and size, and hands each
 * rectangle to DjNf(). YjND reads the entries DjNf().HYq3 returns for a cell and writes the grid
 * cell, row index and column index that PartitionDirectionCost reads. sjN8 removes those
 * attributes again.
 */
using zaldaNia.Algorithms;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
    internal class PartitionGridCellAnnotator : uAKT
    {
        public override void ijNa(QlNU input, Plic routingData)
        {
            base.ijNa(input, routingData);
            TlzK grid = TlzK.qlzC(input.XjKM);
            // Without a partition grid, this method registers no rectangles.
            if (grid != null)
            {
                qqOh columns = grid.DYFa();
                qqOh rows = grid.eYFs();
                // Sorting has to come before the loops, because each origin is derived from the
                // column or row before it in this order.
                columns.iqOg(new PartitionGridCellAnnotator.ColumnComparer());
                rows.iqOg(new PartitionGridCellAnnotator.RowComparer());
                alzP previousColumn = (alzP)null;
                int columnIndex = 0;
                for (IIterator columnCursor = columns.b(); columnCursor.HasNext(); ++columnIndex)
                {
                    alzP column = (alzP)columnCursor.Next();
                    // The first column keeps its XYFe() origin. Each later column starts at the
                    // previous column's IYFi() plus wYFT(), read after that column's LYFM and aYF0
                    // calls below.
                    double x = previousColumn != null ? previousColumn.IYFi() + previousColumn.wYFT() : column.XYFe();
                    double width = (double)column.MYFv();
                    zhHu previousRow = (zhHu)null;
                    int rowIndex = 0;
                    // Rows are positioned again in every column pass, so LYFM and SYTY run once
                    // per row for each column.
                    for (IIterator rowCursor = rows.b(); rowCursor.HasNext(); ++rowIndex)
                    {
                        zhHu row = (zhHu)rowCursor.Next();
                        double y = previousRow != null ? previousRow.IYFi() + previousRow.aYTj() : row.XYFe();
                        double height = (double)row.HYT3();
                        ihHA cell = grid.WYFD(row, column);
                        // The indices stored here follow the sorted order, so 0 is the column or
                        // row with the smallest XYFe().
                        this.DjNf().uYlP(new vAxE(x, y, width, height), (object)new PartitionGridCellAnnotator.CellInfo(cell, columnIndex, rowIndex));
                        row.LYFM(y);
                        row.SYTY(height);
                        previousRow = row;
                    }
                    column.LYFM(x);
                    column.aYF0(width);
                    previousColumn = column;
                }
            }
        }

        public override void YjND(wlMu cell)
        {
            IIterator cursor = mqf8.c<object>(this.DjNf().HYq3(cell));
            while (cursor.HasNext())
            {
                YlMA entry = (YlMA)cursor.Next();
                // Entries with other payloads are skipped. When several CellInfo entries match,
                // the last one's values are the ones that stay.
                if (!(entry.tYlv() is PartitionGridCellAnnotator.CellInfo))
                    continue;
                PartitionGridCellAnnotator.CellInfo info = (PartitionGridCellAnnotator.CellInfo)entry.tYlv();
                cell.IYlM(RlMN.WlM5, (object)info.Cell);
                cell.IYlM(RlMN.klMo, (object)info.Row);
                cell.IYlM(RlMN.ElMW, (object)info.Column);
            }
        }

        public override void sjN8(wlMu cell)
        {
            // Clears the three attributes that YjND writes.
            cell.hYl7(RlMN.WlM5);
            cell.hYl7(RlMN.klMo);
            cell.hYl7(RlMN.ElMW);
        }

        private sealed class ColumnComparer : IComparer<object>
        {
            /// <summary>
            /// Sorts ascending by XYFe(), and equal origins compare as 0.
            /// </summary>
            public int Compare(object x, object y)
            {
                double first = ((alzP)x).XYFe();
                double second = ((alzP)y).XYFe();
                if (first < second)
                    return -1;
                if (first > second)
                    return 1;
                return 0;
            }
        }

        private sealed class RowComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                double first = ((zhHu)x).XYFe();
                double second = ((zhHu)y).XYFe();
                if (first < second)
                    return -1;
                if (first > second)
                    return 1;
                return 0;
            }
        }

        private class CellInfo
        {
            internal readonly int Row;
            internal readonly int Column;
            internal readonly ihHA Cell;

            /// <summary>
            /// Takes the column before the row, which is the order ijNa passes them in.
            /// </summary>
            internal CellInfo(ihHA cell, int column, int row)
            {
                this.Cell = cell;
                this.Column = column;
                this.Row = row;
            }
        }
    }
}
