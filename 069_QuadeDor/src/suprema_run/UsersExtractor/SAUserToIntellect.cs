/*
 * Turns extracted UserData into PERSON create-object messages, one per dictionary entry, placed
 * under departmentId with the dictionary key as tubnum. Card number and facility code are sent
 * only when CardId is non-zero. The fingerprints go as one string alongside their count.
 */
using DRAREREX.Misc;
using QuadeDor.suprema_run.SDK.Base.Data;
using JaldeRen;
using JaldeRen.Extensions;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuadeDor.suprema_run.UsersExtractor
{
    static class SAUserToIntellect
    {
        const int MAX_FINGERS = 2;
        internal static IEnumerable<Msg> Convert(TreeBase parent, string departmentId, IDictionary<string, UserData> users)
        {
            var msgs = new List<Msg>();
            users.ForEach(kvp =>
            {
                var msg = CoreMessageHelper.GetCreateObjectMessage("PERSON", departmentId, new Dictionary<string, object>
                {
                    { "tubnum", kvp.Key },
                    { "name", kvp.Value.Name },                    
                    { "pin", kvp.Value.Password },
                    { "card", kvp.Value.CardId != 0 ? kvp.Value.CardId.ToString() : string.Empty },
                    { "facility_code", kvp.Value.CardId != 0 ? kvp.Value.CardCustomID.ToString() : string.Empty },                    
                    { "card_date", kvp.Value.StartTime },
                    { "expired", kvp.Value.ExpiryTime },
                    { "suprema_fingerprints", getStringFingerPrints(kvp.Value.Fingers) },
                    { "suprema_fingerprints_count", kvp.Value.Fingers.Count },                    
                });
                msgs.Add(msg);
            });

            return msgs;
        }

        /// <summary>
        /// Joins each finger's Data as Base64, separated by single spaces, and removes the trailing
        /// space; two fingers give "A B", and no fingers give an empty string.
        /// </summary>
        private static string getStringFingerPrints(List<UserData.Finger> fingers)
        {
            var sb = new StringBuilder();
            
            for (int i=0; i<fingers.Count; i++)
            {
                sb.Append(System.Convert.ToBase64String(fingers[i].Data));
                sb.Append(" ");
            }
            if(sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }        
    }
}
