using System;
using CyroTro.Xamarin;

namespace CRMMobile
{
	/// <summary>
	/// The password in Senha and ps is shared. Usuario is stored in column "Us" and ps, encrypted,
	/// in column "Token" (through the Token property).
	/// </summary>
	[SQLite.Table ("Users")]
	public class User : SOLRITRARecord
	{
        private const string CryptoKey = "CRYPTO_KEY_PLACEHOLDER";

        private string _ps;

        /* Variáveis do Banco de Dados */
        [SQLite.Unique]
		[SQLite.MaxLength(250)]
        public String Nome {get;set;}

		[SQLite.MaxLength(250)]
        [SQLite.Column("Us")]
		public String Usuario { get; set; }

		[SQLite.MaxLength(250)]
		public String Senha { get; set; }

		public override string ToString ()
		{
            return string.Format("{0} Usuario:{1} Nome:{2}", base.ToString(), Usuario, Nome);
		}

        /// <summary>
        /// Kept encrypted in the column and decrypted on read. An empty value is stored as an empty
        /// string and never encrypted, and an empty ps means no saved login.
        /// </summary>
        [SQLite.Ignore]
        public string ps
        {
            get
            {
                if (!String.IsNullOrEmpty(_ps))
                {
                    SOLRITRACriptografia cripto = new SOLRITRACriptografia();
                    return cripto.Decrypt(_ps, CryptoKey);
                }
                else
                {
                    return _ps;
                }
                    
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    SOLRITRACriptografia cripto = new SOLRITRACriptografia();
                    _ps = cripto.Encripty(value, CryptoKey);
                }
                else
                    _ps = String.Empty;
            }
        }

        /// <summary>
        /// The encrypted ps as the column holds it: the database reads and writes this one, not ps.
        /// </summary>
        [SQLite.Column("Token")]
        public string Token
        {
            get { return _ps; }
            set { _ps = value; }
        }
    }
}
