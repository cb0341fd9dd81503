// Stand-in for the ad service's banner: it logs and keeps whether the banner shows and how many
// ads were shown.
using UnityEngine;

namespace Elrorio
{
    public class AdManager : MonoBehaviour
    {
        public static AdManager Instance { get; private set; }

        public bool Visible { get; private set; }

        public int AdsShown { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public void SetVisible(bool visible)
        {
            Visible = visible;
            Debug.Log("Ad banner " + (visible ? "shown" : "hidden"));
        }

        public void ChangeAd()
        {
            AdsShown++;
            Debug.Log("Ad " + AdsShown + " shown");
        }
    }
}
