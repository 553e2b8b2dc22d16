using DRAREREX.Misc;

namespace QuadeDor
{
    class BadgeType : LNLTreeBase
    {
        /// <summary>Контрктор
        /// </summary>
        /// <param name="prms">Сообщение с параметрами объекта</param>
        internal BadgeType(Msg prms) : base(prms) { }
}

}
