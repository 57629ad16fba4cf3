/*
 * Static wrapper over Game Center sign-in, leaderboards and achievements. Init starts sign-in and
 * subscribes to the manager's authentication events, which pass the result to the one-shot
 * OnConnected callback. Each Show method opens its view directly, or, when nobody is signed in,
 * parks a retry in OnConnected and starts authentication again.
 */
using System;

public class GameServicesWrapper
{
	/// <summary>
	/// Holds at most one pending request, so a later Show call replaces an earlier one; it only
	/// fires after Init has subscribed the events.
	/// </summary>
	static Action<bool> OnConnected;

	public GameServicesWrapper()
	{
	}

	public static void Init()
	{
		GameCenterBinding.authenticateLocalPlayer();

		GameCenterManager.playerAuthenticatedEvent += delegate
		{
			GameCenterBinding.showCompletionBannerForAchievements();

			if (OnConnected != null)
			{
				OnConnected(true);
			}
		};

		GameCenterManager.playerFailedToAuthenticateEvent += delegate (string s)
		{
			if (OnConnected != null)
			{
				OnConnected(false);
			}
		};

	}

	public static void ShowLeaderboard(string id)
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, id);
		}
		else
		{
			// On success the retry finds the player signed in and opens the view, then the
			// callback clears itself so later sign-ins don't reopen it.
			OnConnected = delegate (bool success)
			{
				if (success)
				{
					ShowLeaderboard(id);
				}

				OnConnected = null;
			};
			GameCenterBinding.authenticateLocalPlayer();
		}
	}

	public static void ShowLeaderboards()
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.showGameCenterViewController(GameCenterViewControllerState.Leaderboards);
		}
		else
		{
			OnConnected = delegate (bool success)
			{
				if (success)
				{
					ShowLeaderboards();
				}

				OnConnected = null;
			};
			GameCenterBinding.authenticateLocalPlayer();
		}
	}

	public static void ShowAchievements()
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.showAchievements();
		}
		else
		{
			OnConnected = delegate (bool success)
			{
				if (success)
				{
					ShowAchievements();
				}

				OnConnected = null;
			};
			GameCenterBinding.authenticateLocalPlayer();
		}
	}

	/// <summary>
	/// Scores and achievements are dropped, not queued, when no player is signed in;
	/// UnlockAchievement reports this through its return value.
	/// </summary>
	public static void ReportScore(string id, int score)
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.reportScore(score, id);
		}
	}

	public static bool UnlockAchievement(string id)
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.reportAchievement(id, 100f);
			return true;
		}
		return false;
	}
}
