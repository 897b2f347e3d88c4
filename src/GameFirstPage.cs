using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The first page's behaviour. It outlives scene loads, so the game scene reaches it through
/// _intance to ask for interstitial ads.
/// </summary>
public class GameFirstPage : MonoBehaviour {
    public static GameFirstPage _intance;

    void Awake()
    {
        _intance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowInterstitialAd()
    {
        Advertisement.Show();
    }
}
