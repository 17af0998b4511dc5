/*
 * Lists the commit modes a change can report, with UNKNOWN as zero.
 */
namespace JetBrains.TeamCity.Common {
  public enum CommitModeEnum {
    UNKNOWN = 0,
    AUTO = 1,
    MANUAL = 2,
  }
}
