/*
 * A MonoSingleton component that declares no members of its own.
 */
using EatMe.PushNotification;
using BranoVex.Util;
using UnityEngine;

public class IOSPushNotificationService : EatMe.Scripts.Util.MonoSingleton<IOSPushNotificationService> {

}
