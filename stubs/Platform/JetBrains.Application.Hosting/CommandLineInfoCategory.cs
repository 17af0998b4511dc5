// Stand-in for the platform's group of a command-line switch in the product's usage.
namespace JetBrains.Application.Hosting
{
  public enum CommandLineInfoCategory
  {
    General
  }
}
