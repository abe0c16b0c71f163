/*
 * Carries the uploaded file name posted to api/resident/image.
 */
namespace Fenrinia.Droid.Modules.Account.Information
{
    public class PostImageModel
    {
        public string FileName { get; set; }
    }
}
