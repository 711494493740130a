/*
 * Posts to Facebook through the Unity SDK, but only when the user is logged in and the current
 * access token carries the publish_actions permission; otherwise both methods return without doing
 * anything. Text is shared as a link post pointing at Application.absoluteURL, and new Uri throws
 * if that value is not an absolute URI. Images are sent as form data to the me/photos Graph path,
 * and the callback only logs failures.
 */
using Facebook.Unity;
using UnityEngine;
using System.Linq;
using System;
using FB = Facebook.Unity.FB;

public class ShareFacebook
{

    public static void ShareText(string message)
    {
        // Because || short-circuits, the token's permissions are read only after the login check
        // passes.
        if (!FB.IsLoggedIn || !AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            return;
        }

        //Share the Url of the game
        FB.ShareLink(new Uri(Application.absoluteURL), //@ContentURL - link attached to this post
            "EatMe.io", //@ContentTitle - title of the post
            message); //@ContentDescription - description of the post
    }

    public static void ShareImage(byte[] imageBytes, string message)
    {
        if (!FB.IsLoggedIn || !AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            return;
        }

        var form = new WWWForm();
        // The bytes are always labelled screenshot.png in the form, whatever format they are in.
        form.AddBinaryData("image", imageBytes, "screenshot.png");
        form.AddField("message", message);
        // The request is asynchronous, and its result arrives later in ShareScreenShotCallBack.
        FB.API("me/photos", HttpMethod.POST, ShareScreenShotCallBack, form);
    }

    static void ShareScreenShotCallBack(IGraphResult result)
    {
        // Only an error is logged. Success produces no output.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Didn't succeeded");
        }
    }
}
