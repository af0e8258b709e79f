/*
 * Encrypts strings with AES, keyed by the SHA-256 hash of a key text: the fixed built-in one,
 * unless the caller passes its own. The output is the Base64 of the IV followed by the ciphertext,
 * and decryption reads that IV back, so both sides need only the same key text to round-trip.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Criptografia das senhas guardadas no aparelho: AES com a chave derivada do texto da chave e
    /// um vetor inicial novo a cada vez, guardado no início do resultado em Base64.
    /// </summary>
    public class SOLRITRACriptografia
    {
        private const string ChavePadrao = "CyroTro.Xamarin.SOLRITRACriptografia";

        public string Encrypt(string texto)
        {
            return Encripty(texto, ChavePadrao);
        }

        public string Decrypt(string textoCriptografado)
        {
            return Decrypt(textoCriptografado, ChavePadrao);
        }

        public string Encripty(string texto, string chave)
        {
            using (Aes aes = CreateAes(chave))
            using (MemoryStream result = new MemoryStream())
            {
                result.Write(aes.IV, 0, aes.IV.Length);
                byte[] dados = Encoding.UTF8.GetBytes(texto);
                // The default PKCS7 padding rounds up to the 16-byte block: a 5-byte text gives 16
                // cipher bytes, 32 bytes with the IV, and 44 Base64 characters.
                byte[] cifrado = aes.CreateEncryptor().TransformFinalBlock(dados, 0, dados.Length);
                result.Write(cifrado, 0, cifrado.Length);
                return Convert.ToBase64String(result.ToArray());
            }
        }

        public string Decrypt(string textoCriptografado, string chave)
        {
            byte[] dados = Convert.FromBase64String(textoCriptografado);
            using (Aes aes = CreateAes(chave))
            {
                // BlockSize is in bits, so 128/8 gives 16 IV bytes; decoded input shorter than
                // that makes AsSpan throw.
                int tamanhoIV = aes.BlockSize / 8;
                aes.IV = dados.AsSpan(0, tamanhoIV).ToArray();
                byte[] texto = aes.CreateDecryptor().TransformFinalBlock(dados, tamanhoIV, dados.Length - tamanhoIV);
                return Encoding.UTF8.GetString(texto);
            }
        }

        private static Aes CreateAes(string chave)
        {
            Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(chave));
            return aes;
        }
    }
}
