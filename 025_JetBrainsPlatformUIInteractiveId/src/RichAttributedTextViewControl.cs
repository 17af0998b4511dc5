/*
 * Renders rich attributed text as a RichTextControl and re-renders it whenever the model's Text
 * gets a non-null value. Each model part is appended with a style looked up from the highlighting
 * registry. When a shortcut index is set, an underscore is inserted before the character at that
 * index, counted across all parts.
 */
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [View(default(ViewKind))]
  public class RichAttributedTextViewControl : ViewControl<BeRichAttributedText>
  {
    [NotNull]
    public UIElement OnRenderView(Lifetime lifetime, [NotNull] BeRichAttributedText beRichText, IHighlightingAttributeRegistry registry,
      UIApplication environment)
    {
      var richTextControl = new RichTextControl
      {
        DataContext = beRichText
      };
      // ShortcutIndex is read only when Text fires, so changing ShortcutIndex by itself does not
      // redraw the control.
      beRichText.Text.AdviseNotNull(lifetime, v =>
      {
        // When no shortcut index is set this yields -1, and only -1 skips the marking
        // step.
        var shortcutIndexMaybe = beRichText.ShortcutIndex.Maybe;
        int shortcutIndex = shortcutIndexMaybe.HasValue ? shortcutIndexMaybe.Value : -1;
        var richText = ToRichText(v, registry, environment);
        if (shortcutIndex != -1)
        {
          var temp = new UI.RichText.RichText();
          var allParts = richText.GetFormattedParts().ToList();
          // The index is counted across the whole text. For parts "Fi" and "le" with index 3, the
          // first part reduces it to 1, and the second part becomes "l_e". Once the underscore is
          // placed, the index is -1 and later parts are copied unchanged. An index beyond the
          // total length adds no underscore.
          foreach (var part in allParts)
          {
            string richString = part.Text;
            int partLength = richString.Length;
            if (shortcutIndex >= partLength)
              shortcutIndex -= partLength;
            else if (shortcutIndex >= 0)
            {
              richString = richString.Insert(shortcutIndex, "_");
              shortcutIndex = -1;
            }
            // Each part keeps its own style, so the insertion does not change the formatting.
            temp.Append(richString, part.Style);
          }
          richText = temp;
        }
        richTextControl.Text = richText;
      });
      return richTextControl;
    }

    private RichText ToRichText([NotNull] RichAttributedTextModel richAttributedTextModel, IHighlightingAttributeRegistry registry, UIApplication environment)
    {
      var richText = new RichText();
      foreach (var textModelPart in richAttributedTextModel.Parts)
      {
        var style = GetStyle(textModelPart, registry, environment);
        richText.Append(textModelPart.Text, style);
      }
      return richText;
    }

    private TextStyle GetStyle(RichAttributedStringModel part, IHighlightingAttributeRegistry registry, UIApplication environment)
    {
      // A part with an empty AttributeId keeps the default style.
      var result = default(TextStyle);
      if (part.AttributeId.IsNotEmpty())
      {
        result = registry.GetAttributes(part.AttributeId).ToStyle(environment);
      }
      return result;
    }
  }
}
