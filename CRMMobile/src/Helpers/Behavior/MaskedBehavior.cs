/*
 * Formats an Entry's text as the user types by inserting the fixed characters of a mask. Setting
 * Mask rebuilds a map of literal positions. Each TextChanged event then caps the length at the
 * mask's length and inserts any missing literal at its index.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace CRMMobile.Helpers.Behavior
{
    public class MaskedBehavior : Behavior<Entry>
    {
        private string _mask = "";
        /// <summary>
        /// Maps index to literal character for every non-'X' mask position, and null turns
        /// formatting off.
        /// </summary>
        private IDictionary<int, char> _positions;

        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
                SetPositions();
            }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            var dict = new Dictionary<int, char>();
            for (int i = 0; i < Mask.Length; i++)
            {
                // 'X' marks a free slot and anything else is a literal. Example: mask "XXX-XXXX"
                // gives {3: '-'}.
                if (Mask[i] != 'X')
                {
                    dict.Add(i, Mask[i]);
                }
            }
            _positions = dict;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            var text = entry.Text;

            // Blank text or no mask leaves the entry untouched.
            if (string.IsNullOrWhiteSpace(text) || _positions == null)
            {
                return;
            }

            // Dropping one character per event is enough, because assigning Text raises
            // TextChanged again and re-runs these checks.
            if (text.Length > _mask.Length)
            {
                entry.Text = text.Remove(text.Length - 1);
                return;
            }

            // Literals are added in ascending index order. An insert shifts later characters
            // right, and later positions are checked against the updated text. Example with
            // "XXX-XXXX": typing "5551" leaves text[3] = '1', so '-' is inserted to give "555-1".
            foreach (var position in _positions)
            {
                if (text.Length >= position.Key + 1)
                {
                    var value = position.Value.ToString();
                    if (text.Substring(position.Key, 1) != value)
                    {
                        text = text.Insert(position.Key, value);
                    }
                }
            }

            // Assigning only on change avoids a needless TextChanged round, and the re-raised
            // event finds the literal already in place.
            if (entry.Text != text)
            {
                entry.Text = text;
            }
        }
    }
}
