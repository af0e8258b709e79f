/*
 * Static keys, culture-derived labels and notification channel settings, read without creating an
 * instance.
 */
using System;
using System.Globalization;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;

namespace CRMMobile.Consts
{
    public static class CrmConstsApp
    {
        public const string ToConfigApp = "<CONFIG_APP_KEY>";
        public readonly static string CrmKey = "<CRM_KEY>";
        /// <summary>
        /// Read once when the class is first used, so a later change of CurrentCulture leaves this
        /// pattern and the two search labels below as they were.
        /// </summary>
        public static string MaskDate = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        public static string LabelLockupSearch = CRMMobile.Resx.AppResource.CrmSearchLockup;
        public static string LabelEntrySearch = CRMMobile.Resx.AppResource.CrmSearchEntry;
    }
    public static class CRMConstsFirebase
    {
        public static readonly string ACTIVITY_TAG = "crm_activity";
        public static readonly string CHANNEL_ID = "crm_ticket_receive";
        /// <summary>
        /// A method rather than a field, so each call reads the resource afresh.
        /// </summary>
        public static String CHANNEL_NAME()
        {
            return CRMMobile.Resx.AppResource.CrmTitleTarefaAtuar;
        }
        public static readonly int NOTIFICATION_ID = 100;
        public static readonly string MinhasAprovacoesId = "<FIREBASE_SENDER_ID>";
    }
}
