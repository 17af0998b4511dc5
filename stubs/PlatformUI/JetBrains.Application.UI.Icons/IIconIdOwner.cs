// Stand-in for the platform's owner of a kind of icon ids: it draws the image of an id of its type in a theme.
using System;
using System.Windows.Media;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.Application.UI.Icons
{
  public interface IIconIdOwner
  {
    /// <summary>The type of the ids it draws.</summary>
    Type IconIdType { get; }

    /// <summary>The image of the id; null when it can't be drawn.</summary>
    ImageSource TryGetImage(IconId iconId, IconTheme theme, IThemedIconManagerPerThemeCache themedIconManagerPerThemeCache, OnError onError);
  }
}
