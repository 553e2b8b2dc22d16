/*
 * Maps a log event, given as a two-letter name plus a free-text descriptor, to an English
 * descriptor word, an SIAEventType and an extra-info resource text. The static constructor fills
 * one shared dictionary once. Each key is an event name, and each value is a list of candidate
 * rows; a row holds the descriptor word in three languages, the kind of reference it needs and a
 * resource string. TryGetSIAEventParams is the reader. It normalizes the event's Additional text
 * and keeps rows whose word in the requested language equals it. It then drops rows needing a
 * user, peripheral or zone the event lacks, and picks a survivor by count, by a position rule for
 * "CL", or by a USER, MOD, ZONE, EVENT priority. Several of those choices use positions in a list,
 * so the order of rows inside each table list is part of the behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.Parsing;
using Properties = QuadeDor.fentador_run.Properties;

namespace QuadeDor
{
    /// <summary>
    /// Obsahuje informace o textech logovani
    /// <remarks>
    /// Obsahuje informace z nasledujici tabulky pro generovani textu pro SIA (resp. pro mou knihovnu) konkretnich udalosti a eventu
    /// Kde kombinace event|zona|uzivatel|modul ("param") definuje unikatne popis v dane konkretni situaci.[param] je pro debug
    /// 
    /// Log    | EventDescr | Zone | User  | Mod   | [param] | EXINFO
    /// "AT"   | "ZONE"     |  ANO |   -   |   -   |    Z    | "ZONE"
    /// "AT"   | "ZONE"     |   -  |   ANO |   -   |    U    | "ZONE"
    /// "AT"   | "ZONE"     |  ANO |   ANO |   -   |    Z    | "ZONE"
    /// </remarks>
    /// </summary>    
    internal static class GalaxyEvents
    {
        #region Constants definitions
        internal const string LINK_OK = "LINK_OK";
        internal const string LINK_LOST = "LINK_LOST";
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string OPEN = "OPEN";
        internal const string CLOSE = "CLOSE";
        internal const string HANDLE_ALARM = "HANDLE_ALARM";
        #endregion

        /// <summary>
        /// Holds one descriptor word per language. Matching compares a stored word with the event's
        /// normalized Additional text using plain string equality. A word can only ever match if it
        /// is stored upper case and without spaces, '-', '+' or '.', because those characters are
        /// always stripped from the event side before comparing. Words are kept exactly as passed
        /// in. Identical rows in different table lists are separate instances that share no
        /// storage.
        /// </summary>
        internal class LogEventDescr
        {
            /// <summary>
            /// Languages a caller can match against. The constructor fills a value for each of the
            /// three members, so indexing with any of them finds a word. Adding a member here
            /// without also storing a word for it in the constructor would make the indexer throw
            /// KeyNotFoundException for that member. The same would happen for any cast integer
            /// outside the three, such as (Languages)3.
            /// </summary>
            internal enum Languages { English, Polish, Czech }

            #region Events Funcionality            
            /// <summary>
            /// Language-to-word map written only in the constructor and read only through the
            /// indexer. The field is private and nothing else in the class assigns it, so an
            /// instance's three words stay fixed after construction. Every table row therefore
            /// keeps the spelling it was created with for the lifetime of the process.
            /// </summary>
            private Dictionary<Languages, string> _languageSync;

            /// <summary>
            /// Arguments go in the order English, Polish, Czech, and every table row depends on
            /// that order. For example, new LogEventDescr("FAULT","AWARIA","PORUCHA") stores
            /// "AWARIA" under Polish, so only a Polish lookup matches that spelling. Swapping two
            /// arguments in a row would silently move a word to the wrong language column.
            /// </summary>
            internal LogEventDescr(string en, string pl, string cz)
            {
                // A fresh map per instance, so the words of one row can never leak into another
                // row's lookups.
                _languageSync = new Dictionary<Languages, string>();

                // Indexer assignment on three distinct enum keys, so every instance ends up with
                // exactly three entries, one per Languages member.
                _languageSync[Languages.English] = en;
                _languageSync[Languages.Polish] = pl;
                _languageSync[Languages.Czech] = cz;
            }

            /// <summary>
            /// Read-only access used by the matching filter in TryGetSIAEventParams. The returned
            /// word is compared with ==, which for strings is ordinal equality. Case, slashes,
            /// digits and symbols such as '!' or '%' must therefore agree exactly with the
            /// normalized event text.
            /// </summary>
            public string this[Languages language]
            {
                // Throws KeyNotFoundException only for a Languages value that the constructor did
                // not fill, which with the current enum means an out-of-range cast value.
                get { return _languageSync[language]; }
            }



            #endregion
        }

        /// <summary>
        /// Event name to candidate rows. In each row, Item1 is the localized descriptor, Item2 the
        /// SIA type and Item3 the resource text returned with a match. The lookup removes USER, MOD
        /// and ZONE rows when the event lacks a user, peripheral or zone respectively. EVENT and
        /// TEST rows are never removed on those grounds. Keys use the default case-sensitive string
        /// comparer. The field is internal and mutable, but within this class it is written only by
        /// the static constructor; every later access in TryGetSIAEventParams only reads it.
        /// </summary>
        internal static readonly Dictionary<string, List<Tuple<LogEventDescr,SIAEventType,string>>> _eventExInfoSync = new Dictionary<string, List<Tuple<LogEventDescr,SIAEventType,string>>>();

        /// <summary>
        /// Builds the result shape from a table row: the descriptor is replaced by its English
        /// word, and the SIA type and resource text are copied unchanged. Every successful return
        /// of TryGetSIAEventParams passes through here, so a match made in Polish or Czech still
        /// reports the English word. For example, a Polish "AWARZAS" match on an "AR" zone row
        /// comes back as ("ACFAIL", ZONE, AR_EX_INFO_0).
        /// </summary>
        private static Tuple<string, SIAEventType, string> eventToEnglishLanguage(Tuple<LogEventDescr, SIAEventType, string> source)
        {
            return Tuple.Create(source.Item1[LogEventDescr.Languages.English], source.Item2, source.Item3);
        }

        /// <summary>
        /// Resolves an event to an English descriptor, an SIA type and an extra-info text. It
        /// returns false with a null result when the name has no list, when no row survives
        /// matching and reference filtering, or when two or more rows survive and none is USER,
        /// MOD, ZONE or EVENT. evnt.Name must be non-null, because Dictionary.TryGetValue throws
        /// ArgumentNullException for a null key. evnt.Additional must be non-null whenever the name
        /// is known, because ToUpper is called on it. The language argument affects only which
        /// column is matched, never the returned word.
        /// </summary>
        internal static bool TryGetSIAEventParams(LogEventDescr.Languages language, QuadeDor.Parsing.Event evnt, out Tuple<string,SIAEventType, string> result)
        {
            // This is the shared table list itself, not a copy. The steps below must not modify
            // it, which is why FindAll makes a new list before any RemoveAll runs.
            List<Tuple<LogEventDescr,SIAEventType, string>> resArray;
            // Exact, case-sensitive lookup on the name: "AR" finds its list, but "ar" or "AR "
            // does not and returns false at once.
            if (false == _eventExInfoSync.TryGetValue(evnt.Name, out resArray))
            {
                // Unknown names end here, before Additional is read, so a null Additional causes
                // no exception for a name absent from the table.
                result = null;
                return false;
            }

            // Normalization upper-cases the text first, then strips space, '-', '+' and '.'. For
            // example, "ac fail" becomes "ACFAIL" and can match the AR/AT rows, and "T/O BURGL"
            // becomes "T/OBURGL". Other punctuation survives, including '/', '!' and '%'. Rows
            // such as "KSWP/SET", "RFMEM!" and "LOG90%" therefore only match when the event text
            // contains those characters too.
            string upperCaseAdditional = evnt.Additional.ToUpper();
            // The removals run one after another on the upper-cased string. Each deletes a single
            // distinct character and none can produce another, so their order does not change the
            // result. For example, "FUSE-AUX 1" becomes "FUSEAUX1" either way.
            upperCaseAdditional = upperCaseAdditional.Replace(" ", "");
            upperCaseAdditional = upperCaseAdditional.Replace("-", "");
            upperCaseAdditional = upperCaseAdditional.Replace("+", "");
            upperCaseAdditional = upperCaseAdditional.Replace(".", "");

            // FindAll returns a new list, so the RemoveAll calls below change only this private
            // copy and the shared table keeps all its rows for later calls. Only the requested
            // language column is compared. A Czech lookup of "vypad sit" normalizes to "VYPADSIT"
            // and matches both the ZONE and MOD "ACFAIL" rows of "AR", while the English "ACFAIL"
            // text would match nothing in Czech. If nothing matches, the list is empty and the
            // count check below returns false.
            List<Tuple<LogEventDescr, SIAEventType, string>> filteredArray = resArray.FindAll(p => p.Item1[language] == upperCaseAdditional);


            // Rows typed USER require a user on the event and are dropped without one. Together
            // with the MOD and ZONE checks below, this leaves only rows whose required reference
            // is present. Rows of any other type, such as EVENT or TEST, pass all three checks
            // untouched.
            if (null == evnt.User)
            {
                // Example: "FA" with text "FIRE" matches a ZONE row and a USER row. With no user
                // and a zone set, only the ZONE row (FA_EX_INFO_0) remains, and the
                // single-survivor path returns it.
                filteredArray.RemoveAll(p => p.Item2 == SIAEventType.USER);
            }


            // MOD rows are tied to the Peripheral field. For example, the "AR" "ACFAIL" MOD row
            // survives only when the event carries a peripheral.
            if (null == evnt.Peripheral)
            {
                filteredArray.RemoveAll(p => p.Item2 == SIAEventType.MOD);
            }

            // ZONE rows are tied to Zone. When an event has none of user, peripheral and zone,
            // only rows of other types, such as EVENT or TEST, can remain after this step.
            if (null == evnt.Zone)
            {
                filteredArray.RemoveAll(p => p.Item2 == SIAEventType.ZONE);
            }

            // No usable row: either the normalized text equals no word in the chosen language, or
            // every matching row needed a reference the event lacks. For example, "AC" with
            // "ALMCAUSE" and no user ends here.
            if (0 == filteredArray.Count)
            {
                result = null;
                return false;
            }

            // A single survivor is returned whatever its type. This includes TEST, which none of
            // the priority steps below would pick. For example, "TS" with text "ARCTEST" matches
            // only the TEST row and returns it from here.
            if (1 == filteredArray.Count)
            {
                // This path also applies to "CL": a lone survivor, such as the "KSWSET" zone row,
                // skips the position-based choice below.
                result = eventToEnglishLanguage(filteredArray.First());
                return true;
            }

            // For "CL", the choice depends on a row's position in the filtered list, not on its
            // type, so it relies on the row order in the "CL" table. Trace with text "FULL SET":
            // three FULLSET rows match (USER, EVENT, EVENT). With a user all three stay; without
            // one, the USER row is dropped and two EVENT rows remain. This branch is reached only
            // with two or more survivors, so index 1 always exists.
            if ("CL" == evnt.Name)
            {
                // No peripheral: the second surviving row is chosen. In the FULLSET trace that is
                // the first EVENT row (CL_EX_INFO_1) when a user is present. When no user is
                // present, it is the second EVENT row (CL_EX_INFO_2).
                if (evnt.Peripheral == null)
                {
                    result = eventToEnglishLanguage(filteredArray[1]);
                }
                else
                {
                    // Peripheral and user both present: the first surviving row is chosen, which
                    // in the FULLSET trace is the USER row (CL_EX_INFO_0).
                    if (evnt.User != null)
                    {
                        result = eventToEnglishLanguage(filteredArray.First());
                    }
                    else
                    {
                        // Peripheral present but no user: the last row is chosen. For FULLSET that
                        // is the second EVENT row (CL_EX_INFO_2), the same row the no-peripheral,
                        // no-user case gets.
                        result = eventToEnglishLanguage(filteredArray.Last());
                    }
                }

                // Every "CL" case with two or more survivors returns true here, so the
                // type-priority steps below never run for this name.
                return true;
            }
            // General case of two or more survivors: the choice goes by type priority USER, then
            // MOD, then ZONE, then EVENT. Within each type, the first row in table order wins.
            // Trace: "AR" with "ACFAIL" and both zone and peripheral set keeps the ZONE and MOD
            // rows. There is no USER row, so the MOD row (AR_EX_INFO_2) is returned.
            var selected = filteredArray.FirstOrDefault(p => p.Item2 == SIAEventType.USER);
            // The User test repeats what the earlier RemoveAll already guarantees: a USER row
            // still present implies a user. The outcome therefore rests on whether such a row
            // exists. Example: "HA" with "PA SILENT", a user and a zone keeps a ZONE and a USER
            // row, and the USER one is returned.
            if (null != evnt.User && null != selected)
            {
                result = eventToEnglishLanguage(selected);
                return true;
            }



            // MOD outranks ZONE, so an event carrying both a peripheral and a zone gets the module
            // row whenever both kinds survive, as in the AR, AT, YR and YT "ACFAIL"/"BATTLOW"
            // style pairs.
            selected = filteredArray.FirstOrDefault(p => p.Item2 == SIAEventType.MOD);
            if (null != evnt.Peripheral && null != selected)
            {
                result = eventToEnglishLanguage(selected);
                return true;
            }


            // Reached only when neither a USER nor a MOD row survived. ZONE then outranks EVENT.
            selected = filteredArray.FirstOrDefault(p => p.Item2 == SIAEventType.ZONE);
            if (null != evnt.Zone && null != selected)
            {
                result = eventToEnglishLanguage(selected);
                return true;
            }

            // EVENT rows need no reference, so they are the last fallback. When several EVENT rows
            // survive, the earliest one in the table list is returned.
            selected = filteredArray.FirstOrDefault(p => p.Item2 == SIAEventType.EVENT);
            if (null != selected)
            {
                result = eventToEnglishLanguage(selected);
                return true;
            }


            // Reachable only when every survivor has a type none of the steps above pick, for
            // example two or more TEST rows.
            result = null;
            return false;

        }     

        /// <summary>
        /// Runs once, before the first use of GalaxyEvents, and builds every list in the table.
        /// Dictionary.Add throws ArgumentException on a repeated name. Inside a static constructor
        /// that surfaces as TypeInitializationException and leaves the whole class unusable, so
        /// each two-letter name may be added only once. Every Properties.Resources value is read
        /// here at type initialization. Row order inside each list decides ties in
        /// TryGetSIAEventParams, through First, Last, index 1 and FirstOrDefault, so inserting a
        /// row can change which resource text an existing event receives.
        /// </summary>
        static GalaxyEvents()
        {
            //0 Log
            //1 EventDescriptor
            //2 Zone
            //3 User
            //4 Modul
            //:	:+Zone+User+Modul
            //AR:	:+Zone		: Events::PowerEventParams(:ACFAIL:)
            //AR:	:+Zone		: Events::PowerRestoreEventParams(:CUAC:)
            _eventExInfoSync.Add("AR",new List<Tuple<LogEventDescr,SIAEventType,string>>()
            {
              Tuple.Create(new LogEventDescr("ACFAIL","AWARZAS","VYPADSIT"),SIAEventType.ZONE,Properties.Resources.AR_EX_INFO_0),  //: ACFAIL #/Zone
              Tuple.Create(new LogEventDescr("CUAC","CAZASIL","USTRSIT"),SIAEventType.ZONE,Properties.Resources.AR_EX_INFO_1),        //: CUAC	#/Zone
              Tuple.Create(new LogEventDescr("ACFAIL","AWARZAS","VYPADSIT"),SIAEventType.MOD,Properties.Resources.AR_EX_INFO_2),     //: ACFAIL            #/Modul -- W-> zone|
              Tuple.Create(new LogEventDescr("CUFUSE","CABEZP","POJUSTR"),SIAEventType.EVENT,Properties.Resources.AR_EX_INFO_3),     //: CUFUSE:#		: Events::FilterEventParams(:CHECK_FUSE:#)
              Tuple.Create(new LogEventDescr("FUSEAUX1","BEZPZEW1","POJAUX1"),SIAEventType.MOD,Properties.Resources.AR_EX_INFO_4),   //: FUSEAUX1  #		: Events::FilterEventParams(:CHECK_AUX1:#)
              Tuple.Create(new LogEventDescr("FUSEAUX2","BEZPZEW2","POJAUX2"),SIAEventType.MOD,Properties.Resources.AR_EX_INFO_5),   //: FUSEAUX2  #		: Events::FilterEventParams(:CHECK_AUX2:#)
              Tuple.Create(new LogEventDescr("FUSEBELL","BEZPSYR","POJSIREN"),SIAEventType.MOD,Properties.Resources.AR_EX_INFO_6),   //: FUSEBELL  #		: Events::FilterEventParams(:CHECK_BELL:#)
              Tuple.Create(new LogEventDescr("FUSE","BEZPIECZN","POJISTKA"),SIAEventType.MOD,Properties.Resources.AR_EX_INFO_7),      //: FUSE      #		: Events::FilterEventParams? ()(!)#
                          });

            // A single USER row. An "AC" event resolves only when its normalized text equals the
            // word in the chosen language and the event carries a user. Without a user the row is
            // removed and the lookup returns false.
            _eventExInfoSync.Add("AC", new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

            //AC: ALMCAUSE #		: Events::HandleAlarmInfo
              Tuple.Create(new LogEventDescr("ALMCAUSE","KODALARM",""),SIAEventType.USER,Properties.Resources.AC_EX_INFO_0),   

            });


            // Same words and types as "AR", each pointing at its own AT resource text. "ACFAIL"
            // has a ZONE row and a MOD row: a zone alone selects AT_EX_INFO_0, a peripheral alone
            // selects AT_EX_INFO_2, and both together select the MOD row by priority. With neither
            // present the lookup fails. "FUSE" matches only the FUSE row, because comparison is
            // whole-string equality and "FUSE" is not treated as a prefix of "FUSEAUX1". CUFUSE is
            // an EVENT row and resolves even with no user, peripheral or zone.
            _eventExInfoSync.Add("AT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
            //AT:	:+Zone		: Events::PowerEventParams(:ACFAIL:)
            //AT:	:+Zone		: Events::PowerRestoreEventParams(:CUAC:)
              Tuple.Create(new LogEventDescr("ACFAIL","AWARZAS","VYPADSIT"),SIAEventType.ZONE,Properties.Resources.AT_EX_INFO_0),  //: ACFAIL #/Zone
              Tuple.Create(new LogEventDescr("CUAC","CAZASIL","USTRSIT"),SIAEventType.ZONE,Properties.Resources.AT_EX_INFO_1),        //: CUAC	#/Zone
              Tuple.Create(new LogEventDescr("ACFAIL","AWARZAS","VYPADSIT"),SIAEventType.MOD,Properties.Resources.AT_EX_INFO_2),     //: ACFAIL            #/Modul -- W-> zone|
              Tuple.Create(new LogEventDescr("CUFUSE","CABEZP","POJUSTR"),SIAEventType.EVENT,Properties.Resources.AT_EX_INFO_3),     //: CUFUSE:#		: Events::FilterEventParams(:CHECK_FUSE:#)
              Tuple.Create(new LogEventDescr("FUSEAUX1","BEZPZEW1","POJAUX1"),SIAEventType.MOD,Properties.Resources.AT_EX_INFO_4),   //: FUSEAUX1  #		: Events::FilterEventParams(:CHECK_AUX1:#)
              Tuple.Create(new LogEventDescr("FUSEAUX2","BEZPZEW2","POJAUX2"),SIAEventType.MOD,Properties.Resources.AT_EX_INFO_5),   //: FUSEAUX2  #		: Events::FilterEventParams(:CHECK_AUX2:#)
              Tuple.Create(new LogEventDescr("FUSEBELL","BEZPSYR","POJSIREN"),SIAEventType.MOD,Properties.Resources.AT_EX_INFO_6),   //: FUSEBELL  #		: Events::FilterEventParams(:CHECK_BELL:#)
              Tuple.Create(new LogEventDescr("FUSE","BEZPIECZN","POJISTKA"),SIAEventType.MOD,Properties.Resources.AT_EX_INFO_7),      //: FUSE      #		: Events::FilterEventParams? ()(!)#
              });

            //356 //: Events::SetControllerEventParamsById(:EXIT:,#)
            //356 : EXIT #/Zone
            //356 //: Events::SetControllerEventParamsById(:INTRUDER:,#)
            //356 : INTRUDER #/Zone
            //356 //: Events::SetControllerEventParamsById(:24HOURS:,#)
            //356 : 24HOURS #/Zone
            //356 //: Events::SetControllerEventParamsById(:SECURITY:,#)
            //356 : SECURITY #/Zone
            //356 //: Events::SetControllerEventParamsById(:DUAL:,#)
            //356 : DUAL #/Zone
            //356 //: Events::SetControllerEventParamsById(:SECFINAL:,#)
            //356 : SECFINAL #/Zone
            //356 //: Events::SetControllerEventParamsById(:PRTFINAL:,#)
            //356 : PRTFINAL #/Zone
            //356 //: Events::SetControllerEventParamsById(:PRTENTRY:,#)
            //356 : PRTENTRY #/Zone
            //356 //: Events::SetControllerEventParamsById(:BEAMPAIR:,#)
            //356 : BEAMPAIR #/Zone
            //356 //: Events::SetControllerEventParamsById(:VIDEO:,#)
            //356 : VIDEO #/Zone
            //356 //: Events::SetControllerEventParamsById(:VIDEOEXT:,#)
            //356 : VIDEOEXT #/Zone
            //356 //: Events::SetControllerEventParamsById(:CUSTOMA:,#)
            //356 : CUSTOMA #/Zone
            //356 //: Events::SetControllerEventParamsById(:CUSTOMB:,#)
            //356 : CUSTOMB #/Zone
            //356 //: Events::SetControllerEventParamsById(:MASK:,#)
            //356 : MASK #/Zone: MASK -|
            //356 //: Events::SetControllerEventParamsById(:INTALARM:,#)
            //356 : INTALARM #/Zone
            //356 //: Events::SetControllerEventParamsById(:URGENT:,#)
            //356 : URGENT #/Zone
            //356 //: Events::SetControllerEventParamsById(:VIBRATION:,#)
            //356 : VIBRATION #/Zone
            //356 //: Events::SetControllerEventParamsById(:ATM1:,#)
            //356 : ATM1 #/Zone
            //356 //: Events::SetControllerEventParamsById(:ATM2:,#)
            //356 : ATM2 #/Zone
            //356 //: Events::SetControllerEventParamsById(:ATM3:,#)
            //356 : ATM3 #/Zone
            //356 //: Events::SetControllerEventParamsById(:ATM4:,#)
            //356 : ATM4 #/Zone
            //356 //: Events::SetControllerEventParamsById(:ALARMEXT:,#)
            //356 : ALARMEXT #/Zone|
            //356 //: Events::SetControllerEventParamsById(:T/OBURGL:,#)
            //356 : T/OBURGL #/Zone
            _eventExInfoSync.Add("BA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("EXIT","WYJSCIE","ODCHODOVA"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_0),
              Tuple.Create(new LogEventDescr("INTRUDER","WLAMANIE","NARUSITEL"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_1),
              Tuple.Create(new LogEventDescr("24HOURS","24GODZ","24HODIN"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_2),
              Tuple.Create(new LogEventDescr("SECURITY","BEZPIECZ","SECURITY"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_3),
              Tuple.Create(new LogEventDescr("DUAL","DUALNA","DUAL"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_4),
              Tuple.Create(new LogEventDescr("SECFINAL","BEZP/OST","SEC/KONC"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_5),
              Tuple.Create(new LogEventDescr("PRTFINAL","CZESC/OST","CASTKONC"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_6),
              Tuple.Create(new LogEventDescr("PRTENTRY","CZESC/WEJ","CASTVST"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_7),
              Tuple.Create(new LogEventDescr("BEAMPAIR","PAROWANA","PAROVA"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_8),
              Tuple.Create(new LogEventDescr("VIDEO","VIDEO","VIDEO"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_9),
              Tuple.Create(new LogEventDescr("VIDEOEXT","VIDEO/WYJ","VIDODCH"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_10),
              Tuple.Create(new LogEventDescr("CUSTOMA","PROGRA","ZAKAZA"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_11),
              Tuple.Create(new LogEventDescr("CUSTOMB","PROGRB","ZAKAZB"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_12),
              Tuple.Create(new LogEventDescr("MASK","MASKOWANA","MASK"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_13),//: MASK -|
              Tuple.Create(new LogEventDescr("INTALARM","ALARMWL","ZPONARUS"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_14),
              Tuple.Create(new LogEventDescr("URGENT","PILNA","URGENTNI"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_15),
              Tuple.Create(new LogEventDescr("VIBRATION","WIBRAC","OTRESDET"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_16),
              Tuple.Create(new LogEventDescr("ATM1","ATM1","BANKOMAT1"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_17),
              Tuple.Create(new LogEventDescr("ATM2","ATM2","BANKOMAT2"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_18),
              Tuple.Create(new LogEventDescr("ATM3","ATM3","BANKOMAT3"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_19),
              Tuple.Create(new LogEventDescr("ATM4","ATM4","BANKOMAT4"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_20),
              Tuple.Create(new LogEventDescr("ALARMEXT","ALARMROZ","TRVPOPL"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_21),
              Tuple.Create(new LogEventDescr("T/OBURGL","KCZWLAM","PRICHNAR"),SIAEventType.ZONE,Properties.Resources.BA_EX_INFO_22),
              });

            //: Events::GroupEventParams(4,:OMITTED:,#)
            //4 : OMITTED #/Zone
            //: Events::GroupEventParams(7,:FORCEOMT:,#)
            //7 : FORCEOMT #/Zone
            //: Events::OmitUserEventParams()
            //SDK 199-> Omit group.pl;omineta grupa.cs;prelétla skupina.sk
            //0 : GRPOMIT #/User
            //: Events::SetControllerEventParamsById(:OMITVIBS:,#)
            //0 : OMITVIBS -|
            //: Events::SetControllerEventParamsById(:OMITATM1:,#)
            //0 : OMITATM1 #
            //: Events::SetControllerEventParamsById(:OMITATM2:,#)
            //0 : OMITATM2 #
            //: Events::SetControllerEventParamsById(:OMITATM3:,#)
            //0 : OMITATM3 #
            //: Events::SetControllerEventParamsById(:OMITATM4:,#)
            //0 : OMITATM4 #
            _eventExInfoSync.Add("BB",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("OMITTED", "OMINIETA", "VYNECHANO"),SIAEventType.ZONE,Properties.Resources.BB_EX_INFO_0),
              Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.BB_EX_INFO_1),
              Tuple.Create(new LogEventDescr("GRPOMIT", "OMGRUPY", "VYNECHGR"),SIAEventType.USER,Properties.Resources.BB_EX_INFO_2),
              Tuple.Create(new LogEventDescr("OMITVIBS", "OMINWIBR", "VYNOTRES"),SIAEventType.EVENT,Properties.Resources.BB_EX_INFO_3), //:-|
              Tuple.Create(new LogEventDescr("OMITATM1", "OMINATM1", "VYNBANK1"),SIAEventType.EVENT,Properties.Resources.BB_EX_INFO_4),
              Tuple.Create(new LogEventDescr("OMITATM2", "OMINATM2", "VYNBANK2"),SIAEventType.EVENT,Properties.Resources.BB_EX_INFO_5),
              Tuple.Create(new LogEventDescr("OMITATM3", "OMINATM3", "VYNBANK3"),SIAEventType.EVENT,Properties.Resources.BB_EX_INFO_6),
              Tuple.Create(new LogEventDescr("OMITATM4", "OMINATM4", "VYNBANK4"),SIAEventType.EVENT,Properties.Resources.BB_EX_INFO_7),
            });

            //: Events::SetControllerEventParamsById(:KSWCANCL:,#)
            //: KSWCANCL #/Zone
            //: Events::SetControllerEventParamsById(:CANCEL:,#)
            //: CANCEL #/User
            _eventExInfoSync.Add("BC",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("KSWCANCL","KASKLUCZ","ZRUSK/SW"),SIAEventType.ZONE,Properties.Resources.BC_EX_INFO_0),
              Tuple.Create(new LogEventDescr("CANCEL","SKASOWANO","ZRUSEN"),SIAEventType.USER,Properties.Resources.BC_EX_INFO_1),
            });


            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            //: Events::SetControllerEventParamsById(:RFSUPER:,#)
            //: RFSUPER #/Zone
            //: Events::SetControllerEventParamsById(:FAULT:,#)
            //: FAULT #/Zone
            _eventExInfoSync.Add("BJ",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LOWRES","NISKAREZ","NIZODPOR"),SIAEventType.ZONE,Properties.Resources.BJ_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES","WYSREZYS","VYSODPOR"),SIAEventType.ZONE,Properties.Resources.BJ_EX_INFO_1),
              Tuple.Create(new LogEventDescr("RFSUPER","RFKONTR","VFSUPERV"),SIAEventType.ZONE,Properties.Resources.BJ_EX_INFO_2),
              Tuple.Create(new LogEventDescr("FAULT","AWARIA","PORUCHA"),SIAEventType.ZONE,Properties.Resources.BJ_EX_INFO_3),
            });

            // Same twenty-three words as "BA", all typed ZONE and pointing at BR resources. In
            // each language every word occurs once in this list, so a matching text leaves at most
            // one row. With a zone present, that row returns through the single-survivor path.
            // Without a zone every row is removed and the lookup returns false. Slashes in words
            // such as "BEZP/OST" or "T/OBURGL" are not stripped, so the event text must keep them.
            _eventExInfoSync.Add("BR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("EXIT", "WYJSCIE", "ODCHODOVA"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_0),
              Tuple.Create(new LogEventDescr("INTRUDER", "WLAMANIE", "NARUSITEL"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_1),
              Tuple.Create(new LogEventDescr("24HOURS", "24GODZ", "24HODIN"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_2),
              Tuple.Create(new LogEventDescr("SECURITY", "BEZPIECZ", "SECURITY"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_3),
              Tuple.Create(new LogEventDescr("DUAL", "DUALNA", "DUAL"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_4),
              Tuple.Create(new LogEventDescr("SECFINAL", "BEZP/OST", "SEC/KONC"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_5),
              Tuple.Create(new LogEventDescr("PRTFINAL", "CZESC/OST", "CASTKONC"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_6),
              Tuple.Create(new LogEventDescr("PRTENTRY", "CZESC/WEJ", "CASTVST"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_7),
              Tuple.Create(new LogEventDescr("BEAMPAIR", "PAROWANA", "PAROVA"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_8),
              Tuple.Create(new LogEventDescr("VIDEO", "VIDEO", "VIDEO"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_9),
              Tuple.Create(new LogEventDescr("VIDEOEXT", "VIDEO/WYJ", "VIDODCH"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_10),
              Tuple.Create(new LogEventDescr("CUSTOMA", "PROGRA", "ZAKAZA"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_11),
              Tuple.Create(new LogEventDescr("CUSTOMB", "PROGRB", "ZAKAZB"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_12),
              Tuple.Create(new LogEventDescr("MASK", "MASKOWANA", "MASK"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_13),
              Tuple.Create(new LogEventDescr("INTALARM", "ALARMWL", "ZPONARUS"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_14),
              Tuple.Create(new LogEventDescr("URGENT", "PILNA", "URGENTNI"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_15),
              Tuple.Create(new LogEventDescr("VIBRATION", "WIBRAC", "OTRESDET"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_16),
              Tuple.Create(new LogEventDescr("ATM1", "ATM1", "BANKOMAT1"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_17),
              Tuple.Create(new LogEventDescr("ATM2", "ATM2", "BANKOMAT2"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_18),
              Tuple.Create(new LogEventDescr("ATM3", "ATM3", "BANKOMAT3"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_19),
              Tuple.Create(new LogEventDescr("ATM4", "ATM4", "BANKOMAT4"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_20),
              Tuple.Create(new LogEventDescr("ALARMEXT", "ALARMROZ", "TRVPOPL"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_21),
              Tuple.Create(new LogEventDescr("T/OBURGL", "KCZWLAM", "PRICHNAR"),SIAEventType.ZONE,Properties.Resources.BR_EX_INFO_22),

            });


            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            //: Events::SetControllerEventParamsById(:RFSUPER:,#)
            //: RFSUPER #/Zone
            //: Events::SetControllerEventParamsById(:MASKED:,#)
            //: MASKED #/Zone
            //: Events::SetControllerEventParamsById(:FAULT:,#)
            //: FAULT #/Zone

            _eventExInfoSync.Add("BT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODPOR"),SIAEventType.ZONE,Properties.Resources.BT_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODPOR"),SIAEventType.ZONE,Properties.Resources.BT_EX_INFO_1),
              Tuple.Create(new LogEventDescr("RFSUPER", "RFKONTR", "VFSUPERVIZE"),SIAEventType.ZONE,Properties.Resources.BT_EX_INFO_2),
              Tuple.Create(new LogEventDescr("MASKED", "ZAMASKOW", "MASKOV"),SIAEventType.ZONE,Properties.Resources.BT_EX_INFO_3),
              Tuple.Create(new LogEventDescr("FAULT", "AWARIA", "PORDET"),SIAEventType.ZONE,Properties.Resources.BT_EX_INFO_4),
            });

            //: Events::GroupEventParams(4,:OMITTED:,#)
            //: OMITTED #/Zone
            //: Events::GroupEventParams(7,:FORCEOMT:,#)
            //: FORCEOMT #/Zone
            //: Events::OmitUserEventParams()
            //: GRPOMIT #/User	: omit grupa.pl; omineta grupa.cs; prelétla skupina.sk
            //: Events::SetControllerEventParamsById(:OMITATM1:,#)
            //: OMITATM1 #/User
            //: Events::SetControllerEventParamsById(:OMITATM2:,#)
            //: OMITATM2 #/User
            //: Events::SetControllerEventParamsById(:OMITATM3:,#)
            //: OMITATM3 #/User
            //: Events::SetControllerEventParamsById(:OMITATM4:,#)
            //: OMITATM4 #/User
            _eventExInfoSync.Add("BU",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("GRPOMIT", "OMGRUPY", "VYNECHGR"),SIAEventType.USER,Properties.Resources.BU_EX_INFO_0),
              Tuple.Create(new LogEventDescr("OMITATM1", "OMINATM1", "VYNBANK1"),SIAEventType.EVENT,Properties.Resources.BU_EX_INFO_1),
              Tuple.Create(new LogEventDescr("OMITATM2", "OMINATM2", "VYNBANK2"),SIAEventType.EVENT,Properties.Resources.BU_EX_INFO_2),
              Tuple.Create(new LogEventDescr("OMITATM3", "OMINATM3", "VYNBANK3"),SIAEventType.EVENT,Properties.Resources.BU_EX_INFO_3),
              Tuple.Create(new LogEventDescr("OMITATM4", "OMINATM4", "VYNBANK4"),SIAEventType.EVENT,Properties.Resources.BU_EX_INFO_4),
              Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.BU_EX_INFO_5),//OMIN/WYM
              Tuple.Create(new LogEventDescr("OMITTED", "OMINIETA", "VYNECHANO"),SIAEventType.ZONE,Properties.Resources.BU_EX_INFO_6),
            });

            //: CONFIRM #/User
            _eventExInfoSync.Add("BV",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("CONFIRM", "POTWIERDZ", "POTVRZAL"),SIAEventType.EVENT,Properties.Resources.BV_EX_INFO_0),
            });


            //: Events::SetControllerEventParamsById(:FINAL:,#)
            //: FINAL #/Zone
            //: Events::SetControllerEventParamsById(:EXIT:,#)
            //: EXIT #/Zone
            //: Events::SetControllerEventParamsById(:INTRUDER:,#)
            //: INTRUDER #/Zone
            //: Events::SetControllerEventParamsById(:24HOURS:,#)
            //: 24HOURS #/Zone
            //: Events::SetControllerEventParamsById(:SECURITY:,#)
            //: SECURITY #/Zone
            //: Events::SetControllerEventParamsById(:DUAL:,#)
            //: DUAL #/Zone
            //: Events::SetControllerEventParamsById(:ENTRY:,#)
            //: ENTRY #/Zone
            //: Events::SetControllerEventParamsById(:PUSHSET:,#)
            //: PUSHSET #/Zone
            //: Events::SetControllerEventParamsById(:KEYSWITCH:,#)
            //: KEYSWITCH #/Zone
            //: Events::SetControllerEventParamsById(:SECFINAL:,#)
            //: SECFINAL #/Zone
            //: Events::SetControllerEventParamsById(:PRTFINAL:,#)
            //: PRTFINAL #/Zone
            //: Events::SetControllerEventParamsById(:PRTENTRY:,#)
            //: PRTENTRY #/Zone
            //: Events::SetControllerEventParamsById(:PA:,#)
            //: PA #/Zone
            //: Events::SetControllerEventParamsById(:PASILENT:,#)
            //: PASILENT #/Zone
            //: Events::SetControllerEventParamsById(:PADELAY:,#)
            //: PADELAY #/Zone
            //: Events::SetControllerEventParamsById(:PADEL/SL:,#)
            //: PADEL/SL #/Zone
            //: Events::SetControllerEventParamsById(:LINK:,#)
            //: LINK #/Zone
            //: Events::SetControllerEventParamsById(:SPARE:,#)
            //: SPARE #/Zone
            //: Events::SetControllerEventParamsById(:TAMPER:,#)
            //: TAMPER #/Zone
            //: Events::SetControllerEventParamsById(:BELLTAMP:,#)
            //: BELLTAMP #/Zone
            //: Events::SetControllerEventParamsById(:BEAMPAIR:,#)
            //: BEAMPAIR #/Zone
            //: Events::SetControllerEventParamsById(:BATTLOW:,#)
            //: BATTLOW #/Zone
            //: Events::SetControllerEventParamsById(:LINEFAIL:,#)
            //: LINEFAIL #/Zone
            //: Events::SetControllerEventParamsById(:ACFAIL:,#)
            //: ACFAIL #/Zone
            //: Events::SetControllerEventParamsById(:LOG:,#)
            //: LOG #/Zone
            //: Events::SetControllerEventParamsById(:RMACCESS:,#)
            //: RMACCESS #/Zone
            //: Events::SetControllerEventParamsById(:VIDEO:,#)
            //: VIDEO #/Zone
            //: Events::SetControllerEventParamsById(:VIDEOEXT:,#)
            //: VIDEOEXT #/Zone
            //: Events::SetControllerEventParamsById(:INTDELAY:,#)
            //: INTDELAY #/Zone
            //: Events::SetControllerEventParamsById(:SECDELAY:,#)
            //: SECDELAY #/Zone
            //: Events::SetControllerEventParamsById(:SETLOG:,#)
            //: SETLOG #/Zone
            //: Events::SetControllerEventParamsById(:CUSTOMA:,#)
            //: CUSTOMA #/Zone
            //: Events::SetControllerEventParamsById(:CUSTOMB:,#)
            //: CUSTOMB #/Zone
            //: Events::SetControllerEventParamsById(:EXITGUARD:,#)
            //: EXITGUARD #/Zone
            //: Events::SetControllerEventParamsById(:MASK:,#)
            //: MASK #/Zone
            //: Events::SetControllerEventParamsById(:URGENT:,#)
            //: URGENT #/Zone
            //: Events::SetControllerEventParamsById(:PAUNSET:,#)
            //: PAUNSET #/Zone
            //: Events::SetControllerEventParamsById(:KSWRESET:,#)
            //: KSWRESET #/Zone
            //: Events::SetControllerEventParamsById(:VIBRATION:,#)
            //: VIBRATION #/Zone
            //: Events::SetControllerEventParamsById(:ATM1:,#)
            //: ATM1 #/Zone
            //: Events::SetControllerEventParamsById(:ATM2:,#)
            //: ATM2 #/Zone
            //: Events::SetControllerEventParamsById(:ATM3:,#)
            //: ATM3 #/Zone
            //: Events::SetControllerEventParamsById(:ATM4:,#)
            //: ATM4 #/Zone
            //: Events::SetControllerEventParamsById(:ALARMEXT:,#)
            //: ALARMEXT #/Zone
            //: Events::SetControllerEventParamsById(:SOAKTEST:,#)
            //: SOAKTEST #/Zone
            _eventExInfoSync.Add("BX",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("FINAL", "OSTWE/WY", "KONCOVA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_0),
              Tuple.Create(new LogEventDescr("EXIT", "WYJSCIE", "ODCHODOVA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_1),
              Tuple.Create(new LogEventDescr("INTRUDER", "WLAMANIE", "NARUSITEL"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_2),
              Tuple.Create(new LogEventDescr("24HOURS", "24GODZ", "24HODIN"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_3),
              Tuple.Create(new LogEventDescr("SECURITY", "BEZPIECZ", "SECURITY"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_4),
              Tuple.Create(new LogEventDescr("DUAL", "DUALNA", "DUAL"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_5),
              Tuple.Create(new LogEventDescr("ENTRY", "WEJSCIE", "VSTUPNI"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_6),
              Tuple.Create(new LogEventDescr("PUSHSET", "PRZYCISK", "ZAPTLAC"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_7),
              Tuple.Create(new LogEventDescr("KEYSWITCH", "KLUCZ", "KEYSWITCH"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_8),
              Tuple.Create(new LogEventDescr("SECFINAL", "BEZP/OST", "SEC/KONC"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_9),
              Tuple.Create(new LogEventDescr("PRTFINAL", "CZESC/OST", "CASTKONC"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_10),
              Tuple.Create(new LogEventDescr("PRTENTRY", "CZESC/WEJ", "CASTVST"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_11),
              Tuple.Create(new LogEventDescr("PA", "NAPAD", "PA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_12),
              Tuple.Create(new LogEventDescr("PASILENT", "CNAPAD", "PATICHY"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_13),
              Tuple.Create(new LogEventDescr("PADELAY", "OPNAPAD", "PAZPOZD"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_14),
              Tuple.Create(new LogEventDescr("PADEL/SL", "NAPOP/C", "T/ZPOZPA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_15),
              Tuple.Create(new LogEventDescr("LINK", "POLACZ", "SPOJ"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_16),
              Tuple.Create(new LogEventDescr("SPARE", "WOLNA", "VOLNA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_17),
              Tuple.Create(new LogEventDescr("TAMPER", "SABOTAZ", "TAMPER"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_18),
              Tuple.Create(new LogEventDescr("BELLTAMP", "SABSYREN", "TASIRENY"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_19),
              Tuple.Create(new LogEventDescr("BEAMPAIR", "PAROWANA", "PAROVA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_20),
              Tuple.Create(new LogEventDescr("BATTLOW", "AWARAKUM", "VYBITEAKU"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_21),
              Tuple.Create(new LogEventDescr("LINEFAIL", "AWARLINI", "PORLINKY"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_22),
              Tuple.Create(new LogEventDescr("ACFAIL", "AWARZAS", "VYPSITE"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_23),
              Tuple.Create(new LogEventDescr("LOG", "REJESTR", "HISTORIE"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_24),
              Tuple.Create(new LogEventDescr("RMACCESS", "ZDDOSTEP", "DALPRIST"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_25),
              Tuple.Create(new LogEventDescr("VIDEO", "VIDEO", "VIDEO"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_26),
              Tuple.Create(new LogEventDescr("VIDEOEXT", "VIDEO/WYJ", "VIDODCH"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_27),
              Tuple.Create(new LogEventDescr("INTDELAY", "OPWLAMAN", "ZPOZDNAR"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_28),
              Tuple.Create(new LogEventDescr("SECDELAY", "REJOPOZN", "ZPOZHIST"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_29),
              Tuple.Create(new LogEventDescr("SETLOG", "REJZAL", "ZAPHIST"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_30),
              Tuple.Create(new LogEventDescr("CUSTOMA", "PROGRA", "ZAKAZA"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_31),
              Tuple.Create(new LogEventDescr("CUSTOMB", "PROGRB", "ZAKAZB"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_32),
              Tuple.Create(new LogEventDescr("EXITGUARD", "WYJBEZP", "HLIDVYCH"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_33),
              Tuple.Create(new LogEventDescr("MASK", "MASKOWANA", "MASK"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_34),
              Tuple.Create(new LogEventDescr("URGENT", "PILNA", "URGENTNI"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_35),
              Tuple.Create(new LogEventDescr("PAUNSET", "WYLNAPAD", "TISENVYP"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_36),
              Tuple.Create(new LogEventDescr("KSWRESET", "KLUCZRST", "KSWRESET"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_37),
              Tuple.Create(new LogEventDescr("VIBRATION", "WIBRAC", "OTRESDET"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_38),
              Tuple.Create(new LogEventDescr("ATM1", "ATM1", "BANKOMAT1"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_39),
              Tuple.Create(new LogEventDescr("ATM2", "ATM2", "BANKOMAT2"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_40), 
              Tuple.Create(new LogEventDescr("ATM3", "ATM3", "BANKOMAT3"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_41),
              Tuple.Create(new LogEventDescr("ATM4", "ATM4", "BANKOMAT4"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_42),
              Tuple.Create(new LogEventDescr("ALARMEXT", "ALARMROZ", "TRVPOPL"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_43),
              Tuple.Create(new LogEventDescr("SOAKTEST", "OBSERWAC", "SOAKTEST"),SIAEventType.ZONE,Properties.Resources.BX_EX_INFO_44),

            });
            //: Events::Key(:SET:,#) //: SET #/User
            _eventExInfoSync.Add("CA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("FULLSET", "PELNEZAL", "PLNEZAPNUTI"),SIAEventType.EVENT,Properties.Resources.CA_EX_INFO_0),
            });

            //: Events::TimerTempOver(:EXTENSION:,#) //: EXTENSION #/User
            //: Events::TimerTempMatch(:PREWARN:,#) //: PREWARN #/Event
            _eventExInfoSync.Add("CE",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("EXTENSION", "ODROCZENIE", "ODDALZAP"),SIAEventType.USER,Properties.Resources.CE_EX_INFO_0),
              Tuple.Create(new LogEventDescr("PREWARN", "WCZOSTRZ", "ODDALZAP"),SIAEventType.EVENT,Properties.Resources.CE_EX_INFO_1),

            });

            //865 //: Events::Key(:OTHERSET:,#)
            //865  //: PARTSET #/User
            //865  //: PARTSET #/Event
            //865 //: Events::SetControllerEventParamsById(:KSWP/SET:,#)
            //865  //: KSWP/SET #/Zone
            _eventExInfoSync.Add("CG",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("PARTSET", "ZALCZESCI", "CASTECNEZAP"),SIAEventType.USER,Properties.Resources.CG_EX_INFO_0),
              Tuple.Create(new LogEventDescr("PARTSET", "ZALCZESCI", "CASTECNEZAP"),SIAEventType.EVENT,Properties.Resources.CG_EX_INFO_1),
              Tuple.Create(new LogEventDescr("KSWP/SET", "KLCZ/ZAL", "C/ZAPKSW"),SIAEventType.ZONE,Properties.Resources.CG_EX_INFO_2),

            });

            //: Events::FailSetEventParams()
            //: FAILSET #/Event
            _eventExInfoSync.Add("CI",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("FAILSET", "BLADZAL", "SELHZAP"),SIAEventType.EVENT,Properties.Resources.CI_EX_INFO_0),
            });

            //: Events::TimerTempMatch(:LATESET:,#)
            //: LATESET #/Event
            _eventExInfoSync.Add("CJ",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LATESET", "ZALPOZNE", "ZAPPOZDE"),SIAEventType.EVENT,Properties.Resources.CJ_EX_INFO_0),
            });

            // Row order here is load-bearing. The "CL" branch of TryGetSIAEventParams picks by
            // position (first, second or last surviving row), so reordering the three FULLSET rows
            // changes which resource text an event receives. The two EVENT rows carry identical
            // words and are told apart only by their position. "KSWSET" is a distinct word typed
            // ZONE, so with a zone present it resolves alone through the single-survivor path.
            _eventExInfoSync.Add("CL",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("FULLSET", "PELNEZAL", "PLNEZAPNUTI"),SIAEventType.USER,Properties.Resources.CL_EX_INFO_0),//: Events::Key(:SET:,#)
              Tuple.Create(new LogEventDescr("FULLSET", "PELNEZAL", "PLNEZAPNUTI"),SIAEventType.EVENT,Properties.Resources.CL_EX_INFO_1),//: Events::KeyswitchSetFullEventParams(false)
              Tuple.Create(new LogEventDescr("FULLSET", "PELNEZAL", "PLNEZAPNUTI"),SIAEventType.EVENT,Properties.Resources.CL_EX_INFO_2),//: Events::SetControllerEventParamsById(:SETLOG:,#)
              Tuple.Create(new LogEventDescr("KSWSET", "ZALKLUCZ", "ZAPKEYSW"),SIAEventType.ZONE,Properties.Resources.CL_EX_INFO_3),//: KSWSET #
            });


            //REARM	3600	REARM #
            //3600 :Events::RearmSystemEventParams
            _eventExInfoSync.Add("CP",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("REARM", "SAMOZAL", "NOVEZAP"),SIAEventType.EVENT,Properties.Resources.CP_EX_INFO_0),
            });

            //: RECENSET #// 
            //: Events::SetControllerGreenByIdEventParams(:RECENSET:,#)
            _eventExInfoSync.Add("CR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("RECENSET", "OSTZAL", "PREDCHZAP"),SIAEventType.EVENT,Properties.Resources.CR_EX_INFO_0),
            });


            //: TIMEOUT #//
            //: Events::TimeoutSystemEventParams()
            _eventExInfoSync.Add("CT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("TIMEOUT", "KONCZASU", "CASOKNO"),SIAEventType.EVENT,Properties.Resources.CT_EX_INFO_0),

            });


            //: Events::InvalidCard(:INVLDCARD:,#)
            //: INVLDCARD # #/Modul ..#/1: AUTHORI -|
            _eventExInfoSync.Add("DD",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("INVLDCARD", "NIEWAZNA", "NEPLKARTA"),SIAEventType.MOD,Properties.Resources.DD_EX_INFO_0),//: INVLDCARD#
            });


            //: ALARMMAX : #//
            //: Events::DoorMaxWarnEventParams
            //SDK303 //:  DOORFRCE # #/1
            _eventExInfoSync.Add("DF",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("ALARMMAX", "ALARMMAX", "POPLMAX"),SIAEventType.MOD,Properties.Resources.DF_EX_INFO_0),//: ALARMMAX : #// //SDK 303 DOOR-FRCE disappeared MAXALARM
              Tuple.Create(new LogEventDescr("MAXALARM", "MAXALARM", "POPLMAX"),SIAEventType.MOD,Properties.Resources.DF_EX_INFO_0),//: ALARMMAX : #// //SDK 303 DOOR-FRCE disappeared MAXALARM
              Tuple.Create(new LogEventDescr("DOORFRCE", "", ""),SIAEventType.MOD,Properties.Resources.DF_EX_INFO_1),//: DOORFRCE # #/1
            });




            //SDK303 // : DOOR LEGALCD # #/Modul
            //SDK303 // : DOOR LEGALCD /1: AUTHORI -|
            //SDK303 // : DOOR LEGALCD <<_SDK412 303
            _eventExInfoSync.Add("DG",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LEGALCD", "WAZNYKOD", "PLATKOD"),SIAEventType.MOD,Properties.Resources.DG_EX_INFO_0),//SDK303 // : DOOR LEGALCD # #/Modul 
              Tuple.Create(new LogEventDescr("LEGALCD", "WAZNYKOD", "PLATKOD"),SIAEventType.MOD,Properties.Resources.DG_EX_INFO_1),//SDK303 // : DOOR LEGALCD /1: AUTHORI -|
              Tuple.Create(new LogEventDescr("VALID", "WAZNA", "PLAT"),SIAEventType.USER,Properties.Resources.DG_EX_INFO_2),//SDK303 // : DOOR LEGALCD <<_SDK412 303 

            });


            //: Events::DoorInvalidCard(:ILLCODE:,#)
            //: .. #/modul.. #/1: AUTHORI -|
            _eventExInfoSync.Add("DK",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("ILLCODE", "KODZABR", "NEPLKOD"),SIAEventType.USER,Properties.Resources.DK_EX_INFO_0),
              Tuple.Create(new LogEventDescr("REJCTCARD", "ODRZUCENIE", "ODMITKARTA"),SIAEventType.USER,Properties.Resources.DK_EX_INFO_1),//.. #/modul.. #/1: AUTHORI -|
              Tuple.Create(new LogEventDescr("FOBREJECT", "ODRZBREL", "VFOVLADX"),SIAEventType.ZONE,Properties.Resources.DK_EX_INFO_2),//.. #/modul.. #/Zone
            });


            //: Events::DoorPropEvent(:DOORPROP:,#)
            //: DOORPROP #
            _eventExInfoSync.Add("DT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("DOORPROP", "NARDRZWI", "DVERECAS"),SIAEventType.MOD,Properties.Resources.DT_EX_INFO_0),
            });


            // The stored words keep their '!' because normalization strips only space, '-', '+'
            // and '.'. An English event text must contain "RFMEM!" to match, and "RFMEM" alone
            // finds nothing. The row is MOD, so the event also needs a peripheral, or the row is
            // removed and the lookup returns false.
            _eventExInfoSync.Add("ET",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("RFMEM!", "RFPAMIEC", "VFPAMET!"),SIAEventType.MOD,Properties.Resources.ET_EX_INFO_0),//: RFMEM! #
            });


            //: FIRE	0	FIRE #//
            //FIRE	#	FIRE #/ FIRE in alarm Aktivace PI
            _eventExInfoSync.Add("FA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
            Tuple.Create(new LogEventDescr("FIRE", "POZAR", "POZAR"),SIAEventType.ZONE,Properties.Resources.FA_EX_INFO_0),
            Tuple.Create(new LogEventDescr("FIRE", "POZAR", "POZAR"),SIAEventType.USER,Properties.Resources.FA_EX_INFO_1)
            
            });

            

            // 4 Events::GroupEventParams(4,:OMITTED:,#)
            //: OMITTED #/Zone
            //: Events::GroupEventParams(7,:FORCEOMT:,#)
            //: FORCEOMT #/Zone
            _eventExInfoSync.Add("FB",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("OMITTED", "OMINIETA", "VYNECHANO"),SIAEventType.ZONE,Properties.Resources.FB_EX_INFO_0),
              Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.FB_EX_INFO_1),
            });

            //: Events::SetControllerEventParamsById(:LOWRES:,#) 
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            _eventExInfoSync.Add("FJ",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODPOR"),SIAEventType.ZONE,Properties.Resources.FJ_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODPOR"),SIAEventType.ZONE,Properties.Resources.FJ_EX_INFO_1),
            });


            //FIRE	# FIRE #/Firezona Alarm fire
            _eventExInfoSync.Add("FR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("FIRE", "POZAR", "POZAR"),SIAEventType.ZONE,Properties.Resources.FR_EX_INFO_0),
              Tuple.Create(new LogEventDescr("FIRE", "POZAR", "POZAR"),SIAEventType.USER,Properties.Resources.FR_EX_INFO_1)
            });
            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone

            _eventExInfoSync.Add("FT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODPOR"),SIAEventType.ZONE,Properties.Resources.FT_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODPOR"),SIAEventType.ZONE,Properties.Resources.FT_EX_INFO_1)
            });

     
            //4 //: Events::GroupEventParams(4,:OMITTED:,#)
            //4 //: OMITTED #/Zone
            //7 //: Events::GroupEventParams(7,:FORCEOMT:,#) 
            //7 //: FORCEOMT #/Zone          
            _eventExInfoSync.Add("FU",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                      Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.FU_EX_INFO_0),
            });


            //: FIRE	# FIRE #/Fire command zone
            //: Events::SetControllerEventParamsById(:SENZ15:,#)
            //: SENZ15 #/Zone
            //: Events::SetControllerEventParamsById(:SOAKTEST:,#)
            //: SOAKTEST #/Zone
            _eventExInfoSync.Add("FX",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

              Tuple.Create(new LogEventDescr("FIRE", "POZAR", "POZAR"),SIAEventType.ZONE,Properties.Resources.FX_EX_INFO_0),
              Tuple.Create(new LogEventDescr("SOAKTEST", "OBSERWAC", "SOAKTEST"),SIAEventType.ZONE,Properties.Resources.FX_EX_INFO_1)
            });
            
            //4 Events::GroupEventParams(4,:OMITTED:,#)
            //: OMITTED #/Zone
            //7 Events::GroupEventParams(7,:FORCEOMT:,#)
            //: FORCEOMT #/Zone
            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            //: Events::SetControllerEventParamsById(:PASILENT:,#)
            //: PASILENT #/Zone
            //: Events::SetControllerEventParamsById(:PADEL/SL:,#)
            //: PADEL/SL #/Zone
            //: Events::Duress()
            //: DURESS #/User
            //: Events::SetControllerEventParamsById(:PAUNSET:,#)
            //: PAUNSET #/Zone
            _eventExInfoSync.Add("HA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("PASILENT", "CNAPAD", "PATICHY"),SIAEventType.ZONE,Properties.Resources.HA_EX_INFO_0),
              Tuple.Create(new LogEventDescr("PASILENT", "CNAPAD", "PATICHY"),SIAEventType.USER,Properties.Resources.HA_EX_INFO_0),
              Tuple.Create(new LogEventDescr("PADEL/SL", "NAPOP/C", "T/ZPOZPA"),SIAEventType.ZONE,Properties.Resources.HA_EX_INFO_1),
              Tuple.Create(new LogEventDescr("DURESS", "PRZYMUS", "HROZBA"),SIAEventType.USER,Properties.Resources.HA_EX_INFO_2),
              Tuple.Create(new LogEventDescr("PAUNSET", "WYLNAPAD", "TISENVYP"),SIAEventType.ZONE,Properties.Resources.HA_EX_INFO_3)});
          

            //4 Events::GroupEventParams(4,:OMITTED:,#)
            //: OMITTED #/Zone
            //7 Events::GroupEventParams(7,:FORCEOMT:,#)
            //: FORCEOMT #/Zone
            _eventExInfoSync.Add("HB",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("OMITTED", "OMINIETA", "VYNECHANO"),SIAEventType.ZONE,Properties.Resources.HB_EX_INFO_0),
              Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.HB_EX_INFO_1)            
            });

            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            _eventExInfoSync.Add("HJ",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODPOR"),SIAEventType.ZONE,Properties.Resources.HJ_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODPOR"),SIAEventType.ZONE,Properties.Resources.HJ_EX_INFO_1)
            });

            //Events::SetControllerEventParamsById(:PASILENT:,#)
            //: PASILENT #/Zone
            //: Events::SetControllerEventParamsById(:PADEL/SL:,#)
            //: PADEL/SL #/Zone
            //: Events::SetControllerEventParamsById(:PAUNSET:,#)
            //: PAUNSET #/Zone
            _eventExInfoSync.Add("HR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("PASILENT", "CNAPAD", "PATICHY"),SIAEventType.ZONE,Properties.Resources.HR_EX_INFO_0),
              Tuple.Create(new LogEventDescr("PADEL/SL", "NAPOP/C", "T/ZPOZPA"),SIAEventType.ZONE,Properties.Resources.HR_EX_INFO_1),
              Tuple.Create(new LogEventDescr("PAUNSET", "WYLNAPAD", "TISENVYP"),SIAEventType.ZONE,Properties.Resources.HR_EX_INFO_2)  
            });

            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            _eventExInfoSync.Add("HT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODPOR"),SIAEventType.ZONE,Properties.Resources.HT_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODPOR"),SIAEventType.ZONE,Properties.Resources.HT_EX_INFO_1)
            });

            //: Events::GroupEventParams(7,:FORCEOMT:,#)
            //: FORCEOMT #/Zone
            _eventExInfoSync.Add("HU",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                      Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.HU_EX_INFO_0),
            });

            //: WRONGCD # #/Modul
            //: WRONGCD /1: AUTHORI -|
            _eventExInfoSync.Add("JA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("WRONGCD", "ZLYKOD", "XCHYBKOD"),SIAEventType.MOD,Properties.Resources.JA_EX_INFO_0),//: WRONGCD # #/Modul
              Tuple.Create(new LogEventDescr("INVALIDCD", "ZLYKOD", "SPATNYKOD"),SIAEventType.MOD,Properties.Resources.JA_EX_INFO_1),//: WRONGCD /1: AUTHORI -|
            });
            //: Events::KeyIsValid()
            //: LOG90% #/Modul
            _eventExInfoSync.Add("JL",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                      Tuple.Create(new LogEventDescr("LOG90%", "REJ90%", "LOG90%"),SIAEventType.EVENT,Properties.Resources.JL_EX_INFO_0),//: LOG90% #/Modul
            });

            //: Events::TempActivatedEventParams()
            //: NEWT/D #/Modul
            _eventExInfoSync.Add("JT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("NEWT/D", "NOWYC/D", "NOVYC/D"),SIAEventType.USER,Properties.Resources.JT_EX_INFO_0),//: NEWT/D #/Modul
            });

            //: Events::EngineerEventParams()
            //: ENGINEER #/Modul
            _eventExInfoSync.Add("LB",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                      Tuple.Create(new LogEventDescr("ENGINEER", "INZYNIER", "TECHNIK"),SIAEventType.EVENT,Properties.Resources.LB_EX_INFO_0),//: ENGINEER #/Modul
            });

            //Events::ListenInEventParams()
            //: LISTENIN #/Modul
            //: Events::ListenInEndEventParams()
            //: LISTENIN #/Modul
            _eventExInfoSync.Add("LE",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LISTENIN", "NASLUCH", "PRIPOSL"),SIAEventType.MOD,Properties.Resources.LE_EX_INFO_0),//Events::ListenInEventParams() //: LISTENIN #/Modul
            });

            //Events::HandsFreeEventParams() 
            //: LISTENIN #/Modul
            //: Events::HandsFreeEndEventParams()
            _eventExInfoSync.Add("LF",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                          Tuple.Create(new LogEventDescr("LISTENIN", "NASLUCH", "PRIPOSL"),SIAEventType.MOD,Properties.Resources.LF_EX_INFO_0),

            });


            //: Events::LineFailEventParams(:LINEFAIL:,#)
            //: LINEFAIL #/Zone
            //: LINEFAIL #/Modul
            _eventExInfoSync.Add("LR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LINEFAIL", "AWARLINI", "LINEFAIL"),SIAEventType.ZONE,Properties.Resources.LR_EX_INFO_0),
              Tuple.Create(new LogEventDescr("LINEFAIL", "AWARLINI", "LINEFAIL"),SIAEventType.MOD,Properties.Resources.LR_EX_INFO_1),

            });

            //Events::LineOKEventParams(:LINEFAIL:,#) 
            //. LINEFAIL #/Zone
            //. LINEFAIL #/Modul
            _eventExInfoSync.Add("LT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LINEFAIL", "", "LINEFAIL"),SIAEventType.ZONE,Properties.Resources.LT_EX_INFO_0),
              Tuple.Create(new LogEventDescr("LINEFAIL", "", "LINEFAIL"),SIAEventType.MOD,Properties.Resources.LT_EX_INFO_1),
            });

            //Events::EngineerEventParams()
            //: ENGINEER #/Modul
            _eventExInfoSync.Add("LX",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("ENGINEER", "INZYNIER", "TECHNIK"),SIAEventType.EVENT,Properties.Resources.LX_EX_INFO_0),//Events::EngineerEventParams()//: ENGINEER #/Modul
            });

            //: Events::Key(:MEDICAL:,#)
            //: MEDICAL #/User
            _eventExInfoSync.Add("MA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("MEDICAL", "MEDYCZNA", "LEKAR"),SIAEventType.USER,Properties.Resources.MA_EX_INFO_0),
            });

            //: Events::KeyswitchSetFullEventParams(false)
            //: MEDICAL #/Kswzone
            _eventExInfoSync.Add("MR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("MEDICAL", "MEDYCZNA", "LEKAR"),SIAEventType.USER,Properties.Resources.MR_EX_INFO_0),
            });

            //: OG500	1	0	0	145	2531	0	AR200 (Communication /RS232)	7.9.2012 8:05:17		0	Events::Key(:UNSET:,#) //: UNSET #/User
            //: Events::KeyswitchUnsetEventParams(false)
            //: KSWUNSET #/Kswzone
            _eventExInfoSync.Add("OG",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("UNSET", "WYLACZONE", "VYPNOUT"),SIAEventType.USER,Properties.Resources.OG_EX_INFO_0),
              Tuple.Create(new LogEventDescr("KSWUNSET", "WYLKLUCZ", "VYPKEYSW"),SIAEventType.ZONE,Properties.Resources.OG_EX_INFO_1),

            });

            //: OK000	1	0	0	3175	2531	0	AR200 (Communication /RS232)	7.9.2012 8:05:17		0	Events::TimerTempOver(:U/SEARLY:,#) 1 //: U/SEARLY #/Event
            //OK: USERESET #		: Events::ESearlyClear()
            _eventExInfoSync.Add("OK",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("U/SEARLY", "WYLWCZES", "VYPBRZY"),SIAEventType.EVENT,Properties.Resources.OK_EX_INFO_0),
            });

            //: OP300	2	0	0	3186	2531	0	AR200 (Communication /RS232)	7.9.2012 8:18:19		0	Events::Key(:OTHERUNSET:,#) 
            //    :UNSET #/User
            //: UNSET #/Event
            //: Events::KeyswitchUnsetEventParams(false)
            //: KSWUNSET #/Kswzone
            _eventExInfoSync.Add("OP",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("UNSET", "WYLACZONE", "VYPNOUT"),SIAEventType.USER,Properties.Resources.OP_EX_INFO_0),//:UNSET #/User
            Tuple.Create(new LogEventDescr("UNSET", "WYLACZONE", "VYPNOUT"),SIAEventType.EVENT,Properties.Resources.OP_EX_INFO_1),//: UNSET #/Event
            Tuple.Create(new LogEventDescr("KSWUNSET", "WYLKLUCZ", "VYPKEYSW"),SIAEventType.ZONE,Properties.Resources.OP_EX_INFO_2)//: KSWUNSET #/Kswzone: KSWUNSET
            });

            //: Events::Reset(:SYSRESET:)
            //: SYSRESET #/User
            //: Events::Reset(:PARESET:)
            //: PARESET #/User
            //: Events::Reset(:TAMPRST:)
            //: TAMPRES #/User
            //: Events::ResetEvents_r
            //: SYSRESET #/Event
            //: PARESET #/Event
            //: TAMPRESET #/Event
            //: LFRESET #/User
            //: FAULTRST #/User
            //: PFRESET #/User
            _eventExInfoSync.Add("OR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              
            Tuple.Create(new LogEventDescr("SYSRESET", "RESETSYS", "SYSRESET"),SIAEventType.USER,Properties.Resources.OR_EX_INFO_0),//: Events::Reset(:SYSRESET:) //: SYSRESET #/User
            Tuple.Create(new LogEventDescr("PARESET", "RSTNAPAD", "PARESET"),SIAEventType.USER,Properties.Resources.OR_EX_INFO_1),//: Events::Reset(:PARESET:) //: PARESET #/User
            Tuple.Create(new LogEventDescr("TAMPRST", "RSTSABOT", "TAMPRES"),SIAEventType.USER,Properties.Resources.OR_EX_INFO_2),//: Events::Reset(:TAMPRST:) //: TAMPRES #/User 
            Tuple.Create(new LogEventDescr("SYSRESET", "RESETSYS", "SYSRESET"),SIAEventType.EVENT,Properties.Resources.OR_EX_INFO_3),//: Events::ResetEvents_r  //: SYSRESET #/Event
            Tuple.Create(new LogEventDescr("PARESET", "RSTNAPAD", "PARESET"),SIAEventType.EVENT,Properties.Resources.OR_EX_INFO_4),//Events::ResetEvents_r //: PARESET #/Event
            Tuple.Create(new LogEventDescr("TAMPRESET", "RSTSABOT", "TAMPRES"),SIAEventType.EVENT,Properties.Resources.OR_EX_INFO_5),//Events::ResetEvents_r //: TAMPRESET #/Event
            Tuple.Create(new LogEventDescr("LFRESET", "RESETAL", "PORLRES"),SIAEventType.USER,Properties.Resources.OR_EX_INFO_6),//LFRST
            Tuple.Create(new LogEventDescr("FAULTRST", "RSTAWARI", "PORRESET"),SIAEventType.USER,Properties.Resources.OR_EX_INFO_7),//FRST
            Tuple.Create(new LogEventDescr("PFRESET", "RSTAZAS", "PORNAPR"),SIAEventType.USER,Properties.Resources.OR_EX_INFO_8)//PFRS
          });



            //2012-01-01 00:00:01.311	3361	5	0	5	1	21281	2531	0				0	Events::Alarm(:PA:,#)	10	USER1	             05/01-00:00:01	PA #/Zone
            _eventExInfoSync.Add("PA",new List<Tuple<LogEventDescr,SIAEventType,string>>()
            {
Tuple.Create(new LogEventDescr("PA","NAPAD","PATISEN"),SIAEventType.ZONE,Properties.Resources.PA_EX_INFO_0),//<--engine log: //SDK303 PA USER1 05/01-00:00:01 PA #/Zone    
Tuple.Create(new LogEventDescr("DELAYALM","ALARMOP","ZPOZDPA"),SIAEventType.ZONE,Properties.Resources.PA_EX_INFO_1),//<--keypad log: 01 DELAYALM #

            });
            


            //4 Events::GroupEventParams(4,:OMITTED:,#)
            //: OMITTED #/Zone
            //7 Events::GroupEventParams(7,:FORCEOMT:,#) 
            //: FORCEOMT #/Zone
            _eventExInfoSync.Add("PB",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

              Tuple.Create(new LogEventDescr("OMITTED", "OMINIETA", "VYNECHANA"),SIAEventType.ZONE,Properties.Resources.PB_EX_INFO_0),
              Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WYM", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.PB_EX_INFO_1)

            });


            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            _eventExInfoSync.Add("PJ",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {



              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODP"),SIAEventType.ZONE,Properties.Resources.PJ_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODP"),SIAEventType.ZONE,Properties.Resources.PJ_EX_INFO_1)

            });


            //2012-01-01 00:00:21.149	3361	7	0	5	1	21281	2531	0				0	Events::Alarm(:PR:,#)	10	USER1	             05/01-00:00:21	PR #/Zone
            _eventExInfoSync.Add("PR",new List<Tuple<LogEventDescr,SIAEventType,string>>()
            {
            
              Tuple.Create(new LogEventDescr("PA","NAPAD","PATISEN"),SIAEventType.ZONE,Properties.Resources.PR_EX_INFO_0),//SDK303 PA USER1 05/01-00:00:21 PA #/Zone
              Tuple.Create(new LogEventDescr("DELAYALM","ALARMOP","ZPOZDPA"),SIAEventType.ZONE,Properties.Resources.PR_EX_INFO_1)//keypad: 01 DELAYALM #

            });



            //: Events::SetControllerEventParamsById(:LOWRES:,#)
            //: LOWRES #/Zone
            //: Events::SetControllerEventParamsById(:HIGHRES:,#)
            //: HIGHRES #/Zone
            _eventExInfoSync.Add("PT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

              Tuple.Create(new LogEventDescr("LOWRES", "NISKAREZ", "NIZODP"),SIAEventType.ZONE,Properties.Resources.PT_EX_INFO_0),
              Tuple.Create(new LogEventDescr("HIGHRES", "WYSREZYS", "VYSODP"),SIAEventType.ZONE,Properties.Resources.PT_EX_INFO_1)
            });

            //7 Events::GroupEventParams(7,:FORCEOMT:,#) 
            //7 FORCEOMT #/Zone
            _eventExInfoSync.Add("PU",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("FORCEOMT", "OMIN/WY", "NUCVYNECH"),SIAEventType.ZONE,Properties.Resources.PU_EX_INFO_0)

            });

            //: Events::SetControllerEventParamsById(:LINK:,#)
            //: LINK #/Zone
            //: Events::SetControllerEventParamsById(:LOG:,#)
            //: LOG #/Zone
            //: Events::SetControllerEventParamsById(:LOGDELAY:,#)
            //: LOGDELAY #/Zone
            //: Events::SetControllerEventParamsById(:CUSTOMA:,#)
            //: CUSTOMA #/Zone
            //: Events::SetControllerEventParamsById(:CUSTOMB:,#)
            //: CUSTOMB #/Zone
            //: Events::SetControllerEventParamsById(:EXITGUARD:,#)
            //: EXITGUARD #/Zone
            _eventExInfoSync.Add("RC",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {

              Tuple.Create(new LogEventDescr("LINK", "POLACZ", "SPOJ"),SIAEventType.ZONE,Properties.Resources.RC_EX_INFO_0),
              Tuple.Create(new LogEventDescr("LOG", "REJESTR", "HISTORIE"),SIAEventType.ZONE,Properties.Resources.RC_EX_INFO_1),
              Tuple.Create(new LogEventDescr("LOGDELAY", "REJOPOZN", "ZPOZHIST"),SIAEventType.ZONE,Properties.Resources.RC_EX_INFO_2),
              Tuple.Create(new LogEventDescr("CUSTOMA", "PROGRA", "ZAKAZNA"),SIAEventType.ZONE,Properties.Resources.RC_EX_INFO_3),
              Tuple.Create(new LogEventDescr("CUSTOMB", "PROGRB", "ZAKAZNA"),SIAEventType.ZONE,Properties.Resources.RC_EX_INFO_4),
              Tuple.Create(new LogEventDescr("EXITGUARD", "WYJBEZP", "HLIDVYCH"),SIAEventType.ZONE,Properties.Resources.RC_EX_INFO_5)
                  

            });


            //: Events::SetControllerEventParamsById(:RMACCESS:,#)
            //: RMACCESS #/Zone
            _eventExInfoSync.Add("RD",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("RMACCESS", "ZDDOSTEP", "DALPRIST"),SIAEventType.ZONE,Properties.Resources.RD_EX_INFO_0)

            });


            //: Events::SetControllerEventParamsById(:LINK:,#)
            //: LINK #/Zone
            //: Events::SetControllerEventParamsById(:LOG:,#)
            //: LOG #/Zone
            //: Events::SetControllerEventParamsById(:LOGDELAY:,#)
            //: LOGDELAY #/Zone
            //: Events::SetControllerEventParamsById(:CUSTOMA:,#)
            //: CUSTOMA #/Zone
            //: Events::SetControllerEventParamsById(:CUSTOMB:,#)
            //: CUSTOMB #/Zone
            //: Events::SetControllerEventParamsById(:EXITGUARD:,#)
            //: EXITGUARD #/Zone
            _eventExInfoSync.Add("RO",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("LINK", "POLACZ", "SPOJ"),SIAEventType.ZONE,Properties.Resources.RO_EX_INFO_0),
              Tuple.Create(new LogEventDescr("LOG", "REJESTR", "HISTORIE"),SIAEventType.ZONE,Properties.Resources.RO_EX_INFO_1),
              Tuple.Create(new LogEventDescr("LOGDELAY", "REJOPOZN", "ZPOZHIST"),SIAEventType.ZONE,Properties.Resources.RO_EX_INFO_2),
              Tuple.Create(new LogEventDescr("CUSTOMA", "PROGRA", "ZAKAZNA"),SIAEventType.ZONE,Properties.Resources.RO_EX_INFO_3),
              Tuple.Create(new LogEventDescr("CUSTOMB", "PROGRB", "ZAKAZNA"),SIAEventType.ZONE,Properties.Resources.RO_EX_INFO_4),
              Tuple.Create(new LogEventDescr("EXITGUARD", "WYJBEZP", "HLIDVYCH"),SIAEventType.ZONE,Properties.Resources.RO_EX_INFO_5)

            });


            //: Events::EngineerEventParams() //: AUTOTEST #/Event 
            _eventExInfoSync.Add("RP",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("AUTOTEST", "AUTOTEST", "AUTOTEST"),SIAEventType.EVENT,Properties.Resources.RP_EX_INFO_0)//: AUTOTEST #/Event 
            });

            //: Events::EngineerEventParams() //: MEMORYOK #/Event
            _eventExInfoSync.Add("RR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("MEMORYOK", "PAMIECOK", "PAMETOK"),SIAEventType.EVENT,Properties.Resources.RR_EX_INFO_0) //: MEMORYOK #/Event
            });
            // Two distinct words, so a matching text leaves at most one row. "RMACCESS" needs a
            // zone and "REMCALL" needs a peripheral, and either resolves through the
            // single-survivor path when its reference is present.
            _eventExInfoSync.Add("RS",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("RMACCESS", "ZDDOSTEP", "DALPRIST"),SIAEventType.ZONE,Properties.Resources.RS_EX_INFO_0),//: RMACCESS #/Zone
               Tuple.Create(new LogEventDescr("REMCALL", "ZDPOLACZ", "DALKVOL"),SIAEventType.MOD,Properties.Resources.RS_EX_INFO_1)//: Events::RemoteReceptionCallEventParams() //: REMCALL #/ #/Modul	

            });



            //: Events::EngineerEventParams() //: ENGTEST #/Event
            _eventExInfoSync.Add("RX",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                      Tuple.Create(new LogEventDescr("ENGTEST", "TESTINZ", "TESTTECH"),SIAEventType.EVENT,Properties.Resources.RX_EX_INFO_0)//: ENGTEST #/Event
            });
            //: Events::SetControllerEventParamsById(:TAMPER:,#)
            //: TAMPER #/Zone
            //: Events::SetControllerEventParamsById(:BELLTAMP:,#)
            //: BELLTAMP #/Zone
            //: Events::SetControllerEventParamsById(:LIDTAMP:,#)
            //: LIDTAMP #/Zone
            //: Events::SetControllerEventParamsById(:AUXTAMP:,#)
            //: AUXTAMP #/Zone
            //: Events::SetControllerEventParamsById(:TAMPS/C:,#)
            //: TAMPS/C #/Zone
            //: Events::SetControllerEventParamsById(:TAMPO/C:,#)
            //: TAMPO/C #/Zone
            //: Events::TamperMissing(:TAMPER:,#)
            //: TAMPER #/Modul
            //: Events::TamperMissing(:MISSING:,#)
            //: MISSING #/Modul
            //: Events::SetControllerEventParamsById(:CVTAMP:,#)
            //: CVTAMP #/Zone
            //: Events::SetControllerEventParamsById(:MAXTAMP:,#)
            //: MAXTAMP #/Zone
            //: Events::SetControllerEventParamsById(:WALLTAMP:,#)
            //: WALLTAMP #/Zone
            //: Events::SetControllerEventParamsById(:MASKTAMP:,#)
            //: MASKTAMP #/Zone
            //: Events::SetControllerEventParamsById(:CHANTAMP:,#)
            //: CHANTAMP #/Zone
            //: Events::TamperDY(:DCMTMP:,#)
            //: DCMTMP #/Modul
            //: Events::TamperDoor(:DOORTMP:,#)
            //: DOORTMP #/Modul
            //: Events::SetControllerEventParamsById(:FNCTMP:,#)
            //: FNCTMP #/Modul
            _eventExInfoSync.Add("TA",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("TAMPER", "SABOTAZ", "TAMPER"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_0),
              Tuple.Create(new LogEventDescr("BELLTAMP", "SABSYREN", "TASIRENY"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_1),
              Tuple.Create(new LogEventDescr("LIDTAMP", "SABOBUD", "TASIRENY"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_2),
              Tuple.Create(new LogEventDescr("AUXTAMP", "SABZEWN", "POMTAMP"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_3),
              Tuple.Create(new LogEventDescr("TAMPS/C", "SABZWAR", "TAMPS/C"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_4),
              Tuple.Create(new LogEventDescr("TAMPO/C", "SABROZWA", "ZONAROZ"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_5),
              Tuple.Create(new LogEventDescr("TAMPER", "SABOTAZ", "TAMPER"),SIAEventType.MOD,Properties.Resources.TA_EX_INFO_6),
              Tuple.Create(new LogEventDescr("MISSING", "BRAK", "CHYBI"),SIAEventType.MOD,Properties.Resources.TA_EX_INFO_7),
              Tuple.Create(new LogEventDescr("CVTAMP", "SABNAP/S", "TAMPSUBS"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_8),
              Tuple.Create(new LogEventDescr("MAXTAMP", "SABMAX", "MAXTAMP"),SIAEventType.MOD,Properties.Resources.TA_EX_INFO_9),
              Tuple.Create(new LogEventDescr("WALLTAMP", "SABTOBU", "ZADTAMP"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_10),
              Tuple.Create(new LogEventDescr("MASKTAMP", "ZAMASKOW", "DETMASK"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_11),
              Tuple.Create(new LogEventDescr("CHANTAMP", "SABKANAL", "KANTAMP"),SIAEventType.ZONE,Properties.Resources.TA_EX_INFO_12),
              Tuple.Create(new LogEventDescr("DCMTMP", "SABDCM", "DCMTAMP"),SIAEventType.MOD,Properties.Resources.TA_EX_INFO_13),
              Tuple.Create(new LogEventDescr("DOORTMP", "SABDRZWI", "DVERETAM"),SIAEventType.MOD,Properties.Resources.TA_EX_INFO_14),
              Tuple.Create(new LogEventDescr("FNCTMP", "SABPFUN", "FUNKCTAM"),SIAEventType.MOD,Properties.Resources.TA_EX_INFO_15)
            });



            //: Events::Key(:WALKTEST:,#)
            //: WALKTEST #/User
            _eventExInfoSync.Add("TE",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("WALKTEST", "TESTCHOD", "PRUCHODTEST"),SIAEventType.USER,Properties.Resources.TE_EX_INFO_0)//: WALKTEST #/User
            });
            //: Events::SetControllerEventParamsById(:TAMPER:,#)
            //: TAMPER #/Zone
            //: Events::SetControllerEventParamsById(:BELLTAMP:,#)
            //: BELLTAMP #/Zone
            //: Events::SetControllerEventParamsById(:LIDTAMP:,#)
            //: LIDTAMP #/Zone
            //: Events::SetControllerEventParamsById(:AUXTAMP:,#)
            //: AUXTAMP #/Zone
            //: Events::SetControllerEventParamsById(:TAMPS/C:,#)
            //: TAMPS/C #/Zone
            //: Events::SetControllerEventParamsById(:TAMPO/C:,#)
            //: TAMPO/C #/Zone
            //: Events::TamperMissing(:TAMPER:,#)
            //: TAMPER #/Modul
            //: Events::TamperMissing(:MISSING:,#)
            //: MISSING #/Modul
            //: Events::SetControllerEventParamsById(:CVTAMP:,#)
            //: CVTAMP #/Zone
            //: Events::SetControllerEventParamsById(:MAXTAMP:,#)
            //: MAXTAMP #/Zone
            //: Events::SetControllerEventParamsById(:WALLTAMP:,#)
            //: WALLTAMP #/Zone
            //: Events::SetControllerEventParamsById(:MASKTAMP:,#)
            //: MASKTAMP #/Zone
            //: Events::SetControllerEventParamsById(:CHANTAMP:,#)
            //: CHANTAMP #/Zone
            //: Events::TamperDY(:DCMTMP:,#)
            //: DCMTMP #/Modul
            //: Events::TamperDoor(:DOORTMP:,#)
            //: DOORTMP #/Modul
            //: Events::SetControllerEventParamsById(:FNCTMP:,#)
            //: FNCTMP #/Modul
            _eventExInfoSync.Add("TR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                Tuple.Create(new LogEventDescr("TAMPER", "SABOTAZ", "TAMPER"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_0),
                Tuple.Create(new LogEventDescr("BELLTAMP", "SABSYREN", "TASIRENY"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_1),
                Tuple.Create(new LogEventDescr("LIDTAMP", "SABOBUD", "TASIRENY"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_2),
                Tuple.Create(new LogEventDescr("AUXTAMP", "SABZEWN", "POMTAMP"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_3),
                Tuple.Create(new LogEventDescr("TAMPS/C", "SABZWAR", "TAMPS/C"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_4),
                Tuple.Create(new LogEventDescr("TAMPO/C", "SABROZWA", "ZONAROZ"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_5),
                Tuple.Create(new LogEventDescr("TAMPER", "SABOTAZ", "TAMPER"),SIAEventType.MOD,Properties.Resources.TR_EX_INFO_6),
                Tuple.Create(new LogEventDescr("MISSING", "BRAK", "CHYBI"),SIAEventType.MOD,Properties.Resources.TR_EX_INFO_7),
                Tuple.Create(new LogEventDescr("CVTAMP", "SABNAP/S", "TAMPSUBS"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_8),
                Tuple.Create(new LogEventDescr("MAXTAMP", "SABMAX", "MAXTAMP"),SIAEventType.MOD,Properties.Resources.TR_EX_INFO_9),
                Tuple.Create(new LogEventDescr("WALLTAMP", "SABTOBU", "ZADTAMP"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_10),
                Tuple.Create(new LogEventDescr("MASKTAMP", "ZAMASKOW", "DETMASK"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_11),
                Tuple.Create(new LogEventDescr("CHANTAMP", "SABKANAL", "KANTAMP"),SIAEventType.ZONE,Properties.Resources.TR_EX_INFO_12),
                Tuple.Create(new LogEventDescr("DCMTMP", "SABDCM", "DCMTAMP"),SIAEventType.MOD,Properties.Resources.TR_EX_INFO_13),
                Tuple.Create(new LogEventDescr("DOORTMP", "SABDRZWI", "DVERETAM"),SIAEventType.MOD,Properties.Resources.TR_EX_INFO_14),
                Tuple.Create(new LogEventDescr("FNCTMP", "SABPFUN", "FUNKCTAM"),SIAEventType.MOD,Properties.Resources.TR_EX_INFO_15)

            });


            //: Events::Key(:WALKTEST:,#)
            //: WALKTEST #/User
            //: Events::ARCTestActiveEventParams()
            //: TESTMON #/Event
            _eventExInfoSync.Add("TS",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("WALKTEST", "TESTCHOD", "PRUCHODTEST"),SIAEventType.USER,Properties.Resources.TS_EX_INFO_0),
              Tuple.Create(new LogEventDescr("ARCTEST", "TESTMON", "TESTPCO"),SIAEventType.TEST,Properties.Resources.TS_EX_INFO_1)

            });
            //: Events::SetControllerEventParamsById(:RFBATLOW:,#)
            //: RFBATLOW #/Modul
            //: Events::SetControllerEventParamsById(:RFJAM:,#)
            //: RFJAM #/Modul
            _eventExInfoSync.Add("XH",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("RFJAM", "RFBLOKAD", "VFRUSENIZP"),SIAEventType.MOD,Properties.Resources.XH_EX_INFO_0)//: RFJAM #/Modul
            });


            //: Events::SetControllerEventParamsById(:RFJAM:,#)
            //: RFJAM #/Modul

            _eventExInfoSync.Add("XQ",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
                      Tuple.Create(new LogEventDescr("RFJAM", "RFBLOKAD", "VFRUSENIZP"),SIAEventType.MOD,Properties.Resources.XQ_EX_INFO_0),//: RFJAM #/Modul
            });

            //: Events::SetControllerEventParamsById(:RFBATLOW:,#)
            //: RFBATLOW #/Modul
            _eventExInfoSync.Add("XR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
               Tuple.Create(new LogEventDescr("RFBATLOW", "RFSLBAT", "RVYBBAT"),SIAEventType.ZONE,Properties.Resources.XR_EX_INFO_0)//: RFBATLOW #/Modul
            });

            //: Events::SetControllerEventParamsById(:RFBATLOW:,#)
            //: RFBATLOW #/Modul
            _eventExInfoSync.Add("XT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
               Tuple.Create(new LogEventDescr("RFBATLOW", "RFSLBAT", "RVYBBAT"),SIAEventType.ZONE,Properties.Resources.XT_EX_INFO_0)//: RFBATLOW #/Modul
            });

            //: Events::CommunicationFailureEventParams()
            //: COMMFAIL #/Event
            _eventExInfoSync.Add("YC",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("COMMFAIL", "AWARKOM", "SELHKOM"),SIAEventType.EVENT,Properties.Resources.YC_EX_INFO_0)//: COMMFAIL #/Event
            });


            //: Events::CommunicationFailureEventParams()
            //: COMMFAIL #/Event
            _eventExInfoSync.Add("YK",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("COMMFAIL", "AWARKOM", "SELHKOM"),SIAEventType.EVENT,Properties.Resources.YK_EX_INFO_0)//: COMMFAIL #/Event
            });

            //: Events::SetControllerEventParamsById(:BATTLOW:,#)
            //: BATTLOW #/Zone
            //: Events::SetControllerEventParamsById(:CUBATT:,#)
            //: CUBATT #/Zone
            //: Events::SetControllerEventParamsById(:BATTLOW:,#)
            //: BATTLOW #/Modul
            //: Events::SetControllerEventParamsById(:BATTFUSE:,#)
            //: BATTFUSE #/Modul
            //: Events::SetControllerEventParamsById(:BATTA2P:,#)
            //: BATTA2P #/Modul
            //: Events::SetControllerEventParamsById(:LOWVOLTS:,#)
            //: LOWVOLTS #/Modul
            _eventExInfoSync.Add("YR",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
              Tuple.Create(new LogEventDescr("BATTLOW", "AWARAKUM", "VYBITEAKU"),SIAEventType.ZONE,Properties.Resources.YR_EX_INFO_0),
              Tuple.Create(new LogEventDescr("CUBATT", "CAAKUM", "USTRAKU"),SIAEventType.ZONE,Properties.Resources.YR_EX_INFO_1),
              Tuple.Create(new LogEventDescr("BATTLOW", "AWARAKUM", "VYBITEAKU"),SIAEventType.MOD,Properties.Resources.YR_EX_INFO_2),
              Tuple.Create(new LogEventDescr("BATTFUSE", "BEZPAKUM", "POJAKU"),SIAEventType.MOD,Properties.Resources.YR_EX_INFO_3),
              Tuple.Create(new LogEventDescr("BATTA2P", "FUSEA2P", "POJA2P"),SIAEventType.MOD,Properties.Resources.YR_EX_INFO_4),
              Tuple.Create(new LogEventDescr("LOWVOLTS", "NISKNAP", "NIZNAPET"),SIAEventType.MOD,Properties.Resources.YR_EX_INFO_5),

            });

            //: Events::SetControllerGreenByIdEventParams(:BATTLOW:,#)
            //: BATTLOW #/Zone
            //: Events::SetControllerGreenByIdEventParams(:CUBATT:,#)
            //: CUBATT #/Zone
            //: Events::SetControllerGreenByIdEventParams(:BATTLOW:,#)
            //: BATTLOW #/Modul
            //: Events::SetControllerGreenByIdEventParams(:BATTFUSE:,#)
            //: BATTFUSE #/Modul
            //: Events::SetControllerGreenByIdEventParams(:BATTA2P:,#)
            //: BATTA2P #/Modul
            //: Events::SetControllerGreenByIdEventParams(:LOWVOLTS:,#)
            //: LOWVOLTS #/Modul
            _eventExInfoSync.Add("YT",new List<Tuple<LogEventDescr,SIAEventType, string>>()
            {
            Tuple.Create(new LogEventDescr("BATTLOW", "AWARAKUM", "VYBITEAKU"),SIAEventType.ZONE,Properties.Resources.YT_EX_INFO_0),
            Tuple.Create(new LogEventDescr("CUBATT", "CAAKUM", "USTRAKU"),SIAEventType.ZONE,Properties.Resources.YT_EX_INFO_1),
            Tuple.Create(new LogEventDescr("BATTLOW", "AWARAKUM", "VYBITEAKU"),SIAEventType.MOD,Properties.Resources.YT_EX_INFO_2),
            Tuple.Create(new LogEventDescr("BATTFUSE", "BEZPAKUM", "POJAKU"),SIAEventType.MOD,Properties.Resources.YT_EX_INFO_3),
            Tuple.Create(new LogEventDescr("BATTA2P", "FUSEA2P", "POJA2P"),SIAEventType.MOD,Properties.Resources.YT_EX_INFO_4),
            Tuple.Create(new LogEventDescr("LOWVOLTS", "NISKNAP", "NIZNAPET"),SIAEventType.MOD,Properties.Resources.YT_EX_INFO_5)

            }); 





        } //Static GalaxyEvents() 
    } //class GalaxyEvents
} //namespace QuadeDor
