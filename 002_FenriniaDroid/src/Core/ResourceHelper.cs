/*
 * Internal class with only an empty constructor and no other members.
 */
using Android.Content;
using Android.Graphics;

namespace Fenrinia.Droid.Core
{
    class ResourceHelper
    {
        public ResourceHelper()
        { }
    }
}
