/*
 * An attribute that carries one code string, set by its constructor and read through Code.
 */
using System;
using System.Runtime.Serialization;

namespace CyroTro.Xamarin
{
    public class SOLRITRAEnumItemAttribute : Attribute
    {
        private string _code;

        public SOLRITRAEnumItemAttribute(string code)
        {
            _code = code;
        }

        [DataMember]
        public string Code
        {
            get => _code;
            private set => _code = value;
        }
    }
}
