/*
 * Singleton keeping player data in PlayerPrefs. Init decides whether this launch is a new user and
 * loads the currency; Start loads the high score, falling back to DefaultHighscore. Experience
 * points and last rank aren't cached: each call reads or writes PlayerPrefs directly, and the
 * difficulty rate and level are derived from the last rank and the high score.
 */
using UnityEngine;

namespace GarnoNo
{
    public class RGUserDataManager : MonoSingleton<RGUserDataManager>
    {
        protected static readonly string NewUserKey = "IsNewUser";
        protected static readonly string HighScoreKey = "HighScore";
        protected static readonly string ExpPointKey = "ExpPoint";
        protected static readonly string LastRankKey = "LastRank";
        protected static readonly string CurrencyKey = "CurrencyKey";

        public int PointPerLevel;

        private bool isNewUser;
        public float DefaultHighscore;

        public bool IsNewUser { get { return isNewUser; } set { isNewUser = value; } }

        public float highScore; 
        public float HighScore { get { return highScore; } set { highScore = value; } }

        private int currency;
        public int Currency { get { return currency; }
            // Every assignment is written to PlayerPrefs, including the load in Init.
            set { currency = value; PlayerPrefs.SetInt(CurrencyKey, currency); }
        }

        public override void Init()
        {
            base.Init();

            // A missing or zero flag means new; writing 1 right after makes the next launch read
            // as returning. SetNewUser uses the same encoding.
            IsNewUser = PlayerPrefs.GetInt(NewUserKey, 0) == 0;

            PlayerPrefs.SetInt(NewUserKey, 1);

            Currency = PlayerPrefs.GetInt(CurrencyKey, 0);
        }

        public static void SetNewUser(bool isNewUser)
        {
            PlayerPrefs.SetInt(NewUserKey, isNewUser ? 0 : 1);
            MonoSingleton<RGUserDataManager>.Instance.IsNewUser = isNewUser;
        }

        // Use this for initialization
        protected void Start ()
        {
            HighScore = PlayerPrefs.GetFloat(HighScoreKey, DefaultHighscore);
        }

        public bool AddNewScore(float score)
        {
            // Only a strictly lower score is rejected: with a high score of 100, a score of 100
            // returns true and is saved again.
            if (highScore > score)
            {
                return false;
            }

            highScore = score;
            PlayerPrefs.SetFloat(HighScoreKey, highScore);
            return true;
        }

        public bool AddNewScore(int score)
        {
            return AddNewScore((float)score);
        }

        public void AddExpPoint(float exp)
        {
            float tempExpPoint = PlayerPrefs.GetFloat(ExpPointKey, 0);

            //This is breaking Difficulty Rate, clamping for now
            PlayerPrefs.SetFloat(ExpPointKey, Mathf.Clamp(tempExpPoint + exp, 0f, 3f));
        }

        public void SetLastRanking(int rank)
        {
            PlayerPrefs.SetInt(LastRankKey, rank);
        }

        /// <summary>
        /// Maps the last saved ranking (clamped to 1..10) to a rate of 0..1, rank 1 giving 1
        /// </summary>
        /// <returns></returns>
        public float GetDifficultyRate()
        {
            // E.g. no saved rank gives 10 and a rate of 0; rank 4 gives (10-4)/9, about 0.67.
            float lastRankingClamped = Mathf.Clamp(PlayerPrefs.GetInt(LastRankKey, 10), 1, 10);
            return (Mathf.InverseLerp(10, 1, lastRankingClamped));
        }

        public int GetLevelForPoint()
        {
            // E.g. a high score of 250 with PointPerLevel 100 gives level 2.
            return Mathf.FloorToInt(highScore / PointPerLevel);
        }
    }
}
