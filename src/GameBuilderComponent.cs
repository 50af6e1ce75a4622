/*
 * Builds a game session for the level LevelSystem reports as current. It first clears the started
 * and built flags and resets analytics, logging an EnterLevel count. It then hands the level info
 * to the assigned LevelComponent. When both are present it marks the game built and fires the
 * one-shot static callback; otherwise it logs an error and returns false.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

namespace GalriVo.Inverse
{
    [AddComponentMenu("Inverse/GamePlay/GameBuilderComponent")]
    public class GameBuilderComponent : MonoBehaviour
    {
        public LevelComponent LevelComponent = null;
        
        public bool HasGameBuilt = false;

        public delegate void OnAfterGameBuilt();
        public static OnAfterGameBuilt OnAfterGameBuiltDelegator;

        /// <summary>
        /// Build the game with the current level.
        /// </summary>
        /// <param name="levelID">The ID of the level.</param>
        /// <returns>If building succeed return true, or return false.</returns>
        public bool BuildGame(int levelID)
        {
            // Cleared first so HasGameBuilt is still false when the error branch returns.
            HasGameBuilt = false;

            GamePlaySettings.Instance.IsGameStarted = false;

            GamePlaySettings.Instance.IsWaitPlayerFirstInput = true;

            // Get the current level info.
            LevelInfo levelInfo = LevelSystem.Instance.CurrentLevel;

            AnalyticsManager.Instance.ResetData();
            AnalyticsManager.Instance.OnAnalyticsCounterUpdate(AnalyticsManager.AnalyticsCounterType.EnterLevel);

            // And then setup level.
            if (levelInfo != null && null != LevelComponent)
            {
                LevelComponent.SetupLevel(levelInfo);
            }
            else
            {
                Debug.LogError("BuildGame error! level_info: " + levelInfo + ", level id: " + LevelSystem.Instance.LevelID);
                return false;
            }

            HasGameBuilt = true;

            if (null != OnAfterGameBuiltDelegator)
            {
                OnAfterGameBuiltDelegator();
                // The callback is cleared after one call, so listeners must register again before
                // each build. On a failed build it is not called and stays set for the next
                // successful one.
                OnAfterGameBuiltDelegator = null;
            }

            return true;
        }
    }
}
