/*
 * Holds an uploaded image's file name with its height and width as doubles; it has no logic.
 */
using System;

namespace Fenrinia.Core
{
    public class ImageUploadOutput
    {
        public String FileName
        {
            get;
            set;
        }

        public double Height
        {
            get;
            set;
        }

        public double Width
        {
            get;
            set;
        }
    }
}
