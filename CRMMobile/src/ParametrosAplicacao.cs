/*
 * Single stored row of application settings, mainly the web service address, with helpers to build
 * API URLs and compare server versions.
 */
using System;
using CyroTro.Xamarin;

namespace CRMMobile
{
	[SQLite.Table ("Parametros")]
	public class ParametrosAplicacao : SOLRITRARecord
	{


		/* Variáveis do Banco de Dados */
		public String VersionServer { get; set; }
		public String WsPath { get; set; }
		public String Token { get; set; }
		public WebServiceProtocol WsProtocol { get; set; }


        public string GetURLWebService(string comando)
        {
            // WsPath must be set; a command of "Login" gives the trimmed WsPath joined with
            // /RM/API/CrmApi/Login.
            return RMSURL.Combine(WsPath.Trim(), string.Format("/RM/API/CrmApi/{0}", comando));
        }

        public ParametrosAplicacao() : base()
        {
			WsProtocol = WebServiceProtocol.JSON;
        }

		public int GetVersionServerNumeric()
		{
			int ret = 0;
			if(!String.IsNullOrEmpty(VersionServer))
			{
				// Dots are removed, so "12.1.5" becomes 1215; a non-numeric value throws.
				ret = Convert.ToInt32( VersionServer.Replace(".",""));
			}
			return ret;
		}

		public override string ToString()
		{
			return String.Format("{0} WsPath:{1} ", base.ToString(), WsPath);
		}
			


	}
}
