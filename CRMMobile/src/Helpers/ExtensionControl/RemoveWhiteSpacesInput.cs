/*
 * Extension that strips every whitespace run from a string, so " a b\tc " becomes "abc".
 * Regex.Replace throws on null input.
 */
using System;
using System.Text.RegularExpressions;

namespace CRMMobile.Helpers.ExtensionControl
{
    public static class RemoveWhiteSpacesInput
    {
        public static string RemoveWhiteSpaces(this string input)
        {
            return Regex.Replace(input, @"\s+", "");
        }
    }
}
