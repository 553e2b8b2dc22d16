/*
 * Base class holding one reference object, which must not be null; a null argument throws
 * ArgumentNullException.
 */
using System;

namespace QuadeDor
{
    internal abstract class PdxObject<TRef> where TRef : class
    {
        internal TRef Ref { get; private set; }

        protected PdxObject(TRef refObject)
        {
            if (refObject == null)
                throw new ArgumentNullException("refObject");

            Ref = refObject;
        }
    }
}
