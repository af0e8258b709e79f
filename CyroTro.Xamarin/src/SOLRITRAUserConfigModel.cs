using CyroTro.Models.Api;
using SQLite;
using System;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Model que guarda as configurações da aplicação
    /// </summary>
    public class SOLRITRAUserConfigModel : SOLRITRARecord
    {
        /// <summary>
        /// Nome completo do usuário - campo único
        /// </summary>
        [MaxLength(250)]
        [Unique]
        public string Nome { get; set; }
        /// <summary>
        /// Username de acesso
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// Senha do usuário criptografada
        /// </summary>
        public string SenhaCriptografada { get; set; }
        /// <summary>
        /// Flag indicando que a senha do usuário deve ser gravada na base de dados
        /// </summary>
        public bool SalvarSenha { get; set; }
        /// <summary>
        /// Flag indicando uso da base de exemplo
        /// </summary>
        public bool IsBaseExemplo { get; set; }
        /// <summary>
        /// URL de conexão com o servidor
        /// </summary>
        public string UrlServidor { get; set; }
        /// <summary>
        /// Data/Hora do último login realizado com a conta do usuário
        /// </summary>
        public DateTime DataUltimoLogin { get; set; }
        /// <summary>
        /// Último projeto que foi acessado no aplicativo
        /// </summary>
        public int LastIdProject { get; set; } = -1;

        /// <summary>
        /// Token de acesso
        /// </summary>
        public string AccessToken { get; set; }
        /// <summary>
        /// Quantidade em segundos de validade do token de autenticação
        /// </summary>
        public long ExpiresIn { get; set; }
        /// <summary>
        /// Refresh token para renovação do token de autenticação
        /// </summary>
        public string RefreshToken { get; set; }
        /// <summary>
        /// Data/Hora da criação do token
        /// </summary>
        public DateTime TokenCreatedTime { get; set; }
        /// <summary>
        /// Tipo do token de autenticação
        /// </summary>
        public string TokenType { get; set; }

        /// <summary>
        /// Returns null when there is no access token, so callers can tell "not logged in" apart
        /// from an empty token.
        /// </summary>
        public ApiTokenModel GetToken()
        {
            if (string.IsNullOrEmpty(AccessToken))
                return null;

            return new ApiTokenModel
            {
                AccessToken  = AccessToken,
                ExpiresIn    = ExpiresIn,
                RefreshToken = RefreshToken,
                TokenCreatedTime = TokenCreatedTime,
                TokenType = TokenType
            };
        }
    }
}
