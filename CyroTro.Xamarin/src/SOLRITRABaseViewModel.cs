/*
 * Base class for view models that raise PropertyChanged through SetProperty. SetProperty stores a
 * new value, runs an optional hook and notifies bindings only when the value actually changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Base View Model
    /// </summary>
    public class SOLRITRABaseViewModel : INotifyPropertyChanged
    {

        private bool isBusy = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Compares values with the type's default equality; an equal value returns false and
        /// raises nothing. Otherwise onChanged runs before PropertyChanged, and CallerMemberName
        /// fills in the calling property's name by default.
        /// </summary>
        public bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            System.Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            if (onChanged is object)
                onChanged();
            OnPropertyChanged(propertyName);
            return true;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
