// Stand-in for Unity's UnityEngine.Networking namespace (not Unity's code). The scripts only import
// the namespace (using UnityEngine.Networking;) and call nothing in it, so it holds one empty type.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
