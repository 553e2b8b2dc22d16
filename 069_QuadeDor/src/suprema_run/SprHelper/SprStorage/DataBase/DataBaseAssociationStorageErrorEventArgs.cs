/*
 * Event data for a storage error, carrying the exception given to the constructor; only the class
 * itself can change it.
 */
using System;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase
{
    internal class DataBaseAssociationStorageErrorEventArgs : EventArgs
    {
        internal Exception Exception { get; private set; }

        public DataBaseAssociationStorageErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
