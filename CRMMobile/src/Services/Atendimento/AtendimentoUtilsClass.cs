/*
 * Maps a tab position to a CRMPageOrder and turns that order into a filter fragment for the
 * current user. The position picks the page order, and the page order then picks the field the
 * user name is matched against.
 */
using CRMMobile.Enums;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.ViewsModel;
using System;

namespace CRMMobile.Services.Atendimento
{
    public static class AtendimentoUtilsClass
    {
        
        /// <summary>
        /// Only 0 and 1 get their own cases; every other value, such as -1 or 5, falls through to
        /// Atuei.
        /// </summary>
        public static CRMPageOrder GetEnumPageOrder(int position)
        {
            switch(position)
            {
                case 0:
                    return CRMPageOrder.Solicitei;
                case 1:
                    return CRMPageOrder.Atuar;
                default:
                    return CRMPageOrder.Atuei;
            }
        }
        /// <summary>
        /// Any enum value without a case returns an empty string. Atuei ignores userName. For
        /// example, Atuar with "u1" gives "ResponsableUserId=u1".
        /// </summary>
        public static String GetFiltroSituacaoUsuario(CRMPageOrder pageOrdem, String userName)
        {
            String ret = string.Empty;
            switch(pageOrdem)
            {
                case CRMPageOrder.Solicitei:
                    ret="CreatedUserId="+userName;
                    break;
                case CRMPageOrder.Atuar:
                    ret = "ResponsableUserId=" + userName;
                    break;
                case CRMPageOrder.Atuei:
                    ret = "IsHistoricalUser=true";
                    break;
            }
            return ret;
        }
    }
}
