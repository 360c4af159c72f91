/*
 * Shows one item's text and description, loaded from DataStore when Shell sets ItemId from the
 * query string. The ItemId setter starts LoadItemId, which copies the found item's Id, Text and
 * Description into the bound properties.
 */
using JalbeTra.Models;
using System;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class ItemDetailViewModel : BaseViewModel
    {
        private string itemId;
        private string text;
        private string description;
        public string Id { get; set; }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public string ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                itemId = value;
                LoadItemId(value);
            }
        }

        /// <summary>
        /// The method is async void, so the setter does not wait for it; any exception is
        /// swallowed, leaving the properties as they were.
        /// </summary>
        public async void LoadItemId(string itemId)
        {
            try
            {
                var item = await DataStore.GetItemAsync(itemId);
                Id = item.Id;
                Text = item.Text;
                Description = item.Description;
            }
            catch (Exception)
            {
            }
        }
    }
}
