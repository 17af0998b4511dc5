/*
 * An attached property that turns a space-separated string into the content of a TextBlock or
 * CheckBox, treating each word wrapped in <b>…</b> as bold. A TextBlock gets one Run per word,
 * with Bold around marked words. A CheckBox gets a plain string with the tags stripped and no
 * bolding, and other element types ignore the property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public static class FormattedTextBehaviour 
  {
    public static readonly DependencyProperty FormattedTextProperty = DependencyProperty.RegisterAttached("FormattedText", typeof(string), typeof(FormattedTextBehaviour),
      new UIPropertyMetadata("", FormattedTextChanged));

    public static string GetFormattedText(DependencyObject obj)
    {
      return (string)obj.GetValue(FormattedTextProperty);
    }

    public static void SetFormattedText(DependencyObject obj, string value)
    {
      obj.SetValue(FormattedTextProperty, value);
    }

    private static void FormattedTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      switch (sender)
      {
        case TextBlock textBlock:
        {
          // A null or non-string value returns before clearing, so the old inlines stay.
          if (!(e.NewValue is string text)) 
            return;

          textBlock.Inlines.Clear();
          if (text.Equals(""))
            return;

          // Splitting on single spaces means markup must wrap one word: "<b>two words</b>" splits
          // into "<b>two" and "words</b>", neither of which matches, so the tags show as text.
          var splittedText = text.Split(' ');
          foreach (var fragment in splittedText)
          {
            if (fragment.StartsWith("<b>", true, System.Globalization.CultureInfo.CurrentCulture) && fragment.EndsWith("</b>", true, System.Globalization.CultureInfo.CurrentCulture))
            {
              // Substring drops the 3-character opening tag and the 4-character closing tag:
              // "<b>Name</b>" has length 11, so Substring(3, 4) yields "Name". Every fragment gets
              // a trailing space, so the text always ends with one.
              textBlock.Inlines.Add(new Bold(
                new Run(fragment.Substring(3, fragment.Length - 7) + " ")
              ));
            } else 
              textBlock.Inlines.Add(new Run(fragment + " "));
          }
          break;
        }
        case CheckBox checkBox:
        {
          if (!(e.NewValue is string text)) 
            return;
          
          // As in the TextBlock branch, old content is cleared first, so an empty string
          // leaves the label blank.
          checkBox.Content = "";
          if (text.Equals(""))
            return;

          var splitedText = text.Split(' ');
          foreach (var fragment in splitedText)
          {
            
            if (fragment.StartsWith("<b>", true, 
              System.Globalization.CultureInfo.CurrentCulture) && fragment.EndsWith("</b>", true, 
              System.Globalization.CultureInfo.CurrentCulture))
            {
              checkBox.Content +=  fragment.Substring(3, fragment.Length - 7) + " ";
            } else 
              checkBox.Content += fragment + " ";
          }
          break;
        }
      }
    }

  }
}
