/*
 * Defines a device key compared by value, made of a BACnet address and an id, and the event data
 * carrying the SyncObject produced by a tree build.
 */
using System;
using System.IO.BACnet;
using CSharpRunUtils.IntellectTree;
using CSharpRunUtils.IntellectTree.Synchronization;
using QuadeDor.bacnetwrapper_run.Properties;
using QuadeDor.bacnetwrapper_run.Utils.Subscribe;

namespace QuadeDor.bacnetwrapper_run.Utils.TreeBuild
{
    internal class TreeBuilderDeviceInfo
    {
        internal BacnetAddress Address { get; private set; }
        internal UInt32 Id { get; private set; }

        public TreeBuilderDeviceInfo(BacnetAddress address, UInt32 id)
        {
            Address = address;
            Id = id;
        }

        /// <summary>
        /// Folds each address byte into the id's hash. Example: Id 5 with adr {10} gives (5 + 13) ^
        /// (10 + 17) = 18 ^ 27 = 9.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = Id.GetHashCode();

            if (Address.adr != null)
            {
                foreach (byte item in Address.adr)
                {
                    hash = ((hash + 13) ^ (item.GetHashCode() + 17));
                }
            }

            return hash;
        }

        /// <summary>
        /// Two instances are equal only when their runtime types match exactly and both Address and
        /// Id are equal; address equality is left to BacnetAddress.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            TreeBuilderDeviceInfo info = obj as TreeBuilderDeviceInfo;

            if (!Address.Equals(info.Address))
            {
                return false;
            }

            if (!this.Id.Equals(info.Id))
            {
                return false;
            }

            return true;
        }
    }

    internal class TreeBuilderCompleteEventArgs : EventArgs
    {
        internal SyncObject Result { get; private set; }

        public TreeBuilderCompleteEventArgs(SyncObject result)
        {
            Result = result;
        }
    }
}
