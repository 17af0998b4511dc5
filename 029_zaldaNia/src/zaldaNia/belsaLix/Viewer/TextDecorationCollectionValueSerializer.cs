/*
 * Converts WPF text decoration collections to and from the names Baseline, OverLine, Strikethrough
 * and Underline for XAML, using one static name-to-collection table. Writing compares a collection
 * by content against each table entry, so an equal but separately built collection still maps to
 * its name. Reading is a plain key lookup that returns the stored collection itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace zaldaNia.belsaLix.Viewer
{
    sealed class TextDecorationCollectionValueSerializer : ValueSerializer
    {
        /// <summary>
        /// Keys are the names written to and read from markup, matched case-sensitively because the
        /// dictionary uses the default string comparer.
        /// </summary>
        static readonly Dictionary<string, TextDecorationCollection> knownDecorations;

        static TextDecorationCollectionValueSerializer()
        {
            knownDecorations = new Dictionary<string, TextDecorationCollection>(4)
            {
                { "Baseline", TextDecorations.Baseline },
                { "OverLine", TextDecorations.OverLine },
                { "Strikethrough", TextDecorations.Strikethrough },
                { "Underline", TextDecorations.Underline }
            };
        }

        /// <summary>
        /// True only when the value matches a known collection by content, so a custom decoration
        /// set is never written as a name.
        /// </summary>
        public override bool CanConvertToString(object value, IValueSerializerContext context)
        {
            if (value is TextDecorationCollection decorations)
            {
                foreach (var known in knownDecorations.Values)
                {
                    if (AreEqual(known, decorations))
                        return true;
                }
            }
            return false;
        }

        public override bool CanConvertFromString(string value, IValueSerializerContext context)
        {
            return knownDecorations.ContainsKey(value);
        }

        /// <summary>
        /// Returns the first matching name; null when nothing matches or the value is not a
        /// collection.
        /// </summary>
        public override string ConvertToString(object value, IValueSerializerContext context)
        {
            if (value is TextDecorationCollection decorations)
            {
                foreach (KeyValuePair<string, TextDecorationCollection> entry in knownDecorations)
                {
                    if (AreEqual(entry.Value, decorations))
                        return entry.Key;
                }
            }
            return null;
        }
        
        public override object ConvertFromString(string value, IValueSerializerContext context)
        {
            return knownDecorations.TryGetValue(value, out TextDecorationCollection decorations) ? decorations : null;
        }

        /// <summary>
        /// Tries Equals first, then the counts, then each pair of elements in order, so Underline
        /// followed by Strikethrough does not match the reverse order.
        /// </summary>
        private static bool AreEqual([NotNull] TextDecorationCollection left, [NotNull] TextDecorationCollection right)
        {
            if (left.Equals(right))
                return true;

            if (left.Count != right.Count)
                return false;

            for (var i = 0; i < left.Count; i++)
            {
                if (!AreEqual(left[i], right[i]))
                    return false;
            }
            return true;
        }

        private static bool AreEqual([NotNull] TextDecoration left, [NotNull] TextDecoration right)
        {
            if (left.Equals(right))
                return true;

            if (left.Location != right.Location)
                return false;
            if (left.PenThicknessUnit != right.PenThicknessUnit)
                return false;
            // Pens are compared with Equals rather than by their properties, and two null pens
            // count as equal.
            if (left.Pen != null)
            {
                if (!left.Pen.Equals(right.Pen))
                    return false;
            }
            else if (right.Pen != null)
            {
                return false;
            }
            if (left.PenOffset != right.PenOffset)
                return false;
            if (left.PenOffsetUnit != right.PenOffsetUnit)
                return false;

            return true;
        }
    }
}
