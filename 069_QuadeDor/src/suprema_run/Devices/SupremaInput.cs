/*
 * Tree node for a Suprema input point. It keeps an integer Id read from the "_id" parameter and
 * answers a RESET request with its own RESET message. The Id is read at init and read again
 * whenever the parameters change.
 */
using CSharpRunUtils;
using DRAREREX.Misc;
using QuadeDor.suprema_run.Helpers;
using QuadeDor.suprema_run.Properties;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.UsersExtractor;
using SharpHandlers;
using JaldeRen;
using JaldeRen.Extensions;
using System;

namespace QuadeDor.suprema_run.Devices
{
    class SupremaInput : TreeBase
    {
        internal int Id { get; private set; }

        public SupremaInput(Msg message)
            : base(message)
        {
            Id = 0;
        }

        protected override void onInit(Msg message)
        {
            setParams(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            // Reads the current parameters, not oldParams, so Id follows the latest "_id" value.
            setParams(DrarerexParams);
        }

        private void setParams(Msg msg)
        {
            Id = msg.GetParamAsInt32("_id");
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                // Any action other than RESET is ignored without a reply.
                case "RESET":
                    SendMessage("RESET", "");
                    break;
            }
        }
    }
}
