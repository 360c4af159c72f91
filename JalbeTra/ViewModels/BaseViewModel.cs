using JalbeTra.Models;
using JalbeTra.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;

        string title = string.Empty;

        public BaseViewModel()
        {
        }

        /// <summary>
        /// Resolved again from DependencyService on every access, not cached.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        public bool IsBusy
        {
            get => this.isBusy;
            set => this.SetProperty(ref this.isBusy, value);
        }

        public string Title
        {
            get => this.title;
            set => this.SetProperty(ref this.title, value);
        }

        /// <summary>
        /// Returns false without raising PropertyChanged when the new value equals the old one
        /// under the default comparer. onChanged runs before the notification.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            onChanged?.Invoke();
            this.OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// A ref cannot reach into Task.Run, so the caller's field takes the value at once; the task
        /// compares the copied old value with it and raises the notification when they differ.
        /// </summary>
        protected Task<bool> SetPropertyTask<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            T previousValue = backingStore;
            backingStore = value;
            return Task.Run(() => this.SetProperty(ref previousValue, value, propertyName, onChanged));
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates and triggers the <see cref="PropertyChangedEventHandler"/> with the provided <see cref="PropertyChangedEventHandler.PropertyName"/>
        /// </summary>
        /// <param name="propertyName">The <see cref="PropertyChangedEventHandler.PropertyName"/> that is changing</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
