// Stand-in for the platform's resource class of its own strings: the texts of the modes of resource usage.
namespace JetBrains.Application.Resources
{
  public static class Strings
  {
    public static string LowUtilization_Description_Text => "Low";
    public static string ModerateUtilization_Description_Text => "Moderate";
    public static string HighUtilization_Description_Text => "High";
  }
}
