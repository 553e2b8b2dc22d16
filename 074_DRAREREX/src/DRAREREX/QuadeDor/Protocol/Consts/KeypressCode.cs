/*
 * Key codes from 0x01 upward in declaration order; Code0 follows Code9 as 0x0A, and Down, last, is
 * 0x17.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{
    internal enum KeypressCode : byte
    {
        Code1 = 0x01,
        Code2,
        Code3,
        Code4,
        Code5,
        Code6,
        Code7,
        Code8,
        Code9,
        Code0,
        Omit,
        Menu,
        Yes,
        Part,
        No,
        Area,
        Fire,
        PA,
        Medical,
        Chime,
        Reset,
        Up,
        Down
    }

}
