using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Fenrinia.Core
{
    /// <summary>
    /// Uploads an image the way FileUploadRequest uploads a file, to the image path beside it; the
    /// answer describes the stored image.
    /// </summary>
    public class ImageUploadRequest
    {
        public Action<ImageUploadOutput> OK;
        public Action<string> KO;
        readonly FileUploadRequest Request;

        public ImageUploadRequest(Stream stream)
        {
            Request = new FileUploadRequest(stream) { Url = "api/files/xamarin-mobile-image-upload" };
        }

        public Task<bool> Upload()
        {
            Request.OK = (response => OK(JsonConvert.DeserializeObject<ImageUploadOutput>(response)));
            Request.KO = KO;
            return Request.Upload();
        }
    }
}
