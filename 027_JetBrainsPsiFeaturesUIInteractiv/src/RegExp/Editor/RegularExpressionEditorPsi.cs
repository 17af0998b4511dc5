using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Features.RegExp.Editor
{
  /// <summary>
  /// The editor of a regular expression written in a string literal: a window with the pattern (the literal's text
  /// without its quotes) and a sample text, which lists the pattern's matches in the sample as either is edited, or why
  /// the pattern is not valid.
  /// </summary>
  [SolutionComponent]
  public class RegularExpressionEditorPsi
  {
    public Form Show([NotNull] IStringLiteralOwner literalOwner)
    {
      var pattern = new TextBox {Name = "Pattern", Dock = DockStyle.Top, Text = Unquote(literalOwner.GetText())};
      var sample = new TextBox {Name = "Sample", Dock = DockStyle.Top, Multiline = true, Height = 80};
      var matches = new ListBox {Name = "Matches", Dock = DockStyle.Fill};
      var form = new Form {Text = "Regular Expression Editor", ClientSize = new System.Drawing.Size(480, 320)};
      form.Controls.Add(matches);
      form.Controls.Add(sample);
      form.Controls.Add(pattern);

      void Update()
      {
        matches.Items.Clear();
        try
        {
          foreach (Match match in new Regex(pattern.Text).Matches(sample.Text))
            matches.Items.Add(match.Index + ": " + match.Value);
        }
        catch (ArgumentException e)
        {
          matches.Items.Add(e.Message);
        }
      }

      pattern.TextChanged += (sender, args) => Update();
      sample.TextChanged += (sender, args) => Update();
      Update();
      form.Show();
      return form;
    }

    /// <summary>The literal's text without its quotes; a verbatim literal's doubled quotes stand for one.</summary>
    [NotNull]
    private static string Unquote([CanBeNull] string literal)
    {
      if (string.IsNullOrEmpty(literal))
        return string.Empty;
      var verbatim = literal.StartsWith("@\"") || literal.StartsWith("$@\"") || literal.StartsWith("@$\"");
      var text = literal.TrimStart('@', '$');
      if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
        text = text.Substring(1, text.Length - 2);
      return verbatim ? text.Replace("\"\"", "\"") : Regex.Unescape(text);
    }
  }
}
