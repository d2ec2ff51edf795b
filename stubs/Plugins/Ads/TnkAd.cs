// Stands in for the Tnk Factory ad SDK (namespace TnkAd): Plugin.Instance.showAdList, the offer wall.
// There is no ad service here: the offer wall has no ads and shows nothing.
namespace TnkAd
{
    public class Plugin
    {
        public static readonly Plugin Instance = new Plugin();

        public void showAdList()
        {
        }
    }
}
