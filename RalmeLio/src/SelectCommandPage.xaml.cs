/*
 * Shows a command list handed in by the caller, keeping it in the public CommandList field and
 * binding the list view to that same list.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCommandPage : ContentPage
    {
        public List<Commands> CommandList = new List<Commands>();

        public SelectCommandPage(List<Commands> lComms)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            // The caller's list replaces the initial empty one, so the field and the list view
            // share the caller's instance.
            CommandList = lComms;
            lvwCommands.ItemsSource = CommandList;
        }
    }
}
