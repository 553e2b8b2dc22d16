/*
 * Exception reporting that a named table already exists; the message is rebuilt from the stored
 * name on every read.
 */
using System;


namespace CSharpRunUtils.AssociationStorage
{
    class AlreadyExistsException : Exception
    {
        private string _name;


        public AlreadyExistsException(string name)
        {
            _name = name;
        }


        public override string Message
        {
            get
            {
                return string.Format("Table \"{0}\" already exists.", _name);
            }
        }
    }
}
