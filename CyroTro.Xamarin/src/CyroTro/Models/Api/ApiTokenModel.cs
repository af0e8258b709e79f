using System;

namespace CyroTro.Models.Api
{
    /// <summary>
    /// Token de acesso devolvido pelo login e o resultado da requisição.
    /// </summary>
    public class ApiTokenModel
    {
        public string AccessToken { get; set; }

        public long ExpiresIn { get; set; }

        public string RefreshToken { get; set; }

        public DateTime TokenCreatedTime { get; set; }

        public string TokenType { get; set; }

        public bool RequestSuccess { get; set; }

        public string ErrorMesssage { get; set; }
    }
}
