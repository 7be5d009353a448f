/*
 * Holds one static, settable default URL shared across the app.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
namespace RalmeLio
{
    public class WebHelpers
    {



        public static string DefaultUrl { get; set; }
        
   
    }
}
