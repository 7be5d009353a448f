/*
 * Wraps a Device so that listeners learn when it is replaced: assigning a different instance to
 * DevicePOCO raises Changed, while the constructor sets the field directly and raises nothing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    public class DeviceItem
    {
        public event EventHandler Changed;

        Device devicePoco;

        public Device DevicePOCO
        {
            get => devicePoco;
           
            set
            {
                // Assigning the value already held raises no event.
                if (devicePoco != value)
                {
                    devicePoco = value;
                    OnChanged();
                }
            }
        }
        public DeviceItem(Device devicePoco)
        {
            this.devicePoco = devicePoco;
        }

        protected virtual void OnChanged()
        {
            // Raise the Changed event, passing along this instance
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
