/*
 * Request codes that tag activity results for picture and file requests.
 */
namespace Fenrinia.Droid
{
    public enum ActivityRequestCodes
    {
        TakePictureRequest = 0,
        GetPictureRequest = 1,
        CropPictureRequest = 3,
        GetFileRequest = 4,
    }
}
