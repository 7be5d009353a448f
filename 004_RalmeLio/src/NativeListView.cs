using System.Collections.Generic;
using Xamarin.Forms;

namespace RalmeLio
{
    /// <summary>
    /// List view of CMDevice items whose Items property also drives ItemsSource.
    /// </summary>
    public class NativeListView : ListView
    {
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items),
            typeof(IEnumerable<CMDevice>),
            typeof(NativeListView),
            new List<CMDevice>(),
            BindingMode.TwoWay);

        public IEnumerable<CMDevice> Items
        {
            get => (IEnumerable<CMDevice>)GetValue(ItemsProperty);
            // ItemsSource only follows Items when it is assigned through this setter.
            // Xamarin.Forms bindings call SetValue directly and skip it.
            set
            {
                SetValue(ItemsProperty, value);
                this.ItemsSource = value;
            }
        }

        /// <summary>
        /// Called with the item the user selected.
        /// </summary>
        public void NotifyItemSelected(object item)
        {
  
        }

    }
}
