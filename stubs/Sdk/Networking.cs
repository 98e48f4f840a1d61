// Stand-in for UnityEngine.Networking: the game imports the namespace (HTTPControllerScript) but calls nothing in it; its requests go through WWW.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
