using UnityEngine;

namespace Flagball.Analytics
{
    /// <summary>
    /// Game events for screens, match results, items and button clicks. No backend is set up, so
    /// each event is written to the log.
    /// </summary>
    public class Analytics : BaseThirdParty
    {
        public void LogGameGraph(string matchId, string key, int value)
        {
            Debug.Log(string.Format("[analytics] game_graph match={0} key={1} value={2}", matchId, key, value));
        }

        public void LogScreen(string screenName, string screenClass)
        {
            Debug.Log(string.Format("[analytics] screen name={0} class={1}", screenName, screenClass));
        }

        public void LogGameResult(string matchId, string result)
        {
            Debug.Log(string.Format("[analytics] game_result match={0} result={1}", matchId, result));
        }

        public void LogUserAction(string screen, string action)
        {
            Debug.Log(string.Format("[analytics] user_action screen={0} action={1}", screen, action));
        }

        public void LogUseItem(string matchId, string itemId)
        {
            Debug.Log(string.Format("[analytics] use_item match={0} item={1}", matchId, itemId));
        }
    }
}
