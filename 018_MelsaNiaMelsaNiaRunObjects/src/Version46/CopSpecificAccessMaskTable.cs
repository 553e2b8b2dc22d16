/*
 * Four field names that add elevatorId and elevatorGroupId to the floor mask.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class CopSpecificAccessMaskTable
  {
    internal const string systemState = "systemState";
    internal const string elevatorId = "elevatorId";
    internal const string elevatorGroupId = "elevatorGroupId";
    internal const string floor = "floor";
  }
}
