using DRAREREX.Misc;

namespace QuadeDor
{
    class Area : LNLTreeBase
    {
        /// <summary>Контрктор
        /// </summary>
        /// <param name="prms">Сообщение с параметрами объекта</param>
        internal Area(Msg prms) : base(prms) { }
}

}
