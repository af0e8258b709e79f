/*
 * An exception for validation failures that carries a numeric code alongside its message.
 */
using System;

namespace CyroTro.Xamarin
{
    public class SOLRITRAValidateException : Exception
    {

        public int Code { get; set; }

        public SOLRITRAValidateException(int code, string message) : base(message)
        {
            this.Code = code;
        }
    }
}
