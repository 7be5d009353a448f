// Stand-in for Syncfusion's licensing and PDF viewer (a paid product, not served here). The licence check
// stays in force: no key is accepted here, so the viewer shows its unlicensed notice beside the document.
using System.IO;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    /// <summary>
    /// Imitates Syncfusion licensing and PDF viewing; RegisterLicense ignores its key, so the
    /// unlicensed notice always stays, unlike the product, where a valid key registers.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        public static bool IsRegistered { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            IsRegistered = false;
        }
    }
}

namespace Syncfusion.SfPdfViewer.XForms
{
    public class SfPdfViewer : View
    {
        public const string UnlicensedNotice = "This application was built using a trial version of Syncfusion Essential Studio.";

        public static readonly BindableProperty InputFileStreamProperty = BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null, propertyChanged: (b, o, n) => ((SfPdfViewer)b).Load((Stream)n));

        public Stream InputFileStream
        {
            get => (Stream)GetValue(InputFileStreamProperty);
            set => SetValue(InputFileStreamProperty, value);
        }

        public int PageCount { get; private set; }

        public string Notice => Licensing.SyncfusionLicenseProvider.IsRegistered ? null : UnlicensedNotice;

        /// <summary>
        /// Draws nothing, unlike the real viewer; it only counts page objects.
        /// </summary>
        void Load(Stream stream)
        {
            PageCount = 0;
            if (stream == null)
                return;
            using (var reader = new StreamReader(stream, System.Text.Encoding.ASCII, false, 1024, true))
            {
                string text = reader.ReadToEnd();
                if (!text.StartsWith("%PDF-"))
                    throw new InvalidDataException("The document is not a PDF.");
                int at = 0;
                while ((at = text.IndexOf("/Type /Page", at)) >= 0)
                {
                    at += 11;
                    if (at >= text.Length || text[at] != 's')
                        PageCount++;
                }
            }
            OnPropertyChanged(nameof(PageCount));
        }
    }
}
