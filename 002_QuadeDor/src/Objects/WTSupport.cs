/*
 * Holds a reports address that is checked against the reports_url parameter at init and after each
 * parameter change.
 */
using System;

using DRAREREX.Misc;

namespace QuadeDor.Objects
{
    //Попомогало
    sealed class WTSupport : AmTreeBase
    {
        #region Свойства

        internal string ReportsURL { get; private set; }

        #endregion

        internal WTSupport(Msg message)
            : base(message)
        {
            ReportsURL = string.Empty;
        }

        /// <summary>
        /// Has three outcomes: an empty string when the parameter is missing or empty, the text
        /// itself when Uri accepts it as an absolute URI, and null when parsing throws, so callers
        /// can tell an unset address from an invalid one.
        /// </summary>
        private void checkUrl()
        {
            string url = DrarerexParams.GetParam("reports_url");
            if (string.IsNullOrEmpty(url))
            {
                ReportsURL = string.Empty;
                return;
            }
    
            try
            {
                new Uri(url);
                ReportsURL = url;
            }
            catch (UriFormatException)
            {
                ReportsURL = null;
            }
            catch (Exception)
            {
                ReportsURL = null;
            }
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            checkUrl();
        }

        protected override void onSetParams(Msg oldParams)
        {
            checkUrl();
        }
    }
}
