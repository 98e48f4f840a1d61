/*
 * Starts banner or icon loading as a coroutine owned by this component; the coroutine shown ends
 * immediately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadIconAds : MonoBehaviour
{
    internal void SetDataLoad(string _idGame, bool isIcon, string _link)
    {
        // The coroutine belongs to this MonoBehaviour, so the component must be active and it
        // stops if the object is disabled or destroyed.
        StartCoroutine(LoadIconBanner(_idGame, isIcon, _link));
    }

    private IEnumerator LoadIconBanner(string _idGame, bool isIcon, string _link)
    {
        yield break;
    }
}
