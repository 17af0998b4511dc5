// Stand-in for the platform's user data of a text control: values kept under typed keys, in the text control where it
// holds user data itself, else here.
using System.Runtime.CompilerServices;
using JetBrains.Util;

namespace JetBrains.TextControl
{
  public static class TextControlUserDataEx
  {
    private static readonly ConditionalWeakTable<ITextControl, UserDataHolder> ourData = new ConditionalWeakTable<ITextControl, UserDataHolder>();

    extension(ITextControl textControl)
    {
      public void PutData<T>(Key<T> key, T value) => Holder(textControl).PutData(key, value);

      /// <summary>The default when there is none.</summary>
      public T GetData<T>(Key<T> key) => Holder(textControl).GetData(key);
    }

    private static UserDataHolder Holder(ITextControl textControl) =>
      textControl as UserDataHolder ?? ourData.GetValue(textControl, _ => new UserDataHolder());
  }
}
