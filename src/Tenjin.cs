/*
 * Caches one BaseTenjin per key in a static dictionary, creating it on first request. Each one
 * lives on a hidden GameObject that survives scene loads and carries an AndroidTenjin component.
 * Keys are either the API key alone or the API key and shared secret joined with a dot, so the two
 * overloads keep separate instances for the same API key.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tenjin
{
	private static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();

	public delegate void DeferredDeeplinkDelegate(Dictionary<string, string> deferredLinkData);

	public static BaseTenjin getInstance(string apiKey)
	{
		if(!_instances.ContainsKey(apiKey))
		{
			_instances.Add(apiKey, createTenjin(apiKey, null));
		}

		return _instances[apiKey];
	}

	public static BaseTenjin getInstance(string apiKey, string sharedSecret)
	{
		string instanceKey = apiKey + "." + sharedSecret;

		if(!_instances.ContainsKey(instanceKey))
		{
			_instances.Add(instanceKey, createTenjin(apiKey, sharedSecret));
		}

		return _instances[instanceKey];
	}

	private static BaseTenjin createTenjin(string apiKey, string sharedSecret)
	{
		GameObject tenjinGameObject = new GameObject("Tenjin");
		tenjinGameObject.hideFlags = HideFlags.HideAndDontSave;
		GameObject.DontDestroyOnLoad(tenjinGameObject);
		BaseTenjin tenjin = tenjinGameObject.AddComponent<AndroidTenjin>();

		if(sharedSecret != null)
		{
			tenjin.Init(apiKey, sharedSecret);
		} else {
			tenjin.Init(apiKey);
		}

		return tenjin;
	}
}
