/*
 * Supplies the fallback capability set, where every feature flag is false and
 * GetNumberOfBanksCards returns 0 whatever ramMap holds. Each member is virtual, so a derived
 * options class can enable single features.
 */
namespace abc_2_run.Communication.Versions
{
    class AbcOptionsUnknown: IAbcOptions
    {
        #region Properties

        public virtual bool SupportTimeZones => false;

        public virtual bool SupportUsartLine => false;

        public virtual bool SupportGrc => false;

        public virtual bool SupportGip => false;

        public virtual bool SupportGuardLevelList => false;

        #endregion Properties

        #region Methods

        public virtual int GetNumberOfBanksCards(byte ramMap)
        {
            return 0;
        }

        #endregion Methods
    }
}
