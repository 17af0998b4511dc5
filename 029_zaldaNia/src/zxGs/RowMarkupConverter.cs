/*
 * Turns uxTH row objects into RowExtension markup extensions. B0yf accepts only uxTH values. d0yd
 * copies insets and both sizes, copies the style, tag and labels unless the context's StripeTypes
 * settings mark rows for omission, then adds each g05F child row.
 */
using System;
using zaldaNia.Graph.HtmlLabels;
using zaldaNia.Utils;
using zaldaNia.Windows.Markup;
using zaldaNia.Markup.Common;
using System.Windows.Markup;
using zaldaNia.Graph;

namespace zxGs
{
   class RowMarkupConverter : XxDK
   {
      public override bool B0yf(exai context, object value)
      {
         return value is uxTH;
      }

      public override MarkupExtension d0yd(exai context, object value)
      {
         uxTH row = value as uxTH;
         if (row != null)
         {
            // Each setting is a StripeTypes flag set read from the context; only its Row bit
            // decides omission here.
            bool omitTag = (context.i0Ln<StripeTypes>(kxfZ.mxf4) & StripeTypes.Row) == StripeTypes.Row;
            bool omitStyle = (context.i0Ln<StripeTypes>(kxfZ.vxf9) & StripeTypes.Row) == StripeTypes.Row;
            bool omitLabels = (context.i0Ln<StripeTypes>(kxfZ.zxfQ) & StripeTypes.Row) == StripeTypes.Row;
            RowExtension ext = new RowExtension()
            {
               Style = omitStyle ? null : row.Style,
               Insets = row.Insets,
               Size = row.HSNJ,
               MinimumSize = row.xSnA,
               Tag = omitTag ? null : row.Tag
            };
            // With labels omitted, the extension's Labels stays as the constructor made it.
            if (!omitLabels)
            {
               foreach (sxyv label in row.Labels)
               {
                  ext.Labels.Add(label);
               }
            }
            // Child rows are copied whatever the omission settings.
            foreach (uxTH child in row.g05F)
            {
               ext.Rows.Add(child);
            }

            return ext;
         }

         // Reached when value is not a uxTH, including null.
         throw new ArgumentException();
      }
   }
}
