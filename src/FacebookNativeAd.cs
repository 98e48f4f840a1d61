/*
 * Native ad type adding no members; every behavior comes from AbstractNativeAd.
 */
using UnityEngine;
using GarnoNo;

public class FacebookNativeAd : AbstractNativeAd {
}
