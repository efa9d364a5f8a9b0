/*
 * Works out which store build is running from the Android package name, once per process, and
 * caches the result in static fields. DetermineType checks substring markers in order, and the
 * first match wins. A name matching none of them falls to the final type.
 */
using UnityEngine;

public class Sku {
  public enum Type {
    GooglePlay=0,
    Amazon=1,
    IOS =2,
		AmazonFTU=3,
		International=4
  }
  // Base store name
  static Type type = Type.GooglePlay;
  static bool determined = false;

  public static Type GetRuntimeType() {
    if (!determined) {
      HandleInitialization();
    }
    return type;
  }

  private static void HandleInitialization() {
    type = DetermineType();
    determined = true;
  }

  public static Type DetermineType() {
    string appId = GetAppBundleIdentifier(); 
		if (appId.ToLower().Contains("gameloft")) {
			return Type.International;
		} else if (appId.Contains("_goo")) {
			return Type.GooglePlay;
		} else if (appId.ToLower().Contains("ftu")) {
			return Type.AmazonFTU;
		} else {
			return Type.Amazon;
		}
  }

	/// <summary>
	/// True for three of the five types: the first-marker type, the ftu type and the fallback type.
	/// </summary>
	public static bool IsUnlocked() {
		return GetRuntimeType() == Type.Amazon || GetRuntimeType() == Type.AmazonFTU || GetRuntimeType() == Type.International;
	}

	/// <summary>
	/// Off Android an error is logged and an empty identifier is returned.
	/// </summary>
	private static string GetAppBundleIdentifier() {
    if (Application.platform == RuntimePlatform.Android) {
      using (AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Reads the package name from Unity's current Android activity.
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        string bid = activity.Call<string>("getPackageName");
        return bid;
      }
    } else {
      Debug.LogError("failed to generate bundle id");
      return string.Empty;
    }
  }
}
