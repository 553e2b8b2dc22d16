/*
 * Serves palm identification for extension sessions. Each session is acknowledged when it starts.
 * Each CHECK_PALM_IDENTITY message carries a base64 palm template, which is matched against users
 * by a method chosen from CoreType. When decoding and reply building succeed, the result goes back
 * as SESSION_PALM_DATA; it is empty when there was no match, an unknown CoreType, or a matching
 * error.
 */
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QuadeDor
{
    class PalmScanner : BsTreeBase
    {
        internal PalmScanner(DRAREREX.Misc.Msg prms)
            : base(prms)
        {
            // Создание менеджера для управления сессиями расширений
            initExtentionManager();
        }

        //-----
        protected override void onExtentionSessionStarted(SharpHandlers.ISession session, DRAREREX.Misc.Msg message)
        {
            // Уведомление расширения о том, что его сессия принята. 
            // По умолчанию, это сообщение обязательно.
            // Но если в момент принятия сессии расширению необходимо выслать дополнительную информацию,
            // его можно выслать в этом событии.
            sendExtentionMessage(session, "SESSION_ACCEPTED", null);

            Trace.WriteLine("bsveins: Extension session started");
        }
        //-----

        //-----
        protected override void onExtentionSessionMessage(SharpHandlers.ISession session, DRAREREX.Misc.Msg message)
        {
            switch (message.Action)
            {
                case "CHECK_PALM_IDENTITY":
                    User identity = null;
                    var palmTemplate = message.GetParam("palm_template");
                    var palmUser = message.GetParam("palm_user");
                    // FromBase64String throws FormatException on invalid input, and this call sits
                    // outside the try, so such a message gets no SESSION_PALM_DATA reply.
                    var templateBytes = Convert.FromBase64String(palmTemplate);

                    Trace.WriteLine($"bsveins: Event received - CHECK_PALM_IDENTITY\n UserId: {palmUser}\n Template length: {templateBytes.Length}");

                    try
                    {
                        // BSVEINS_AIR_PALM uses Utils.TryIdentifyNewPalms, and
                        // BSVEINS_PALM_SCANNER uses the shared template cache; any other CoreType
                        // leaves identity null.
                        switch (CoreType)
                        {
                            case "BSVEINS_AIR_PALM":
                                {
                                    // A false return resets identity to null, whatever the out
                                    // value was.
                                    if (!Utils.TryIdentifyNewPalms(templateBytes, out identity))
                                        identity = null;
                                }
                                break;
                            case "BSVEINS_PALM_SCANNER":
                                {
                                    if (!TemplatesCacheHelper.Get().TryIdentify(templateBytes, out identity))
                                        identity = null;
                                }
                                break;
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any exception during matching is logged and treated as no match, so the
                        // session still receives an empty reply.
                        identity = null;
                        Trace.WriteLine($"bsveins: TryIdentify failed: {ex.Message}");
                    }

                    // Отправляем результат идентификации
                    sendExtentionMessage(session, "SESSION_PALM_DATA", new Dictionary<string, object>
                    {
                        { "palm_user", identity == null ? string.Empty : identity.Id },
                        { "palm_user_info", identity == null ? string.Empty : string.Format("{0} {1} {2} ({3})", identity.Name, identity.ExtendedParams["surname"], identity.ExtendedParams["patronymic"], identity.Id) }
                    });

                    // The reply sent above formats name, surname and patronymic from
                    // ExtendedParams, then the id, e.g. "A B C (42)". Its indexer lookups run
                    // outside the try, so a missing surname or patronymic key would stop the
                    // reply.
                    Trace.WriteLine($"bsveins: Reaction sent - SESSION_PALM_DATA: UserId = {(identity == null ? string.Empty : identity.Id)}");
                    break;
            }
        }
        //-----
    }
}
