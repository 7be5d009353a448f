/*
 * Resolves named images for a device and keeps each one it finds in a per-instance dictionary. A
 * lookup checks the dictionary first, then an embedded resource. Only when that resource is
 * missing does it ask the API for the image at the device's image address. Failed lookups return
 * null and are not cached, so a later call tries again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RalmeLio
{
    public class ImageListModel
    {
        private Dictionary<string, ImageSource> mImages = new Dictionary<string, ImageSource>();
        private string mUrl;

        public async Task<ImageSource> GetImageByName(CMDevice Device, string Name)
        {
            string lResource = Name;
            byte[] lContent = null;
            ImageSource lResult = null;
            try
            {
                // The cache key and the resource name always end in .png. For example, "truck"
                // becomes "truck.png", while the URL fallback still receives "truck".
                if (!lResource.EndsWith(".png")) { lResource += ".png"; }
                if (!mImages.TryGetValue(lResource, out lResult))
                {
                    using (Stream lStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ApiAccess.ResourceSource + lResource))
                    {
                        if (lStream==null)
                        {
                            lResult = await GetImageFromUrl(Device, Name);
                        } else
                        {
                            // The bytes are copied out here because the stream is disposed when
                            // the using block ends.
                            lContent = new byte[lStream.Length];
                            lStream.Position = 0;
                            lStream.Read(lContent, 0, (int)lStream.Length);
                        }
                    }
                    // Each call of the factory opens a fresh MemoryStream over the same bytes, so
                    // the image can be loaded more than once.
                    if (lContent!=null) { lResult = ImageSource.FromStream(() => { return new MemoryStream(lContent); }); }
                    if (lResult!=null) { mImages.Add(lResource, lResult); }
                }
            } catch (Exception ex)
            {

            }
            return lResult;
        }

        private async Task<ImageSource> GetImageFromUrl(CMDevice Device, string Name)
        {
            ImageSource lResult = null;
            try
            {
                // The request address is the device's image base followed by the name as passed
                // in, without the added .png.
                byte[] lContent = await App.Api.GetImage(Device.ImageAPI + Name);
                if (lContent!=null)
                {
                    lResult = ImageSource.FromStream(() => { return new MemoryStream(lContent); });
                }
            } catch (Exception ex)
            {

            }
            return lResult;
        }
    }
}
