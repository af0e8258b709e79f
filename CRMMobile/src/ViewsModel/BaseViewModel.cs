using CyroTro.Xamarin.IServices;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using CRMMobile.Services;
using CRMMobile.Consts;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace CRMMobile.ViewsModel
{
    /// <summary>
    /// View model base.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;

        /// <summary>
        /// Indica se esta ocupado.
        /// </summary>
        /// <value><c>true</c> if is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            get { return isBusy; }
            // Views bind to this flag. Commands set it and reset it in finally blocks, so it is
            // cleared even after a failure.
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;

        /// <summary>
        /// Título da página.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Metodo base para definição de variaveis.
        /// </summary>
        /// <param name="backingStore">Backing store.</param>
        /// <param name="value">Valor.</param>
        /// <param name="propertyName">Entidade + campo</param>
        /// <param name="onChanged">Exec changed.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // Setting an equal value raises no event and returns false, which avoids redundant UI
            // refreshes.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The callback runs after the new value is stored but before listeners are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Event para atualização da entidade.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Chama o event de notificação.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the check and the call cannot cause a null invoke.
            var changed = PropertyChanged;

            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
