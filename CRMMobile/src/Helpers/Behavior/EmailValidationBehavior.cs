/*
 * Validates an Entry's text as an email address when the entry loses focus, not on each keystroke.
 * The result is published as text through the read-only bindable IsValid. It is also shown by
 * tinting the background red for a bad address and grey otherwise.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace CRMMobile.Helpers.Behavior
{
    public class EmailValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Only this class holds the key, so bindings can observe IsValid but cannot set it. The
        /// default is the empty string.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(string), typeof(EmailValidationBehavior), string.Empty);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;
        /// <summary>
        /// Matched with RegexOptions.IgnoreCase, so the lower-case character classes also accept
        /// upper-case letters.
        /// </summary>
        private const string emailRegex = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
        /// <summary>
        /// Has three states as strings: empty when the entry is blank, or "True" or "False" from
        /// bool.ToString() after a check.
        /// </summary>
        public string IsValid
        {
            get { return (string)GetValue(IsValidProperty); }
            private set
            {
                SetValue(IsValidPropertyKey, value);
            }
        }
        protected override void OnAttachedTo(BindableObject bindable)
        {
            (bindable as Entry).Unfocused += Entry_Unfocused;
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var entryIn = (Entry)sender;
            if (String.IsNullOrEmpty(entryIn.Text))
            {
                IsValid = String.Empty;
                entryIn.BackgroundColor = Color.FromHex("#eeeeee");
            }
            else
            {
                // The 250 ms timeout bounds backtracking. If it is exceeded, Regex.IsMatch throws
                // RegexMatchTimeoutException, which nothing here catches.
                bool isValid = Regex.IsMatch(entryIn.Text,
                    emailRegex,
                    RegexOptions.IgnoreCase,
                    TimeSpan.FromMilliseconds(250));
                IsValid = isValid.ToString();
                if (isValid)
                {
                    entryIn.BackgroundColor = Color.FromHex("#eeeeee");
                }
                else
                {
                    entryIn.BackgroundColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Unsubscribing removes the entry's reference to this behavior's handler.
        /// </summary>
        protected override void OnDetachingFrom(BindableObject bindable)
        {
            (bindable as Entry).Unfocused -= Entry_Unfocused;
        }
    }
}
