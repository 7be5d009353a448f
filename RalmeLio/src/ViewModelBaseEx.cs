/*
 * Extends MvvmLight's ViewModelBase so that a null property name still raises PropertyChanged with
 * a null name, which bindings treat as every property having changed; named changes go through the
 * base.
 */
using GalaSoft.MvvmLight;

namespace RalmeLio
{
    public abstract class ViewModelBaseEx : ViewModelBase
    {
        public ViewModelBaseEx()
        {
            
        }

        public override void RaisePropertyChanged(string propertyName = null)
        {
            if (propertyName != null)
            {
                base.RaisePropertyChanged(propertyName);
            }
            else
            {
                PropertyChangedHandler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(null));
            }
        }
    }
}
