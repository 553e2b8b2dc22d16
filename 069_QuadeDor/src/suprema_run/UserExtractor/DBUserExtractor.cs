/*
 * Reads users from an SQL database through LINQ to SQL and turns them into UserData keyed by the
 * value of a chosen custom field. Extract loads the user, template, card, custom-field and
 * custom-info tables into memory over one connection. It then finds which value column the
 * requested custom field uses. For each user with a non-empty value in that column, it builds one
 * UserData, adding the newest card, the fingerprints from getFingers and a security level from
 * getSecurityLevel. The mapped classes mirror the table columns by name.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using JaldeRen.Extensions;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.UsersExtractor;

namespace QuadeDor.suprema_run.UserExtractor
{
    /// <summary>
    /// Links a custom field id to the position of its value among the sFieldValue columns; Extract
    /// treats ValueId as zero-based.
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "TB_USER_CUSTOMFIELD")]
    class DBUserCustomField
    {
        [System.Data.Linq.Mapping.Column(Name = "nFieldidn")]
        internal int FieldId { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nValueIdn")]
        internal int ValueId { get; set; }
    }

    /// <summary>
    /// One row of up to twenty text values per user, read by position through GetFieldByIndex.
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "TB_USER_CUSTOMINFO")]
    class DBUserCustomInfo
    {
        [System.Data.Linq.Mapping.Column(Name = "nUserIdn")]
        internal int UserIdn { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue1")]
        internal string Field1 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue2")]
        internal string Field2 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue3")]
        internal string Field3 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue4")]
        internal string Field4 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue5")]
        internal string Field5 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue6")]
        internal string Field6 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue7")]
        internal string Field7 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue8")]
        internal string Field8 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue9")]
        internal string Field9 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue10")]
        internal string Field10 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue11")]
        internal string Field11 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue12")]
        internal string Field12 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue13")]
        internal string Field13 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue14")]
        internal string Field14 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue15")]
        internal string Field15 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue16")]
        internal string Field16 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue17")]
        internal string Field17 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue18")]
        internal string Field18 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue19")]
        internal string Field19 { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sFieldValue20")]
        internal string Field20 { get; set; }

        /// <summary>
        /// Index is one-based: 1 returns Field1 and 20 returns Field20. Anything else, including 0,
        /// returns string.Empty, which Extract treats as no value and so skips the user.
        /// </summary>
        internal string GetFieldByIndex(int index)
        {
            switch (index)
            {
                case 1: return Field1;
                case 2: return Field2;
                case 3: return Field3;
                case 4: return Field4;
                case 5: return Field5;
                case 6: return Field6;
                case 7: return Field7;
                case 8: return Field8;
                case 9: return Field9;
                case 10: return Field10;
                case 11: return Field11;
                case 12: return Field12;
                case 13: return Field13;
                case 14: return Field14;
                case 15: return Field15;
                case 16: return Field16;
                case 17: return Field17;
                case 18: return Field18;
                case 19: return Field19;
                case 20: return Field20;
            }

            return string.Empty;
        }
    }

    class DBUserExtractor
    {
        private static readonly string[] _tables = { "TB_USER", "TB_USER_TEMPLATE" };
        private const string TABLE_USER = "TB_USER";
        private const string TABLE_USER_TEMPALTE = "TB_USER_TEMPLATE";

        /// <summary>
        /// Returns true with a filled result only when all tables load and the custom field exists;
        /// on a database error or an unknown fieldIndex it returns false with result null. Users
        /// are keyed by their value in that custom field, and a later user with the same value
        /// overwrites an earlier one.
        /// </summary>
        public static bool Extract(string address, string name, string login, string password,
            int fieldIndex, out Dictionary<string, UserData> result)
        {
            result = null;
            List<DBUser> users = null;
            List<DBUserTempalte> userTempaltes = null;
            List<DBUserCard> userCards = null;
            List<DBUserCustomField> listFields = null;
            List<DBUserCustomInfo> userCustomInfos = null;

            using (DataContext dataContext = new DataContext(string.Format("Server={0}; Database={1}; User id={2}; Password={3}", address, name, login, password)))
            {                
                // Tracking is switched off before the first query, as DataContext requires,
                // because the rows are only read.
                dataContext.ObjectTrackingEnabled = false;
                try
                {
                    // ToList pulls each whole table into memory here because the context is
                    // disposed when the using block ends; every lookup below runs on these lists.
                    users = dataContext.GetTable<DBUser>().ToList();
                    userTempaltes = dataContext.GetTable<DBUserTempalte>().ToList();
                    userCards = dataContext.GetTable<DBUserCard>().ToList();
                    listFields = dataContext.GetTable<DBUserCustomField>().ToList();
                    userCustomInfos = dataContext.GetTable<DBUserCustomInfo>().ToList();
                }
                catch (Exception ex)
                {
                    CSharpRunUtils.Logging.Error(ex.ToString());
                    return false;
                }
            }

            int valueIdx = 0;
            // Only the first custom field row with this id is used.
            var customField = listFields.Find(x => x.FieldId == fieldIndex);
            if (customField == null)
            {
                return false;
            }            

            // Shifts ValueId to GetFieldByIndex's one-based numbering, so ValueId 2 reads Field3.
            valueIdx = customField.ValueId + 1;
            
            result = new Dictionary<string, UserData>();
            foreach (var user in users)
            {
                // A user without a custom info row is logged and skipped.
                var userCustomInfo = userCustomInfos.Find(x => x.UserIdn == user.UserIdn);
                if (userCustomInfo == null)
                {
                    CSharpRunUtils.Logging.Error("Invalid userInfo");
                    continue;
                }
                var tubNum = userCustomInfo.GetFieldByIndex(valueIdx);
                if (string.IsNullOrEmpty(tubNum))
                {
                    continue;
                }
                var userData = new UserData();
                uint userId;
                // The text user id must parse as an unsigned integer; otherwise the user is logged
                // and skipped.
                if (!uint.TryParse(user.UserId, out userId))
                {
                    CSharpRunUtils.Logging.Error("Invalid UserID " + user.UserId);
                    continue;
                }
                userData.Id = userId;
                userData.Name = user.UserName;
                var department = string.Empty;
                userData.Department = department;
                userData.StatusMask = 0;
                // StartDate and EndDate are stored as integers and converted by
                // Tools.IntToDateTime.
                userData.StartTime = Tools.IntToDateTime(user.StartDate);
                userData.ExpiryTime = Tools.IntToDateTime(user.EndDate);
                userData.Disabled = false;
                userData.AuthMode = (BSAuthMode)user.AuthMode;
                userData.Password = user.Password;

                // When a user has several cards, the one with the highest CardIdn is used.
                var card = userCards
                    .Where(x => x.UserIdn == user.UserIdn)
                    .OrderByDescending(x => x.CardIdn)
                    .FirstOrDefault();
                if (card != null)
                {
                    uint cardId;
                    // If parsing fails, TryParse leaves 0, and SAUserToIntellect.Convert turns a
                    // CardId of 0 into an empty card and facility code.
                    uint.TryParse(card.CardNo, out cardId);
                    userData.CardId = cardId;

                    byte cardCustomID;
                    byte.TryParse(card.CustomNo, out cardCustomID);
                    userData.CardCustomID = cardCustomID;

                    // Any non-zero Bypass becomes flag value 1, and zero becomes 0.
                    userData.CardFlag = (BSCardFlag)(card.Bypass == 0 ? 0 : 1);
                }
                userData.AdminLevel = (BSAdminLevel2)user.AdminLevel;     
                
                userData.AccessGroupMask = 0;

                // This lazy Where is enumerated separately by getFingers and by getSecurityLevel,
                // each time over the in-memory list.
                var userTemplates = userTempaltes.Where(x => x.UserIdn == user.UserIdn);
                userData.Fingers.AddRange(getFingers(userTemplates));
                userData.SecurityLevel = getSecurityLevel(userTemplates);

                userData.FullCardCustomID = 0;
                result[tubNum] = userData;
            }
            return true;
        }        

        private static Tuple<uint, byte, BSCardFlag> getCard(IEnumerable<DBUserCard> cards)
        {
            uint cardId = 0;
            byte customId = 0;
            BSCardFlag cardFlag = BSCardFlag.Normal;

            if (cards.FirstOrDefault() != null)
            {
                var card = cards
                            .OrderBy(x => x.CardIdn)
                            .FirstOrDefault();

                uint.TryParse(card.CardNo, out cardId);
                byte.TryParse(card.CustomNo, out customId);            
                cardFlag = (BSCardFlag)(card.Bypass == 0 ? 0 : 1);
            }            
            return Tuple.Create(cardId, customId, cardFlag);
        }

        /// <summary>
        /// Builds one Finger per distinct template Index, in ascending Index order, by
        /// concatenating the TemplateData of that Index's rows in TemplateIndex order; for example,
        /// rows of 3 and 5 bytes with TemplateIndex 0 and 1 yield one 8-byte finger.
        /// </summary>
        private static IEnumerable<UserData.Finger> getFingers(IEnumerable<DBUserTempalte> userTemplates)
        {
            var result = new List<UserData.Finger>();
            var groups = userTemplates
                .GroupBy(x => x.Index)
                .OrderBy(x => x.Key);

            foreach (var group in groups)
            {
                var templateData = new List<byte>();
                group
                    .OrderBy(x => x.TemplateIndex)
                    .ForEach(x => templateData.AddRange(x.TemplateData));                

                // The duress flag comes from the group's first row in list order, not in the
                // sorted order.
                var isDuress = group.First().Duress != 0;

                result.Add(new UserData.Finger(templateData.ToArray(), 
                    isDuress, 0));
            }                        
            return result;
        }

        /// <summary>
        /// Returns the SecurityLevel of the row with the lowest Index and, among those, the lowest
        /// TemplateIndex, because the second OrderBy keeps the first one's order for equal keys.
        /// With no templates it returns BSSecurityLevel.Default.
        /// </summary>
        private static BSSecurityLevel getSecurityLevel(IEnumerable<DBUserTempalte> userTemplates)
        {
            if (userTemplates.FirstOrDefault() != null)
            {
                return (BSSecurityLevel)userTemplates
                    .OrderBy(x => x.TemplateIndex)
                    .OrderBy(x => x.Index)
                    .FirstOrDefault().SecurityLevel;
            }
            
            return BSSecurityLevel.Default;
        }
    }
    /// <summary>
    /// User row; UserId is text and must parse as uint for Extract to use the user.
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "TB_USER")]
    class DBUser
    {
        [System.Data.Linq.Mapping.Column(Name = "nUserIdn")]
        internal int UserIdn { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sUserName")]
        internal string UserName { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sUserId")]
        internal string UserId { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sPassword")]
        internal string Password { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nStartDate")]
        internal int StartDate { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nEndDate")]
        internal int EndDate { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nAdminLevel")]
        internal int AdminLevel { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nAuthMode")]
        internal int AuthMode { get; set; }
    }
    /// <summary>
    /// Card row; a user may have several, and Extract picks the one with the highest CardIdn.
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "TB_USER_CARD")]
    class DBUserCard
    {
        [System.Data.Linq.Mapping.Column(Name = "nCardIdn")]
        internal int CardIdn { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nUserIdn")]
        internal int UserIdn { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sCardNo")]
        internal string CardNo { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "sCustomNo")]
        internal string CustomNo { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nBypass")]
        internal short Bypass { get; set; }
    }
    /// <summary>
    /// Template row; rows sharing UserIdn and Index form one finger, whose parts are ordered by
    /// TemplateIndex.
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "TB_USER_TEMPLATE")]
    class DBUserTempalte
    {
        [System.Data.Linq.Mapping.Column(Name = "nUserIdn")]
        internal int UserIdn { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nIndex")]
        internal short Index { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nTemplateIndex")]
        internal short TemplateIndex { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "bTemplate")]
        internal byte[] TemplateData { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nDuress")]
        internal short Duress { get; set; }
        [System.Data.Linq.Mapping.Column(Name = "nSecurityLevel")]
        internal int SecurityLevel { get; set; }
    }    
}
