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
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((NativeListView)bindable).ItemsSource = (IEnumerable<CMDevice>)newValue);

        public IEnumerable<CMDevice> Items
        {
            get => (IEnumerable<CMDevice>)GetValue(ItemsProperty);
            // ItemsSource follows Items both here and, for bindings that call SetValue directly,
            // in the property's change callback.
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
