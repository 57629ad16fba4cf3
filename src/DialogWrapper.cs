/*
 * Shows native alerts and passes the tapped button back to a callback as its index. The static
 * constructor subscribes once to the click event. Alert, Confirm and RatePopup each replace the
 * shared handler and button titles, so only the latest dialog's callback fires. Persisted counters
 * decide when a rating prompt appears.
 */
using System;
using UnityEngine;
using Spine;

public class DialogWrapper
{
    static Action<int> handler;
    static string[] buttons;

    static DialogWrapper()
    {
        EtceteraManager.alertButtonClickedEvent += HandlealertButtonClickedEvent;
    }


    public static void Alert(string title, string message, string button, Action<int> handler = null)
    {
        DialogWrapper.handler = handler;
        buttons = new string[]{button};
        EtceteraBinding.showAlertWithTitleMessageAndButtons(title, message, buttons);
    }

    public static void Confirm(string title, string message, string buttonYes, string buttonNo, Action<int> handler = null)
    {
        DialogWrapper.handler = handler;
        buttons = new string[]{buttonYes, buttonNo};
        EtceteraBinding.showAlertWithTitleMessageAndButtons(title, message, buttons);
    }

    static void HandlealertButtonClickedEvent(string obj)
    {
        // The plugin reports the button title, so the index is found by matching titles. With
        // repeated titles the first match wins, and a title that matches nothing calls no handler.
        for(int i = 0; i < buttons.Length; i++) if(buttons[i] == obj)
        {
            if(handler != null) handler(i);
            return;
        }
    }

    private static int? _rateCount;

    public static int rateCount
    {
        get {
            if(_rateCount == null) _rateCount = EncryptedPlayerPrefs.GetInt("rate_count", 0);
            return _rateCount.Value;
        }
        set {
            EncryptedPlayerPrefs.SetInt("rate_count", value);
            _rateCount = value;
        }
    }

    private static bool? _dontRate;

    public static bool dontRate
    {
        get {
            if(_dontRate == null) _dontRate = EncryptedPlayerPrefs.GetInt("dont_rate", 0) == 1;
            return _dontRate.Value;
        }
        set {
            EncryptedPlayerPrefs.SetInt("dont_rate", value ? 1 : 0);
            _dontRate = value;
        }
    }

    public static int rateCountToday
    {
        // The key holds the year and the day of year, so the count starts again from 0 on each new
        // day.
        get { return EncryptedPlayerPrefs.GetInt("rate_count_" + DateTime.Now.Year + "_" + DateTime.Now.DayOfYear, 0);}
        set { EncryptedPlayerPrefs.SetInt("rate_count_" + DateTime.Now.Year + "_" + DateTime.Now.DayOfYear, value);}
    }

    public static bool RatePopup()
    {
        if(dontRate) return false;
        if(BackBone.rated) return false;

        // Every call counts, and calls 1 to 49 never show the prompt. From 50 to 499 the daily
        // counter also rises, and the prompt shows only on the call where that counter reaches
        // exactly 15. Reaching 500 resets the total to 0 and shows the prompt.
        rateCount++;
        if(rateCount < 50) return false;
        rateCountToday++;
        if(rateCount < 500)
        {
            if(rateCountToday != 15) return false;
        }
        else rateCount = 0;

        // Index 0 rates the app, 2 stops later prompts, and 1 does nothing, following the button
        // order set below.
        handler = (int id) => {
            if(id == 0) BackBone.RateApp();
            if(id == 2) dontRate = true;
        };

        buttons = new string[]{BackBone.settings.rateOk, BackBone.settings.rateLater, BackBone.settings.rateDontShow};
        EtceteraBinding.showAlertWithTitleMessageAndButtons(BackBone.settings.rateTitle, BackBone.settings.rateDescription, buttons);
        return true;
    }
}
