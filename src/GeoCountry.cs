/*
 * Asks a geolocation web service for the player's country once, when the object starts, and copies
 * it into GameConstants.Instance.UserLocation; a failed request is only logged.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class GeoCountry : MonoBehaviour {
    JSONNode geoResult;  

	// Use this for initialization
	void Start () {
       StartCoroutine(GetCountry());    
	}

    IEnumerator GetCountry()
    {
        WWW hs_post = new WWW("http://ip-api.com/json/");
        yield return hs_post;
        if (hs_post.error == null)
        {
            geoResult = JSON.Parse(hs_post.text);
            // Value is the plain string of the "country" field; the copy is skipped when
            // GameConstants has no instance yet, and on error UserLocation is left as it was.
            if (GameConstants.Instance != null) GameConstants.Instance.UserLocation = geoResult["country"].Value;
            
            Debug.Log("Location : " + geoResult["country"].ToString());
        }
        else
        {
            Debug.Log("There was an error getting country: " + hs_post.error);
        }
        hs_post.Dispose();
    }
}
