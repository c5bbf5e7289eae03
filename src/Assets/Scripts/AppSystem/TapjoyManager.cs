/*
 * Wraps the Tapjoy SDK for the app. Init connects once, OnEnable and OnDisable attach and detach
 * the handlers for the SDK's static connect and placement events, and the placement methods
 * request and show content for two named placements. A single dismiss callback, set by
 * ShowInterstitialPlacement and cleared by both Load methods, is invoked from the dismiss handler.
 * The Tracking overloads and SetUserLevel forward to the SDK only while it reports a connection,
 * so calls made before then are dropped rather than queued.
 */
using UnityEngine;

using TapjoyUnity;

public class TapjoyManager : Singleton<TapjoyManager>
{
    string SDK_KEY = "YOUR_TAPJOY_SDK_KEY";
    string SENDER_ID = "YOUR_GCM_SENDER_ID";
    string NOTICE_PLACEMENT_NAME = "AppLaunch";
    string INTERSTITIAL_PLACEMENT_NAME = "interstitial";

    TJPlacement m_NoticePlacement;
    TJPlacement m_InterstitialPlacement;

    System.Action m_DismissCallback;

    public void Init()
    {
        Tapjoy.SetDebugEnabled(false);

        // Skips Connect when already connected, so Init can be called more than once.
        if (Tapjoy.IsConnected == false)
        {
            Tapjoy.Connect(SDK_KEY);
            Tapjoy.SetGcmSender(SENDER_ID);
        }
    }

    void OnEnable()
    {

        Debug.Log("Adding Tapjoy delegates");

        // These events are static, so each subscription made here is removed in OnDisable; without
        // that, the handlers would stay attached after the object is disabled.
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
    }

    void OnDisable()
    {

        Debug.Log("Disabling and removing Tapjoy Delegates");

        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleConnectFailure;

        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
    }

    /// <summary>
    /// If the notice placement already has content it is shown at once. Otherwise a new placement
    /// replaces the old one and only requests content, and the ready handler merely logs, so
    /// nothing appears until a later call finds the content available.
    /// </summary>
    public void LoadNoticePlacement()
    {
        m_DismissCallback = null;

        if (m_NoticePlacement != null && m_NoticePlacement.IsContentAvailable())
        {
            m_NoticePlacement.ShowContent();
            return;
        }

        m_NoticePlacement = TJPlacement.CreatePlacement(NOTICE_PLACEMENT_NAME);
        if (m_NoticePlacement != null)
        {
            m_NoticePlacement.RequestContent();
        }
    }

    /// <summary>
    /// Only preloads; content is shown by ShowInterstitialPlacement. Clearing m_DismissCallback
    /// here means a load made while an interstitial is open drops that show's callback.
    /// </summary>
    public void LoadInterstitialPlacement()
    {
        m_DismissCallback = null;

        if (m_InterstitialPlacement != null && m_InterstitialPlacement.IsContentAvailable())
        {
            return;
        }

        m_InterstitialPlacement = TJPlacement.CreatePlacement(INTERSTITIAL_PLACEMENT_NAME);
        if (m_InterstitialPlacement != null)
        {
            m_InterstitialPlacement.RequestContent();
        }
    }

    /// <summary>
    /// Returns false without storing or invoking the callback when no content is ready, so the
    /// caller must carry on by itself in that case.
    /// </summary>
    public bool ShowInterstitialPlacement(System.Action callback)
    {
        if (m_InterstitialPlacement != null && m_InterstitialPlacement.IsContentAvailable())
        {
            m_DismissCallback = callback;
            m_InterstitialPlacement.ShowContent();
            return true;
        }

        return false;
    }

    /// <summary>
    /// All three overloads return early when not connected; the second is the one the language
    /// dialog calls with two string parameters.
    /// </summary>
    public void Tracking(string category, string name, long value)
    {
        if (Tapjoy.IsConnected == false)
        {
            return;
        }

        Tapjoy.TrackEvent(category, name, value);
    }
    public void Tracking(string category, string name, string param1 = null, string param2 = null, long value = 0)
    {
        if (Tapjoy.IsConnected == false)
        {
            return;
        }

        Tapjoy.TrackEvent(category, name, param1, param2, value);
    }
    public void Tracking(string category, string name, string param1, string param2, string valueName1, int value1, string valueName2 = null, int value2 = 0, string valueName3 = null, long value3 = 0)
    {
        if (Tapjoy.IsConnected == false)
        {
            return;
        }

        Tapjoy.TrackEvent(category, name, param1, param2, valueName1, value1, valueName2, value2, valueName3, value3);
    }
    public void SetUserLevel(int level)
    {
        if (Tapjoy.IsConnected == false)
        {
            return;
        }
        
        Tapjoy.SetUserLevel(level);
    }


    /// <summary>
    /// Raises the placement request success event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementRequestSuccess " + placement.GetName());
    }

    /// <summary>
    /// Raises the placement request failure event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");
    }

    /// <summary>
    /// Raises the placement content ready event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady");
    }

    /// <summary>
    /// Raises the placement content show event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentShow(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentShow : " + placement.GetName());
    }

    /// <summary>
    /// Raises the placement content dismiss event.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss : " + placement.GetName());

        if (m_DismissCallback != null)
        {
            m_DismissCallback();
        }
    }

    /// <summary>
    /// Raises the Connect SDK Success event.
    /// </summary>
    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");
    }

    /// <summary>
    /// Raises the Connect SDK Fail event.
    /// </summary>
    public void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");
    }
}
