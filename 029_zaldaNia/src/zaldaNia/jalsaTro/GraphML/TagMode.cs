namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// The marker of a tag that was never set, told apart from a tag set to <c>null</c>.
  /// </summary>
  public sealed class TagMode
  {
    public static readonly TagMode NotSet = new TagMode();

    private TagMode()
    {
    }
  }
}
