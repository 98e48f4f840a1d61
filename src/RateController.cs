/*
 * Drives a rating popup that pops its border in when enabled. Each choice ends in EndPopup, which
 * shrinks the border and deactivates the object after the tween; the choices are the later, yes
 * and no buttons, a star tap, or Escape. Button and star choices are logged through BaseService
 * and reported through PopupRateOptions, whose flag is true only for "later".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RateController : MonoBehaviour
{
	private void OnEnable()
	{
		this._myBorder.localScale = Vector3.one * 0.3f;
		this._myBorder.DOScale(1f, 0.25f).SetEase(Ease.OutBack).OnComplete(delegate
		{
			this.OnCompleteShow();
		});
	}

	private void OnCompleteShow()
	{
		// Sets exactly unit scale once the tween ends.
		this._myBorder.localScale = Vector3.one;
	}

	public void BtnClick(int id)
	{
		switch (id)
		{
		case 0:
			BaseService.LogEvent("RateMeLater");
			BaseService._instance.PopupRateOptions(true);
			this.EndPopup();
			return;
		case 1:
			BaseService.LogEvent("RateMeYes");
			BaseService._instance.PopupRateOptions(false);
			BaseService.RateMe();
			this.EndPopup();
			return;
		case 2:
			BaseService.LogEvent("RateMeNo");
			BaseService._instance.PopupRateOptions(false);
			this.EndPopup();
			return;
		}
		// Reached only by an unknown id; the known ids return after their own EndPopup.
		this.EndPopup();
	}

	/// <summary>
	/// Stars 0 through starIndex get the active sprite, or a yellow tint when none is assigned, and
	/// the rest are reset. For example, starIndex 3 lights four stars.
	/// </summary>
	public void Rate(int starIndex)
	{
		for (int i = 0; i < this.stars.Length; i++)
		{
			if (i <= starIndex)
			{
				if (this.activeStarSprite != null)
				{
					this.stars[i].image.sprite = this.activeStarSprite;
				}
				else
				{
					this.stars[i].image.color = Color.yellow;
				}
			}
			else if (this.inactiveStarSprite != null)
			{
				this.stars[i].image.sprite = this.inactiveStarSprite;
			}
			else
			{
				this.stars[i].image.color = Color.white;
			}
		}
		// Index 3 or more (four or five stars) opens the store rating, while lower scores show
		// reviewPanel. Both paths store "Rated" as "true".
		if (starIndex >= 3)
		{
			BaseService.LogEvent("RateMeYes");
			BaseService._instance.PopupRateOptions(false);
			BaseService.RateMe();
			BaseService.LogEvent("4-5_STARS_CLICKED");
			PlayerPrefs.SetString("Rated", "true");
			this.EndPopup();
			return;
		}
		BaseService.LogEvent("RateMeNo");
		BaseService._instance.PopupRateOptions(false);
		this.reviewPanel.gameObject.SetActive(true);
		PlayerPrefs.SetString("Rated", "true");
		BaseService.LogEvent("1-3_STARS_CLICKED");
		this.EndPopup();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes without logging or calling PopupRateOptions.
			this.EndPopup();
		}
	}

	private void EndPopup()
	{
		this._myBorder.DOScale(0.3f, 0.3f).SetEase(Ease.InOutBack).OnComplete(delegate
		{
			this.DeActivePanel();
		});
	}

	private void DeActivePanel()
	{
		base.gameObject.SetActive(false);
	}

	[SerializeField]
	private Transform _myBorder;

	public Transform reviewPanel;

	[SerializeField]
	private Button[] stars;

	public Sprite activeStarSprite;

	public Sprite inactiveStarSprite;
}
