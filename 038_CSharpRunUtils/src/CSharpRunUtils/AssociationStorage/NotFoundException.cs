/*
 * Exception reporting that a named table was not found; the message is built from the stored name
 * each time it is read.
 */
using System;


namespace CSharpRunUtils.AssociationStorage
{
    class NotFoundException : Exception
    {
        private string _name;


        public NotFoundException(string name)
        {
            _name = name;
        }


        public override string Message
        {
            get
            {
                return string.Format("Not found table \"{0}\"", _name);
            }
        }
    }
}
