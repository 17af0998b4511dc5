// Stand-in for the platform's keywords of the help's topics of options pages, each named as its page.
namespace JetBrains.Application.Help
{
  public static class HelpKeywords
  {
    public const string Keyboard = nameof(Keyboard);

    public const string VsIntegration = nameof(VsIntegration);
  }
}
