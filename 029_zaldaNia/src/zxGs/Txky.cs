/*
 * Extension helpers for WxkL tables. They look up label styles and layout parameters per stripe,
 * measure label text, and add, remove or clear rows and columns. They also find stripes or JgWK
 * regions under a point, compute cell rectangles, place nodes into cells, and sum nested insets.
 * jxk4 reads the whole-table insets from hxk1 before and after a removal and pushes the difference
 * into the outer rows and columns. cxki calls nxk6, which calls bxk9, and then calls Mxk5 and
 * kxko. nxk6 and cxki each open their own undo unit when the table offers a PxX7.
 */
namespace zxGs {
    using zaldaNia.Controls;
    using zaldaNia.Geometry;
    using zaldaNia.Graph;
    using zaldaNia.Graph.LabelModels;
    using zaldaNia.Graph.Styles;
    using System;
    using System.Linq;
    using System.Collections.Generic;

    public static class Txky {
        /// <summary>
        /// Rows take their style from s053.Labels and columns from P050.Labels, both through I0y5.
        /// Any other MxHz gets a new DefaultLabelStyle on each call.
        /// </summary>
        [Fxfb]
        public static WxZ6 UxkZ([Fxfb] this WxkL table, [Fxfb] MxHz stripe) {
            if(stripe is uxTH) {
                return table.s053.Labels.I0y5(stripe);
            } else if(stripe is kxHu) {
                return table.P050.Labels.I0y5(stripe);
            } else {
                return new DefaultLabelStyle();
            }
        }
        /// <summary>
        /// Mirrors UxkZ for the layout parameter: rows ask s053.Labels and columns ask P050.Labels
        /// through i0y4. Other stripes fall back to V0LJ on a fresh InteriorLabelModel.
        /// </summary>
        [Fxfb]
        public static Tx8L cxkl([Fxfb] this WxkL table, [Fxfb] MxHz stripe) {
            if(stripe is uxTH) {
                return table.s053.Labels.i0y4(stripe);
            } else if(stripe is kxHu) {
                return table.P050.Labels.i0y4(stripe);
            } else {
                return new InteriorLabelModel().V0LJ();
            }
        }
        /// <summary>
        /// Measures text without attaching a label to the table. A throwaway YxkF owned by the
        /// stripe carries the text, layout parameter, tag and style, and the style's renderer
        /// reports its preferred size. PreferredSize is set to 10 by 10 here, replacing the 40 by
        /// 40 that the YxkF constructor assigns, before the renderer sees the label.
        /// </summary>
        public static SizeD dxkr([Fxfb] this WxkL table, [Fxfb] MxHz stripe, [Fxfb] WxZ6 style, [Fxfb] Tx8L layoutParameter, [Fxfb] string text, [CanBeNull]object? tag) {
            YxkF sl = new(stripe, text, layoutParameter) {
                Tag = tag,
                Style = style,
                PreferredSize = new SizeD(10,10)
            };
            return style.Renderer.GetPreferredSize(sl, style);
        }
        /// <summary>
        /// Appends a row under U05K by handing every optional argument unchanged to O0oJ, so a null
        /// argument leaves that setting to O0oJ.
        /// </summary>
        [Fxfb]
        public static uxTH kxko([Fxfb] this WxkL table, [CanBeNull]double? height = null, [CanBeNull]double? minHeight = null, [CanBeNull]InsetsD? insets = null, [CanBeNull]kxly? style = null, [CanBeNull]object? tag = null, [CanBeNull]int? index = null) {
            return table.O0oJ(table.U05K, height, minHeight, insets, style, tag, index);
        }
        /// <summary>
        /// Column counterpart of kxko: the new stripe goes under m058 through I0o1, with the same
        /// pass-through of null arguments.
        /// </summary>
        [Fxfb]
        public static kxHu Mxk5([Fxfb] this WxkL table, [CanBeNull]double? width = null, [CanBeNull]double? minWidth = null, [CanBeNull]InsetsD? insets = null, [CanBeNull]kxly? style = null, [CanBeNull]object? tag = null, [CanBeNull]int? index = null) {
            return table.I0o1(table.m058, width, minWidth, insets, style, tag, index);
        }
        /// <summary>
        /// Removes one stripe and reassigns its size to neighbouring stripes. When Bx1h returns
        /// null, nothing at all is removed or changed.
        /// </summary>
        public static void jxk4([Fxfb] this WxkL table, [Fxfb] MxHz stripe) {
            MxHz? parent = stripe.Bx1h();
            // Captured before the removal so it can be compared with the insets recomputed at the
            // end.
            InsetsD wholeTableInsets = hxk1(table);
            if(parent != null) {
                // Index, PxkB and the child list are read before Remove so they describe the
                // stripe as it stood in its parent. ToList keeps a fixed copy of the children.
                int index = stripe.yx1s();
                double ratio = stripe.PxkB();
                List<MxHz> children = stripe.gx1F().ToList();
                table.Remove(stripe);
                if(children.Count > 0) {
                    // When parent.Fx1m() holds, the removed stripe's d and Ox1D go to its former
                    // first and last children. Otherwise both values go into the parent's insets.
                    if(parent.Fx1m()) {
                        MxHz first = children.First();
                        // A first child that has children of its own gets d added to its insets,
                        // in the first argument for columns and the second for rows. A leaf first
                        // child instead grows its PxkB by d.
                        if(first.gx1F().GetEnumerator().MoveNext()) {
                            if(stripe is kxHu) {
                                table.v0oh(first, first.Insets.bxlM(new InsetsD(stripe.d(), 0, 0, 0)));
                            } else if(stripe is uxTH) {
                                table.v0oh(first, first.Insets.bxlM(new InsetsD(0, stripe.d(), 0, 0)));
                            }
                        } else {
                            table.CSlf(first, first.PxkB() + stripe.d());
                        }
                        // Same rule at the far end with Ox1D: columns use the third insets
                        // argument and rows the fourth, and a leaf last child grows its PxkB
                        // instead.
                        MxHz last = children.Last();
                        if(last.gx1F().GetEnumerator().MoveNext()) {
                            if(stripe is kxHu) {
                                table.v0oh(last, last.Insets.bxlM(new InsetsD(0, 0, stripe.Ox1D(), 0)));
                            } else if(stripe is uxTH) {
                                table.v0oh(last, last.Insets.bxlM(new InsetsD(0, 0, 0, stripe.Ox1D())));
                            }
                        } else {
                            table.CSlf(last, last.PxkB() + stripe.Ox1D());
                        }
                    } else {
                        if(stripe is kxHu) {
                            table.v0oh(parent, parent.Insets.bxlM(new InsetsD(stripe.d(), 0, stripe.Ox1D(), 0)));
                        } else if(stripe is uxTH) {
                            table.v0oh(parent, parent.Insets.bxlM(new InsetsD(0, stripe.d(), 0, stripe.Ox1D())));
                        }
                    }
                } else {
                    // A childless stripe passes its PxkB (ratio) to a leaf of a remaining sibling,
                    // or back to the parent when no sibling is left.
                    IEnumerable<MxHz> allChildren = parent.gx1F();
                    if(allChildren.GetEnumerator().MoveNext()) {
                        MxHz before;
                        // For a nonzero index, the loop descends from the sibling now at index - 1
                        // to its last leaf. At index 0 it starts at the new first sibling and
                        // follows first children. Example: removing the stripe at index 2 with
                        // ratio 30 adds 30 to the deepest last leaf of the sibling at index 1.
                        if(index != 0) {
                            before = allChildren.ElementAt(index - 1);
                            var targets = before.gx1F();
                            // A fresh enumerator is created on each test, so the condition only
                            // asks whether the current stripe has any child at all.
                            while(targets.GetEnumerator().MoveNext()) {
                                before = targets.Last();
                                targets = before.gx1F();
                            }
                        } else {
                            before = allChildren.First();
                            var targets = before.gx1F();
                            while(targets.GetEnumerator().MoveNext()) {
                                before = targets.First();
                                targets = before.gx1F();
                            }
                        }
                        table.CSlf(before, before.PxkB() + ratio);
                    } else if(!parent.Fx1m()) {
                        table.CSlf(parent, ratio + parent.d() + parent.Ox1D());
                    }
                }
                // The change in whole-table insets is pushed into the outermost stripes. Example:
                // a top inset of 20 before and 12 after gives wdiff 8, so the first row's Hxkb
                // grows by 8. A side whose inset is unchanged is skipped.
                InsetsD insets = hxk1(table);
                IEnumerable<uxTH> rows = table.U05K.jxkc();
                // With a single row, First and Last are the same stripe, so both the top and the
                // bottom difference are added to it.
                if(rows.GetEnumerator().MoveNext()) {
                    uxTH firstRow = rows.First();
                    double wdiff = wholeTableInsets.Top - insets.Top;
                    if(wdiff != 0) {
                        table.CSlf(firstRow, firstRow.Hxkb() + wdiff);
                    }
                    uxTH lastRow = rows.Last();
                    wdiff = wholeTableInsets.Bottom - insets.Bottom;
                    if(wdiff != 0) {
                        table.CSlf(lastRow, lastRow.Hxkb() + wdiff);
                    }
                }
                // Left and right differences go to the first and last column through bxkR in the
                // same way. With one column, both adjustments land on the same stripe.
                IEnumerable<kxHu> columns = table.m058.YxkV();
                if(columns.GetEnumerator().MoveNext()) {
                    kxHu firstColumn = columns.First();
                    double wdiff = wholeTableInsets.Left - insets.Left;
                    if(wdiff != 0) {
                        table.CSlf(firstColumn, firstColumn.bxkR() + wdiff);
                    }
                    kxHu lastColumn = columns.Last();
                    wdiff = wholeTableInsets.Right - insets.Right;
                    if(wdiff != 0) {
                        table.CSlf(lastColumn, lastColumn.bxkR() + wdiff);
                    }
                }
            }
        }
        /// <summary>
        /// Removes the stripes from vxk3 in reverse order and then the stripe itself. ToList copies
        /// the sequence first, so the loop never iterates a sequence that the removals change.
        /// Unlike LxkQ, no sizes are redistributed.
        /// </summary>
        public static void bxk9([Fxfb] this WxkL table, [Fxfb] MxHz stripe) {
            foreach(MxHz child in stripe.vxk3().Reverse().ToList()) {
                table.Remove(child);
            }
            table.Remove(stripe);
        }
        /// <summary>
        /// Like bxk9, but each removal goes through jxk4, so every removed stripe hands its size to
        /// neighbours and the outer stripes are corrected against the insets.
        /// </summary>
        public static void LxkQ([Fxfb] this WxkL table, [Fxfb] MxHz stripe) {
            foreach(MxHz child in stripe.vxk3().Reverse().ToList()) {
                table.jxk4(child);
            }
            table.jxk4(stripe);
        }
        /// <summary>
        /// Returns a region from the first hit canvas item whose INode looks up both a WxkL and a
        /// JgWK. Once such a node is found the method returns at once, giving null if none of its
        /// regions match. The direction test needs every bit of AgWV inside direction: region bits
        /// 1 with direction 3 pass, region bits 3 with direction 1 fail.
        /// </summary>
        [CanBeNull]
        public static vgW3? zxkC(PointD p, StripeTypes type, yVzz direction, [Fxfb] CanvasControl canvasControl, [CanBeNull] Predicate<vgW3>? filter = null) {
            foreach(var item in canvasControl.TxNQ(p)) {
                if(item.UserObject is INode node && node.TxaJ<WxkL>() != null) {
                    var context = canvasControl.InputModeContext;
                    JgWK? regionProvider = node.TxaJ<JgWK>();
                    if(regionProvider != null) {
                        IEnumerable<vgW3> regions = regionProvider.TgWj(context, p, node);
                        return regions.FirstOrDefault(a => MatchesType(a.zgW0, type) && (a.AgWV() & direction) == a.AgWV() && (filter == null || filter(a)));
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Collects hit rows and then hit columns. Each group is searched only if all bits of its
        /// StripeTypes flag are set in type, and within a group the vxk3 order is reversed.
        /// </summary>
        [Fxfb]
        public static IEnumerable<MxHz> exkq([Fxfb] this WxkL table, [Fxfb] INode node, PointD p, StripeTypes type, [CanBeNull] Predicate<MxHz>? filter = null) {
            IEnumerable<MxHz> rows = (type & StripeTypes.Row) == StripeTypes.Row ? table.U05K.vxk3().Reverse().Where(a => IsHit(node, p, filter, a)) : [];
            IEnumerable<MxHz> columns = (type & StripeTypes.Column) == StripeTypes.Column ? table.m058.vxk3().Reverse().Where(a => IsHit(node, p, filter, a)) : [];
            return rows.Concat(columns);
        }
        /// <summary>
        /// Gives the first row from Hxkw, searched in reverse, that passes the filter and whose
        /// rectangle for the node contains p. Returns null if no row does.
        /// </summary>
        [CanBeNull]
        public static uxTH? CxkO([Fxfb] this WxkL table, [Fxfb] INode node, PointD p, [CanBeNull] Predicate<MxHz>? filter = null) {
            return table.U05K.Hxkw().Reverse().FirstOrDefault(a => IsHit(node, p, filter, a));
        }
        /// <summary>
        /// Column counterpart of CxkO, walking jxkx in reverse.
        /// </summary>
        [CanBeNull]
        public static kxHu? zxk7([Fxfb] this WxkL table, [Fxfb] INode node, PointD p, [CanBeNull] Predicate<MxHz>? filter = null) {
            return table.m058.jxkx().Reverse().FirstOrDefault(a => IsHit(node, p, filter, a));
        }
        /// <summary>
        /// The filter runs first, so a rejected stripe never has its rectangle computed.
        /// Containment is tested with ExrU and a zero second argument.
        /// </summary>
        static bool IsHit(INode node, PointD p, [CanBeNull] Predicate<MxHz>? filter, MxHz stripe)
        {
            return (filter == null || filter(stripe)) && stripe.mxke(node).ExrU(p, 0);
        }

        /// <summary>
        /// Same search as zxkC, but yields every matching region of the first node that has both a
        /// WxkL and a JgWK. Returns an empty sequence when no hit item qualifies.
        /// </summary>
        [Fxfb]
        public static IEnumerable<vgW3> RxkN(PointD p, StripeTypes type, yVzz direction, [Fxfb] CanvasControl canvas, [CanBeNull] Predicate<vgW3>? filter = null) {
            foreach(var item in canvas.TxNQ(p)) {
                if(item.UserObject is INode node && node.TxaJ<WxkL>() != null) {
                    var context = canvas.InputModeContext;
                    JgWK? regionProvider = node.TxaJ<JgWK>();
                    if(regionProvider != null) {
                        IEnumerable<vgW3> regions = regionProvider.TgWj(context, p, node);
                        return regions.Where(a => MatchesType(a.zgW0, type) && (a.AgWV() & direction) == a.AgWV() && (filter == null || filter(a)));
                    }
                }
            }
            return [];
        }
        /// <summary>
        /// Columns need the Column bit and rows the Row bit. Any other stripe matches only when f
        /// is exactly None.
        /// </summary>
        static bool MatchesType(MxHz stripe, StripeTypes f) {
            if(stripe is kxHu) {
                return (f & StripeTypes.Column) != 0;
            } else if(stripe is uxTH) {
                return (f & StripeTypes.Row) != 0;
            }
            return f == StripeTypes.None;
        }

        /// <summary>
        /// This method clears the table and adds a given number of columns and rows wrapped within an undo unit to the table.
        /// </summary>
        /// <param name="table">Table which has given number of columns and rows added.</param>
        /// <param name="columns">The number of columns, that are added to a table.</param>
        /// <param name="rows">The number of rows, that are added to a table.</param>
        public static void cxki([Fxfb] this WxkL table, int columns, int rows) {
            // The undo unit is created only if the table can look up a PxX7. Without one, the
            // changes happen outside any unit and q0qE is not called.
            var manager = table.TxaJ<PxX7>();
            k3gA? unit = null;
            if(manager != null) {
                unit = manager.p04c("Create Grid", "Create Grid");
            }
            // nxk6 opens its own unit inside this one. Columns are added before rows, and zero or
            // negative counts add nothing, leaving an empty table.
            table.nxk6();
            for(int i = 0; i < columns; i++) {
                table.Mxk5();
            }
            for(int i = 0; i < rows; i++) {
                table.kxko();
            }
            unit?.q0qE();
        }

        /// <summary>
        /// This method removes all rows and all columns wrapped within an undo unit from the table.
        /// </summary>
        /// <param name="table">Table which is cleared.</param>
        public static void nxk6([Fxfb] this WxkL table) {
            var manager = table.TxaJ<PxX7>();
            k3gA? unit = null;
            if(manager != null) {
                unit = manager.p04c("Clearing Table", "Clearing Table");
            }
            // The child collections are copied first so the loops iterate fixed snapshots while
            // bxk9 removes stripes. Each bxk9 call also removes that stripe's vxk3 stripes, so
            // only direct children are visited.
            List<uxTH> rows = new(table.U05K.g05F);
            List<kxHu> columns = new(table.m058.F0ov);
            foreach(uxTH row in rows) {
                table.bxk9(row);
            }
            foreach(kxHu column in columns) {
                table.bxk9(column);
            }
            unit?.q0qE();
        }

        /// <summary>
        /// This method updates the table label.
        /// </summary>
        /// <param name="table">Table which owns the label.</param>
        /// <param name="label">Label whose preferred size is updated.</param>
        public static void xxkv([Fxfb] this WxkL table, [Fxfb] sxyv label) {
            // Width and height are compared exactly, so m0oL is called only when the renderer's
            // size differs from the stored one.
            var style = label.Style;
            var size = style.Renderer.GetPreferredSize(label, style);
            var previous = label.PreferredSize;
            if(size.Width != previous.Width || size.Height != previous.Height) {
                table.m0oL(label, size);
            }
        }

        /// <summary>
        /// Gets the rectangle spanned by the intersection node of the specified column and row.
        /// </summary>
        /// <param name="tableNode">Node to which the table is bound.</param>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <returns>The area of the cell in the node's coordinates.</returns>
        /// <exception cref="ArgumentException">If node, column and row are not bound to the same table.</exception>
        internal static RectD Uxk2([Fxfb] this INode tableNode, [Fxfb] kxHu column, [Fxfb] uxTH row) {
            // Checks run in this order: node table, column table, row table, then whether all
            // three are the same table. Each check throws its own ArgumentException.
            WxkL? table = tableNode.TxaJ<WxkL>();
            WxkL? columnTable = column.O0o2;
            WxkL? rowTable = row.O0o2;
            if(table == null) {
                throw new ArgumentException("No ITable instance bound to the node", "tableNode");
            }
            if(columnTable == null) {
                throw new ArgumentException("No ITable instance bound to the column", "column");
            }
            if(rowTable == null) {
                throw new ArgumentException("No ITable instance bound to the row", "row");
            }
            if(columnTable != table || rowTable != table) {
                throw new ArgumentException("Node, row and column are bound to different table instances", "tableNode");
            }
            // Intersects the two stripe rectangles in node coordinates, using QxrF and kxrY as the
            // far edges. Example: a column spanning X 0 to 100 and Y 0 to 300, and a row spanning
            // X 0 to 400 and Y 50 to 150, give x 0, y 50, width 100 and height 100.
            RectD col = column.mxke(tableNode);
            RectD ro = row.mxke(tableNode);
            double x = Math.Max(col.X, ro.X);
            double y = Math.Max(col.Y, ro.Y);
            double maxX = Math.Min(col.QxrF, ro.QxrF);
            double maxY = Math.Min(col.kxrY, ro.kxrY);
            return new(x, y, maxX - x, maxY - y);
        }
        /// <summary>
        /// Moves the node into the cell of the specified column and row and optionally makes it a child of the table node.
        /// </summary>
        /// <param name="graph">The graph containing both nodes.</param>
        /// <param name="node">The node to place.</param>
        /// <param name="tableNode">Node to which the table is bound.</param>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <param name="reparent">Whether the node is made a child of the table node.</param>
        /// <param name="forceLayout">Whether the node gets the cell's bounds even if it already lies inside the cell.</param>
        internal static void xxkH([Fxfb] this ox6I graph, [Fxfb] INode node, [Fxfb] INode tableNode, [Fxfb] kxHu column, [Fxfb] uxTH row, bool reparent = true, bool forceLayout = false) {
            // Uxk2 throws on mismatched node, stripes or table before anything is changed.
            RectD area = tableNode.Uxk2(column, row);
            GxoV origin = node.Layout;
            // Without forceLayout, the node is moved only when the cell does not contain its
            // layout rectangle. When moved, it takes the whole cell rectangle as its bounds.
            if(forceLayout || !area.ExrU(mxor.qxov(origin), 0)) {
                graph.Dx6Y(node, mxor.qxov((GxoV)area));
            }
            if(!reparent) {
                return;
            }
            // f0o9 runs only when yxzO().Sxz4(node, tableNode) returns false.
            if(!graph.yxzO().Sxz4(node, tableNode)) {
                graph.f0o9(node, tableNode);
            }
        }

        /// <summary>
        /// Gets the rectangle spanned by the specified column and row, not including the table insets.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <exception cref="ArgumentException">If column and row are not bound to the table.</exception>
        public static RectD RxkJ([Fxfb] this WxkL table, [Fxfb] kxHu column, [Fxfb] uxTH row) {
            // Same checks as Uxk2 without the node. The rectangles come from the stripes' own
            // Layout through mxor.cxoI rather than from mxke with a node.
            WxkL? columnTable = column.O0o2;
            WxkL? rowTable = row.O0o2;
            if(columnTable == null) {
                throw new ArgumentException("No ITable instance bound to the column", "column");
            }
            if(rowTable == null) {
                throw new ArgumentException("No ITable instance bound to the row", "row");
            }
            if(columnTable != table || rowTable != table) {
                throw new ArgumentException("Row and column are bound to a different table instance", "table");
            }
            RectD col = mxor.cxoI(column.Layout);
            RectD ro = mxor.cxoI(row.Layout);
            double x = Math.Max(col.X, ro.X);
            double y = Math.Max(col.Y, ro.Y);
            double maxX = Math.Min(col.QxrF, ro.QxrF);
            double maxY = Math.Min(col.kxrY, ro.kxrY);
            return new(x, y, maxX - x, maxY - y);
        }

        /// <summary>
        /// This method calculates the insets of the whole table.
        /// </summary>
        /// <param name="table">Table whose insets should be calculated.</param>
        /// <returns>InsetsD The insets of the whole table.</returns>
        public static InsetsD hxk1([Fxfb] this WxkL table) {
            // A JxJW table supplies its insets from nxJE, and the summation below is skipped.
            if(table is JxJW seq)
            {
                return seq.nxJE();
            }
            // Across sibling stripes the largest value wins, while nested levels add up. Starting
            // from 0 means a table with no stripes yields just table.Insets.
            double left = 0;
            double top = 0;
            double right = 0;
            double bottom = 0;
            foreach(kxHu? child in table.m058.F0ov) {
                double[] checks = child.ixkk();
                left = Math.Max(left, checks[0]);
                top = Math.Max(top, checks[1]);
            }
            foreach(uxTH? child in table.U05K.g05F) {
                double[] checks = child.QxkA();
                right = Math.Max(right, checks[0]);
                bottom = Math.Max(bottom, checks[1]);
            }
            // Row sums from QxkA (Insets.Left and Insets.Right) feed the first and third
            // arguments. Column sums from ixkk (Insets.Top and Insets.Bottom) feed the second and
            // fourth. Each is added to the matching side of table.Insets.
            return new(right + table.Insets.Left, left + table.Insets.Top, bottom + table.Insets.Right, top + table.Insets.Bottom);
        }
        /// <summary>
        /// Calculates the sum of the children and parent insets for columns.
        /// </summary>
        /// <param name="f">The column.</param>
        internal static double[] ixkk(this kxHu f) {
            // Recursive: the largest result among the children plus the column's own Insets.Top
            // and Insets.Bottom. Example: a column with Top 5 whose leaf children have Top 3 and 7
            // returns 12 as its first entry, while a leaf returns just its own insets.
            double left = 0;
            double top = 0;
            foreach(var child in f.F0ov) {
                double[] checks = child.ixkk();
                left = Math.Max(left, checks[0]);
                top = Math.Max(top, checks[1]);
            }
            return [left + f.Insets.Top, top + f.Insets.Bottom];
        }

        /// <summary>
        /// Calculates the sum of the children and parent insets for rows.
        /// </summary>
        /// <param name="f">The row.</param>
        internal static double[] QxkA(this uxTH f) {
            // Row version of ixkk: it adds Insets.Left and Insets.Right along each nesting path
            // and takes the largest result over the children.
            double left = 0;
            double top = 0;
            foreach(var child in f.g05F) {
                double[] checks = child.QxkA();
                left = Math.Max(left, checks[0]);
                top = Math.Max(top, checks[1]);
            }
            return [left + f.Insets.Left, top + f.Insets.Right];
        }

        /// <summary>
        /// Creates a table rectangle from the given table.
        /// </summary>
        /// <param name="table">Table, from which the RectD is created.</param>
        [Fxfb]
        public static cgWr PxkT([Fxfb] this WxkL table) {
            // Null is rejected with ArgumentNullException before the table is wrapped in a new
            // cgWr.
            if(table == null)
                throw new ArgumentNullException(nameof(table));
            return new(table);
        }
    }
}
