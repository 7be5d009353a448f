/*
 * A ListView with a bindable Items property of CMDevice values, which it mirrors into ItemsSource
 * whenever the property's value changes.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace RalmeLio
{
    public class NativeListView : ListView
    {
        /// <summary>
        /// Binds TwoWay by default. The default empty list is created once in this static
        /// initializer, so every instance shares that same list object.
        /// </summary>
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
            // ItemsSource follows Items in the property's change callback, so bindings that call
            // SetValue directly update it too.
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        public void NotifyItemSelected(object item)
        {
  
        }

    }
}
