/*
 * Sets the panel clock. It sends six single bytes built from a DateTime.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SetDateTime : CommandMessage
    {
        /// <summary>
        /// DateTime.Now is read when the command object is built, not when it is sent.
        /// </summary>
        internal SetDateTime()
            : this(DateTime.Now)
        {
        }

        internal SetDateTime(DateTime dateTime)
            : base(Command.SetDateTime)
        {
            DateTime = dateTime;
        }

        internal DateTime DateTime { get; private set; }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // The order is day, month, year, hour, minute, second. The year is sent as its
            // difference from 2000.
            return new List<byte>(6)
			           	{
			           		(byte) DateTime.Day, 
							(byte) DateTime.Month, 
							(byte) (DateTime.Year - 2000), 
							(byte) DateTime.Hour, 
							(byte) DateTime.Minute, 
							(byte) DateTime.Second
			           	};
        }
    }
}
