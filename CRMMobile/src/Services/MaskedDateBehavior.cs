/*
 * Entry behavior that shapes typed text to a date mask: it inserts '/' wherever the mask has one
 * and drops characters typed beyond the mask's length. Setting Mask records the slash positions;
 * attaching and detaching subscribe and unsubscribe the text handler.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace CRMMobile.Services
{
    public class MaskedDateBehavior : Behavior<Entry>
    {
        string _mask = "";
        IDictionary<int, char> _positions;

        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
                SetPositions();
            }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Records only '/' characters of the mask; an empty mask clears the positions, which turns
        /// the handler into a no-op.
        /// </summary>
        void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            var positions = new Dictionary<int, char>();

            for (int i = 0; i < Mask.Length; i++)
            {
                if (Mask[i].ToString() == @"/")
                    positions.Add(i, Mask[i]);
            }
            _positions = positions;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            var text = entry.Text;

            if (string.IsNullOrWhiteSpace(text) || _positions == null)
                return;

            // Input longer than the mask loses its last character, which undoes the keystroke that
            // overflowed it.
            if (text.Length > _mask.Length)
            {
                entry.Text = text.Remove(text.Length - 1);
                return;
            }

            // Example with mask "dd/mm/yyyy" (slashes at 2 and 5): typing "120" finds '0' at index
            // 2, so the text becomes "12/0".
            foreach (KeyValuePair<int, char> position in _positions)
            {
                if (text.Length >= position.Key + 1)
                {
                    char charAtPosition = (text.Substring(position.Key, 1)[0]);

                    if (charAtPosition != position.Value)
                        text = text.Insert(position.Key, position.Value.ToString());
                }
            }

            // Assigning Text raises TextChanged again; the second pass finds nothing to change,
            // and this check stops further writes.
            if (entry.Text != text)
                entry.Text = text;
        }
    }
}
