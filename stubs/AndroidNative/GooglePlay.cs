// Stand-in for the Android native plugin's Google Play games part, which can't be had here: sign-in
// always connects, scores are kept on this device and the UIs are only printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public enum GPBoardTimeSpan
{
    ALL_TIME,
    WEEK,
    TODAY
}

public enum GPCollectionType
{
    GLOBAL,
    FRIENDS
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;

    public GooglePlayConnectionResult(bool isSuccess)
    {
        IsSuccess = isSuccess;
    }
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };
    public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;

    /// <summary>
    /// Signs in at once, with no account prompt, and always reports success synchronously, unlike
    /// Google Play, where sign-in can fail or be cancelled.
    /// </summary>
    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTED;
        Debug.Log("Google Play: player signed in");
        ActionConnectionResultReceived(new GooglePlayConnectionResult(true));
    }
}

public class GPScore
{
    public long score;

    public GPScore(long score)
    {
        this.score = score;
    }
}

public class GPLeaderBoard
{
    private readonly GPScore playerScore;

    public GPLeaderBoard(GPScore playerScore)
    {
        this.playerScore = playerScore;
    }

    // Null when the player submitted no score to this board.
    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
    {
        return playerScore;
    }
}

public class GP_LeaderboardResult
{
    public bool isSuccess;
    public GPLeaderBoard Leaderboard;

    public GP_LeaderboardResult(bool isSuccess, GPLeaderBoard leaderboard)
    {
        this.isSuccess = isSuccess;
        Leaderboard = leaderboard;
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static event Action<GP_LeaderboardResult> ActionScoresListLoaded = delegate { };
    // The player's best score per leaderboard id.
    private static Dictionary<string, long> bestScores = new Dictionary<string, long>();

    /// <summary>
    /// Scores live only in a static dictionary and are lost when the process ends, whereas Google
    /// Play keeps them on its servers.
    /// </summary>
    public void SubmitScoreById(string leaderboardId, long score)
    {
        long best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            bestScores[leaderboardId] = score;
        }
        Debug.Log("Google Play: score " + score + " submitted to leaderboard " + leaderboardId + ", best " + bestScores[leaderboardId]);
    }

    /// <summary>
    /// span, collection and maxResults are ignored, so the all-time best comes back for every time
    /// span and board.
    /// </summary>
    public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        long best;
        GPScore score = bestScores.TryGetValue(leaderboardId, out best) ? new GPScore(best) : null;
        bool connected = GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
        ActionScoresListLoaded(new GP_LeaderboardResult(connected, new GPLeaderBoard(score)));
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        Debug.Log("Google Play: would show leaderboard " + leaderboardId);
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("Google Play: would show the leaderboards");
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("Google Play: would show the achievements");
    }

    public void UnlockAchievement(string achievementId)
    {
        Debug.Log("Google Play: would unlock achievement " + achievementId);
    }
}
