
/*
 * Chooses between showing the focus always or only when focused.
 */
namespace zaldaNia.Canvas.Model
{
  public enum ShowFocusPolicy
  {
      Always = 0,
      WhenFocused = 1
  }
}
