/*
 * Panel models numbered 0 to 5 in order, stored as int.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{

    internal enum PanelType : int
    {
        Elite12 = 0,
        Elite24,
        Elite48,
        Elite88,
        Elite168,
        Elite640,
    }

}
