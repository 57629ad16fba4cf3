// Stand-ins for the iOS plug-ins: StoreKit (billing: it answers unpaid unless a test makes it pay),
// Etcetera (alerts and activity views, logged; a tap is raised by hand), Game Center (sign-in,
// views and reports, logged) and iOS_PostToServices (sharing, logged).
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitProduct { }

public class StoreKitTransaction
{
    public string productIdentifier;
}

public static class StoreKitManager
{
    public static Action<List<StoreKitProduct>> productListReceivedEvent;
    public static Action<string> productListRequestFailedEvent;
    public static Action<StoreKitTransaction> purchaseSuccessfulEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<string> purchaseCancelledEvent;
    public static Action<string> restoreTransactionsFailedEvent;
    public static Action restoreTransactionsFinishedEvent;
}

public static class StoreKitBinding
{
    // Set only by a test: the store then takes payment.
    public static bool pays;
    static List<string> paid = new List<string>();

    /// <summary>
    /// Only logs here: neither product list event is ever raised, while the real plug-in raises one
    /// when the store answers.
    /// </summary>
    public static void requestProductData(string[] products) { Debug.Log("StoreKit: asked for " + string.Join(", ", products)); }

    /// <summary>
    /// The quantity is ignored here.
    /// </summary>
    public static void purchaseProduct(string product, int quantity)
    {
        if(!pays)
        {
            StoreKitManager.purchaseFailedEvent("not paid");
            return;
        }
        paid.Add(product);
        StoreKitManager.purchaseSuccessfulEvent(new StoreKitTransaction { productIdentifier = product });
    }

    public static void restoreCompletedTransactions()
    {
        foreach(string product in paid) StoreKitManager.purchaseSuccessfulEvent(new StoreKitTransaction { productIdentifier = product });
        StoreKitManager.restoreTransactionsFinishedEvent();
    }
}

public static class EtceteraManager
{
    public static Action<string> alertButtonClickedEvent;
}

public static class EtceteraBinding
{
    public static void showAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
    {
        Debug.Log("alert: " + title + ": " + message + " [" + string.Join("] [", buttons) + "]");
    }

    public static void showBezelActivityViewWithLabel(string label) { Debug.Log("activity: " + label); }
    public static void showActivityView() { Debug.Log("activity"); }
    public static void hideActivityView() { Debug.Log("activity hidden"); }
}

public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }
public enum GameCenterViewControllerState { Default, Leaderboards, Achievements }

public static class GameCenterManager
{
    public static Action playerAuthenticatedEvent;
    public static Action<string> playerFailedToAuthenticateEvent;
}

public static class GameCenterBinding
{
    // Set only by a test: the sign-in then fails.
    public static bool signInFails;
    static bool signedIn;

    public static void authenticateLocalPlayer()
    {
        signedIn = !signInFails;
        Debug.Log(signedIn ? "Game Center: player signed in" : "Game Center: sign-in failed");
        if(signedIn && GameCenterManager.playerAuthenticatedEvent != null) GameCenterManager.playerAuthenticatedEvent();
        if(!signedIn && GameCenterManager.playerFailedToAuthenticateEvent != null) GameCenterManager.playerFailedToAuthenticateEvent("failed");
    }

    public static bool isPlayerAuthenticated() { return signedIn; }
    /// <summary>
    /// Empty here; the real binding turns on Game Center's completion banners.
    /// </summary>
    public static void showCompletionBannerForAchievements() { }
    public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope scope, string id) { Debug.Log("Game Center: leaderboard " + id); }
    public static void showGameCenterViewController(GameCenterViewControllerState state) { Debug.Log("Game Center: " + state); }
    public static void showAchievements() { Debug.Log("Game Center: achievements"); }
    public static void reportScore(long score, string id) { Debug.Log("Game Center: score " + score + " on " + id); }
    public static void reportAchievement(string id, float percent) { Debug.Log("Game Center: achievement " + id + " " + percent + "%"); }
}

public static class iOS_PostToServices
{
    public static void Tweet(string text, string url, Texture2D image)
    {
        Debug.Log("tweet: " + text + " " + url + " with a " + image.width + "x" + image.height + " image");
    }
}
