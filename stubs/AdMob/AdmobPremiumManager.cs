// Stand-in for the AdMob plugin, which can't be had here: no ad is loaded; showing the
// interstitial only prints it and reports it closed at once.
using UnityEngine;

public class AdmobPremiumManager : MonoBehaviour
{
    public static event System.Action OnAdmobAdWasClosed = delegate { };

    public void ShowInterstitial()
    {
        Debug.Log("AdMob: showing interstitial (closed at once here)");
        OnAdmobAdWasClosed();
    }
}
