/*
 * Fills the resource HTML message template: it loads it as XML and sets its four span elements, in
 * document order, to title, message, action title and action. If the template does not have
 * exactly four spans, it is returned unchanged.
 */
using CyroTro.Xamarin;
using System.Xml;

namespace CRMMobile.Services
{
    public static class MessageManager
    {
        public static string GetHtmlMessagePadrao(string titleMessage, string message, string titleAction, string action)
        {
            XmlDocument oDocMessageHTML = new XmlDocument();
            oDocMessageHTML.LoadXml(CRMMobile.Resx.AppResource.MessagePadrao);
            XmlNodeList nodesSpans = oDocMessageHTML.GetElementsByTagName("span");
            if (nodesSpans.Count == 4)
            {
                nodesSpans[0].InnerText = titleMessage;
                nodesSpans[1].InnerText = message;
                nodesSpans[2].InnerText = titleAction;
                nodesSpans[3].InnerText = action;
            }
            return oDocMessageHTML.OuterXml;
        }
    }
}
