// Stand-in for the platform's store of menu mnemonics: a text without its mnemonic mark ("&&" stands for "&").
namespace JetBrains.Application.UI.Controls.JetPopupMenu.Detail
{
  public static class MnemonicStore
  {
    public static string RemoveMnemonicMark(this string text)
    {
      if (text == null)
        return null;
      var result = new System.Text.StringBuilder(text.Length);
      for (var i = 0; i < text.Length; i++)
      {
        if (text[i] == '&' && i + 1 < text.Length)
          i++;
        else if (text[i] == '&')
          continue;
        result.Append(text[i]);
      }
      return result.ToString();
    }
  }
}
