/*
 * Stand-in for the in-app store. It listens to the purchase and restore events and always answers
 * unpaid: a purchase does not go through and there is nothing to restore; nothing is changed.
 */
using UnityEngine;

public class IAPObserver : MonoBehaviourSingleton<IAPObserver>
{
    public const string kProductIDNonConsumable = "noads";

    void Awake()
    {
        EventCenter.AddListener<string>(EGameEvent.eeGameEvent_IAP_PURCHASE, OnPurchase);
        EventCenter.AddListener(EGameEvent.eeGameEvent_IAP_RESTORE, OnRestore);
    }

    private void OnPurchase(string productId)
    {
        UnityEngine.Debug.Log("[store stand-in] purchase of " + productId + " did not go through");
    }

    private void OnRestore()
    {
        UnityEngine.Debug.Log("[store stand-in] nothing to restore");
    }
}
