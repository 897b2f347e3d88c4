// Stand-in for the Unity Ads service: serves no ad, only counts the requests.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int requests;

        public static void Show() { requests++; }
    }
}
