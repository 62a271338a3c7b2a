using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalroDor.BottleFlip
{
    /// <summary>
    /// Keeps the last and the best score in PlayerPrefs, and reloads the level.
    /// </summary>
    public static class Util
    {
        public static int GetBestScore()
        {
            return PlayerPrefs.GetInt("BEST_SCORE", 0);
        }

        public static void SetLastScore(int score)
        {
            PlayerPrefs.SetInt("LAST_SCORE", score);
            if (score > GetBestScore())
            {
                PlayerPrefs.SetInt("BEST_SCORE", score);
            }
            PlayerPrefs.Save();
        }

        public static void ReloadLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
