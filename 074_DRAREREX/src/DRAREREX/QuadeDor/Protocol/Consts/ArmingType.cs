/*
 * Arming modes: FullArm is 0, PartArm1 to PartArm3 are 1 to 3.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{

    internal enum ArmingType : byte
    {
      FullArm,
      PartArm1,
      PartArm2,
      PartArm3
    }

}
