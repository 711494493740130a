/*
 * Posts a Facebook Open Graph action for a configured story. Stories are looked up by type in a
 * serialised list; the matching story's object type names the parameter whose value is urlPrefix
 * plus the story url, and the action name completes the "me/eatme-io:" endpoint. Nothing is posted
 * unless the user is logged in, and the result is only logged.
 */
using System.Collections.Generic;

using Facebook.Unity;
using System.Linq;
using EatMe.Scripts.Util;
using System;
using BranoVex.Util;

/// <summary>
/// Serialisable config entry mapping a story type to the action, object and url used when posting.
/// </summary>
[Serializable]
public class OpenGraphStory
{
    public OpenGraphStoryType ogType;
    public OpenGraphService.OpenGraphActionType ogAction;
    public OpenGraphService.OpenGraphObjectType ogObject;
    public string url;
}


public class OpenGraphService : MonoSingleton<OpenGraphService>
{
    public string urlPrefix;

    public List<OpenGraphStory> OpenGraphStoryList = new List<OpenGraphStory>();

    public enum OpenGraphActionType
    {
        start,
        unlock
    }

    public enum OpenGraphObjectType
    {
        game,
        fish
    }

    public void ShareOpenGraphStory(OpenGraphStoryType storyType)
    {
        OpenGraphStory storyObject =
            OpenGraphStoryList.First(x => x.ogType == storyType);

        if (storyObject == null)
        {
            Debug.Log("Story Object is null....!");
            return;
        }

        var shareObject = new Dictionary<string, string>();
        // The enum name (game or fish) becomes the parameter key, e.g. ogObject fish gives the key
        // "fish".
        shareObject[storyObject.ogObject.ToString()] = urlPrefix + string.Empty + storyObject.url;

        if (FB.IsLoggedIn)
        {
            // For action unlock the path is "me/eatme-io:unlock", posted with the object url as
            // its parameter.
            FB.API("me/" + string.Format("eatme-io:{0}", storyObject.ogAction.ToString()), HttpMethod.POST,
                (response) =>
                {
                    if (response.Error == null)
                    {
                        Debug.Log("FB Published OG " + storyObject.ogAction + " Response : " + response.RawResult);
                    }
                    else
                    {
                        Debug.Log("FB Error while publishing OG " + storyObject.ogAction + " error : " + response.Error);
                    }
                }, shareObject);
        }
    }
}
