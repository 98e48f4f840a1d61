/*
 * Draws the level progress bar at the top of the screen. The bar width is the fraction of the way
 * currentPoint has come from startPoint to destinationPoint, tweened so the current-point badge
 * and its label ride the bar's right end. Setting CurrentPoint redraws the bar and the score
 * labels. LevelUp moves the range and recolours the bar. UpdateHighscoreUI places a high score
 * marker on the same scale. Scores and currency are read from RGUserDataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using GarnoNo;

namespace GarnoNo
{
    public class TopPanel : RGMonoBehaviour
    {
        [SerializeField] Image barImage;
        [SerializeField] RectTransform barRect, currentPointBg;
        [SerializeField] Image currentPointBgImage;
        [SerializeField] TextMeshProUGUI currentPointText;
        [SerializeField] RectTransform highscoreBg;
        [SerializeField] TextMeshProUGUI highscoreText;
        [SerializeField] TextMeshProUGUI totalCurrency;
        [SerializeField] TextMeshProUGUI destinationText;
        [SerializeField] TextMeshProUGUI startPointText;
        [SerializeField] float barWidth;
        int startPoint, destinationPoint, currentPoint;

        public int CurrentPoint
        {
            get { return currentPoint; }
            set
            {
                currentPoint = value;
                UpdateCurrentPointUI();
            }
        }

        // Use this for initialization
        void Start()
        {
            destinationPoint = 11;
            destinationText.text = destinationPoint.ToString();
            CurrentPoint = 0;
            startPointText.text = startPoint.ToString();
            UpdateTotalCurrency();
        }

        public void UpdateTotalCurrency()
        {
            totalCurrency.text = MonoSingleton<RGUserDataManager>.Instance.Currency.ToString();
        }

        public void UpdateCurrentPointUI(float duration = 0.3f)
        {
            // With startPoint 1, destinationPoint 11 and currentPoint 6, the fraction is (6-1)/10
            // = 0.5, so the bar tweens to half of barWidth. Min caps the fraction at 1 once the
            // point passes the destination.
            float val = Mathf.Min((currentPoint - startPoint) * 1.0f / (destinationPoint - startPoint), 1);
            float newWidth = barWidth * val;
            AnimateBar(new Vector2(newWidth, barRect.sizeDelta.y), duration);
            currentPointText.text = string.Format("{0}", CurrentPoint);

            // The label shows the larger of the live score and the stored high score, so it climbs
            // with the player once the record is passed.
            int highScore = (int)MonoSingleton<RGUserDataManager>.Instance.HighScore;
            if (currentPoint > highScore)
            {
                highscoreText.text = currentPoint.ToString();
            }
            else
            {
                highscoreText.text = highScore.ToString();
            }
        }

        public void AnimateBar(Vector2 newSize, float duration)
        {
            // Stopping this object's tweens first keeps an earlier bar tween from overwriting the
            // new target.
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, new Hashtable{
            {"from", barRect.sizeDelta},
            {"to", newSize},
            {"time", duration},
            {"easetype", iTween.EaseType.easeInOutSine},
            {"onUpdate", "OnSizeUpdate"}
        });
        }

        void OnSizeUpdate(Vector2 value)
        {
            barRect.sizeDelta = value;
            // This maps a width of 0..barWidth to x = -barWidth/2..+barWidth/2. For example,
            // barWidth 400 and width 200 put the badge at x 0. The label then copies the badge's
            // x.
            currentPointBg.anchoredPosition = new Vector2(barRect.sizeDelta.x - barWidth * 0.5f, currentPointBg.anchoredPosition.y);
            currentPointText.rectTransform.anchoredPosition = new Vector2(currentPointBg.anchoredPosition.x,
                currentPointText.rectTransform.anchoredPosition.y);
        }

        public void LevelUp(Color newColor, int startPoint, int destinationPoint)
        {
            // A destination of 0 is replaced by 10000, which becomes 10001 after the shift below.
            if (destinationPoint == 0)
            {
                destinationPoint = 10000;
            }
            // Both bounds are shifted up by one, so LevelUp(c, 10, 20) shows the range 11 to 21.
            // The bar is then redrawn over 1.2 seconds instead of the default 0.3.
            this.startPoint = startPoint + 1;
            this.destinationPoint = destinationPoint + 1;
            UpdateCurrentPointUI(1.2f);
            ChangeColorOfBar(newColor);
            startPointText.text = this.startPoint.ToString();
            destinationText.text = this.destinationPoint.ToString();
        }

        public void ChangeColorOfBar(Color newColor)
        {
            iTween.Stop(barImage.gameObject);
            // The tween runs on the bar image's object, but onupdatetarget routes OnColorUpdate to
            // this panel, so the bar and the badge background change together.
            iTween.ValueTo(barImage.gameObject, new Hashtable{
            {"from", barImage.color},
            {"to", newColor},
            {"time", 1.2f},
            {"easetype", iTween.EaseType.linear},
            {"onUpdate", "OnColorUpdate"},
            {"onupdatetarget", gameObject}
        });
        }

        public void OnColorUpdate(Color newColor)
        {
            barImage.color = newColor;
            currentPointBgImage.color = newColor;
        }

        public void UpdateHighscoreUI()
        {
            int highScore = (int)MonoSingleton<RGUserDataManager>.Instance.HighScore;
            // This uses the same fraction as the bar. Below 0.1 the marker and label are hidden;
            // for example, a high score of 1 on a 1-to-11 range gives 0 and hides them. The label
            // sits 15 units right of the marker.
            float val = Mathf.Min((highScore - startPoint) * 1.0f / (destinationPoint - startPoint), 1);
            float newWidth = barWidth * val;
            highscoreBg.anchoredPosition = new Vector2(newWidth - barWidth * 0.5f, highscoreBg.anchoredPosition.y);
            highscoreText.rectTransform.anchoredPosition = new Vector2(newWidth - barWidth * 0.5f + 15, highscoreText.rectTransform.anchoredPosition.y);

            highscoreText.text = string.Format("{0}", highScore);

            if (val < 0.1f)
            {
                highscoreBg.gameObject.SetActive(false);
                highscoreText.gameObject.SetActive(false);
            }
            else
            {
                highscoreBg.gameObject.SetActive(true);
                highscoreText.gameObject.SetActive(true);
            }
        }
    }
}
