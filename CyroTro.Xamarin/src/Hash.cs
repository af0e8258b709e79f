/*
 * Produces and checks an eight-character code: four letters derived from the time of day, followed
 * by four letters derived from a password and that key. GeneratePassword takes a number from
 * TimeKey, writes it as letters with KeyToStr, reads it back with StrToKey and passes that key to
 * Encrypt. CheckPassword repeats the StrToKey and Encrypt steps on a stored code's first four
 * letters and compares the result with its last four. Both sides derive the key from the same four
 * letters through StrToKey, so they agree even though reading the letters back does not return the
 * original number.
 */
using CyroTro.Xamarin.Resx;
using System;

namespace CyroTro.Xamarin
{
    class Hash
    {
        public Hash()
        {
        }

        private int TimeKey()
        {
            // Gives the fraction of the day elapsed, scaled to 0 through 1,000,000,000.
            // 864000000000 is the tick count of one day (10,000,000 ticks per second times
            // 86,400), so at noon this returns 500000000.
            return (int)((Double)(DateTime.Now.TimeOfDay.Ticks) / 864000000000 * (Double)1000000000);
        }

        /// <summary>
        /// Writes binarykey as four base-52 letters, least significant first, over the first four
        /// characters of str, which must have at most eight characters. For example, 53 gives the
        /// digits 1, 1, 0, 0, which become "BBAA".
        /// </summary>
        private void KeyToStr(ref string str, int binarykey)
        {

            int i;

            char[] strarray = new char[8];

            for (i = 0; i < str.Length; i++)
            {
                strarray[i] = str[i];
            }

            for (i = 0; i <= 3; i++)
            {
                int binarypoint = binarykey % 52;
                if (binarypoint > 25)
                {
                    // Digits 26 to 51 map to 'a' to 'z', and digits 0 to 25 map to 'A' to 'Z'.
                    strarray[i] = (char)('a' + binarypoint - 26);
                }
                else
                {
                    strarray[i] = (char)('A' + binarypoint);
                }
                binarykey /= 52;
            }

            str = "";

            // Rebuilds str up to the first unset character, so an empty input yields exactly four
            // letters and a longer input keeps its tail.
            for (i = 0; strarray[i] != 0; i++)
            {
                str += strarray[i].ToString();
            }
        }

        /// <summary>
        /// Reads the first four letters as base-52 digits, most significant first. It subtracts 65
        /// for uppercase letters and 71 for characters above 'Z', so 'a' becomes 26. "BBAA" steps
        /// through 1, 53, 2756 and 143312, which is why a round trip changes the number.
        /// </summary>
        private int StrToKey(string alphakey)
        {

            int i, hashkey = 0;

            for (i = 0; i <= 3; i++)
            {
                char charpoint = alphakey[i];
                hashkey = hashkey * 52 + (byte)charpoint;
                hashkey -= (charpoint > 'Z') ? 71 : 65;
            }

            return hashkey;
        }

        private void Encrypt(ref string secret, string password, int key)
        {

            // Raises a zero key to one, so that hashkey % key below cannot divide by zero.
            if (key == 0)
            {
                key = 1;
            }

            int i;
            char letter;
            int hashkey;

            hashkey = key;
            // Folds each character code into hashkey as one more base-52 step.
            for (i = 0; i < password.Length; i++)
            {
                letter = password[i];
                hashkey = hashkey * 52 + (byte)letter;
            }

            hashkey = hashkey % key + key % hashkey;
            KeyToStr(ref secret, hashkey);
        }

        /// <summary>
        /// Returns false for null input. Otherwise correctpswd needs at least eight characters: the
        /// first four are the key letters and the next four are the expected digest. The candidate
        /// passes when Encrypt reproduces those four letters.
        /// </summary>
        public bool CheckPassword(string correctpswd, string passwdstr)
        {

            if ((correctpswd == null) || (passwdstr == null))
            {
                return false;
            }

            int key;

            char[] hashstr = new char[8];
            char[] encpswd = new char[8];
            char[] hashkey = new char[8];

            string secret = "";

            string encpswd_str = "";
            string hashkey_str = "";

            int i;
            for (i = 0; i <= 3; i++)
            {
                hashkey[i] = correctpswd[i];
            }

            for (i = 4; i <= 7; i++)
            {
                encpswd[i - 4] = correctpswd[i];
                encpswd_str += correctpswd[i].ToString();
            }

            // The loop stops at index 4, the first unfilled slot, so hashkey_str holds exactly the
            // four key letters.
            for (i = 0; hashkey[i] != 0; i++)
            {
                hashkey_str += hashkey[i].ToString();
            }

            // Uses the same derivation GeneratePassword applied to its key letters, so both sides
            // get the same key.
            key = StrToKey(hashkey_str);

            for (i = 0; hashstr[i] != 0; i++)
            {
                secret += hashstr[i].ToString();
            }

            Encrypt(ref secret, passwdstr, key);

            return (secret == encpswd_str);
        }

        /// <summary>
        /// Returns the stored code unchanged when the password matches, and an empty string
        /// otherwise.
        /// </summary>
        private string GetPasswdEncrypted(string correctpswd, string passwdstr)
        {

            if (CheckPassword(correctpswd, passwdstr) == false)
            {
                return "";
            }

            return correctpswd;
        }

        public void GeneratePassword(string inppswd, ref string outpswd)
        {

            int key;
            string hashstr = "";
            string encpswd = "";

            // The key letters come from the time of day, so repeated calls for one password
            // usually give different codes, which CheckPassword still verifies against that
            // password.
            key = TimeKey();
            KeyToStr(ref hashstr, key);
            key = StrToKey(hashstr);
            Encrypt(ref encpswd, inppswd, key);
            outpswd = hashstr + encpswd;
        }
    }
}
