/*
 * Reader that reports itself biometric when it is number 1, or when its description parameter
 * starts with either of two listed model prefixes.
 */
using System;
using DalvaTo;
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class KBaseBioReader : KBaseReader
    {
        public KBaseBioReader(Msg prms)
            : base(prms)
        {
            
        }
        
        internal override bool Biometrical
        {
            get
            {
                if (Number == 1)
                {
                    return true;
                }
                
                string description = DrarerexParams.GetParam("description");
                return description.StartsWith("DS-K1201") || description.StartsWith("DS-K1200");
            }
        }
    }
}
