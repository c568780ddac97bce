/*
 * Writes one key-value pair to the player's PlayFab user data as soon as it is constructed, with
 * private or public permission. A failed write is retried while the device is online. Only the key
 * finalDefaultData reports its outcome through the callback, and a successful write clears the
 * stored fields.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;
using System;


public class EventBody
{
    public string key;
    public object value;

    public EventBody(string key, object value)
    {
        this.key = key;
        this.value = value;
    }
}
public class UpdateUserData
{
    string key;
    string value;
    bool isPrivate;
    System.Action<bool> callback;
    /// <summary>
    /// Starting at 3, a run of online failures gives one first attempt and three retries: the count
    /// goes 2, 1 and 0 with a retry each time, then -1 stops.
    /// </summary>
    int updateUserDataRetryCount = 3;
    public UpdateUserData(string key, string value, bool isPrivate, System.Action<bool> callback = null)
    {
        this.key = key;
        this.value = value;
        this.isPrivate = isPrivate;
        this.callback = callback;
        PushData();
    }

    public void PushData()
    {
        
        Debug.Log("UpdateUserData key " + key + " value " + value);
        PlayFab.ClientModels.UpdateUserDataRequest request = new PlayFab.ClientModels.UpdateUserDataRequest();
        request.Data = new Dictionary<string, string>() {
                        {key, value}
                    };

        request.Permission = isPrivate ? PlayFab.ClientModels.UserDataPermission.Private : PlayFab.ClientModels.UserDataPermission.Public;
        PlayFabClientAPI.UpdateUserData(request, result =>
        {
            updateUserDataRetryCount = 3;
            if (key == "finalDefaultData")
                if (callback != null)
                    callback(true);


            Dispose();

        }, error =>
        {

            Debug.Log("Got error setting user data " + error.Error);

            // For finalDefaultData, callback(false) runs on every failed attempt, so a caller may
            // see false more than once before a later true.
            if (key == "finalDefaultData")
                if (callback != null)
                    callback(false);

            // Offline failures are not retried and leave the count unchanged.
            if (Game.isConnectedToInternet)
            {
                updateUserDataRetryCount--;
                if (updateUserDataRetryCount >= 0)
                PushData();
            }
        });

    }
    void Dispose()
    {
        Debug.Log("UpdateUserData Dispose");
        key = String.Empty;
        value = String.Empty;
        callback = null;
        GC.SuppressFinalize(this);
    }

}
