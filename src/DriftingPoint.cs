/*
 * Pooled floating label that counts a drift score while Step is called and follows the given
 * position. EndDrifting fades its text alpha to zero over half a second and then deactivates it.
 * Init must run before Step counts anything, and CleanUp restores full alpha for reuse.
 */
using DG.Tweening;
using GarnoNo;
using System.Collections;
using UnityEngine;

public class DriftingPoint : PoolableObject
{
    [SerializeField]
    private TMPro.TextMeshPro text;

    [SerializeField]
	float increaseValue = 1;

    bool isCounting;
	float driftingValue;
    
    public override void CleanUp()
	{
		isCounting = false;
		OnAlphaChange(1);
    }

    public override void Init()
	{
		driftingValue = 0;
		isCounting = true;
    }

	public void Step(Vector3 position)
	{
		if (isCounting)
		{
			// Text updates on every fifth frame and adds only that frame's delta, so at 60 fps
			// with increaseValue 1 each update adds about 1, roughly 12 per second.
			if (Time.frameCount%5 == 0)
			{
				driftingValue += Time.deltaTime * increaseValue * 60;
				text.SetText(string.Format("{0:F1}", driftingValue));
			}
			transform.position = position; 
		}
	}

	public void EndDrifting()
	{
		isCounting = false;
		iTween.Stop(gameObject);

		Hashtable animHash = new Hashtable();
		animHash.Add("from", text.color.a);
		animHash.Add("to", 0f);
		animHash.Add("time", 0.5f);
		animHash.Add("easetype", iTween.EaseType.easeInSine);
		animHash.Add("onupdate", "OnAlphaChange");
		animHash.Add("oncomplete", "OnAnimationCompleted");
		iTween.ValueTo(gameObject, animHash);
	}

	void OnAlphaChange(float alpha)
	{
		text.color = text.color.ChangeAlpha(alpha);
	}

	void OnAnimationCompleted()
	{
		Deactivate();
	}
}
