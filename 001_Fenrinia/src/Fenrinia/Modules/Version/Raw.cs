/*
 * Holds the latest and required version strings, with a separate pair for iOS.
 */
namespace Fenrinia.Modules.Version
{
    public class Raw
    {
        public string LastVersion { get; set; }

        public string RequiredVersion { get; set; }

        public string IOSLastVersion { get; set; }

        public string IOSRequiredVersion { get; set; }
    }
}
