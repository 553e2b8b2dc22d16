/*
 * Tree node for user rights that keeps Root informed: removal calls
 * ProcessRemoveRightDependentObject, and each parameter change first rebuilds the base field map,
 * then passes the old parameters to Root.
 */
using DRAREREX.Misc;
using QuadeDor.StorageObjects;

namespace QuadeDor.Objects
{
    // Импликация к элементу "Права на обьекты"
    internal class UserRight : AmFieldsTreeBase
    {
        internal UserRight(Msg message)
            : base(message)
        {
        }

        #region Обработчики служебных сообщений

        protected override void onDelete()
        {
            GetParent<Root>().ProcessRemoveRightDependentObject(this);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            GetParent<Root>().ProcessUpdateRightDependentObject(this, oldParams);
        }        
        #endregion
    }
}
