/*
 * Exposes the last-awakened component as instance, and treats notifications as accepted only
 * outside the editor when PlayerPrefs holds a device token key.
 */
using UnityEngine;

public class RSNotificationManager : MonoBehaviour
{
    public static RSNotificationManager instance;
    void Awake()
    {
        instance = this;
    }
    public void RegisterForNotifications ()
    {
        
    }

    public void ScheduleLocalNotifications () {
        
    }

    public bool NotificationsAccepted () {
        if(Application.isEditor) return false;
        return PlayerPrefs.HasKey("device_token_hex");
    }
}
