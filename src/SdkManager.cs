/*
 * Lazily created singleton that survives scene loads and forwards login, auto-login and exit
 * requests as static calls on the Android class named by ANDROID_CLASS.
 */
using UnityEngine;

public class SdkManager : MonoBehaviour {

    public static string ANDROID_CLASS = "org.SdkHelper";
    public static string AUTO_LOGIN_EVENT = "AutoLogin";
    public static string LOGIN_EVENT = "Login";
    public static string EXIT_EVENT = "Exit";

    static SdkManager g_sdk;
	/// <summary>
	/// The first call builds a new game object that holds this component, and later calls return
	/// that same instance.
	/// </summary>
	public static SdkManager GetIns()
    { 
        if (g_sdk == null)
        {
            g_sdk = new GameObject("SdkManager").AddComponent<SdkManager>();
        }
        return g_sdk;
    }

	void Awake()
	{
		// Kept across scene loads so the static reference stays valid after a scene change.
		DontDestroyOnLoad(this.gameObject);
	}

    public void SdkAutoLogin()
    {
        SDKCall(AUTO_LOGIN_EVENT);
    }

    public void SdkLogin()
    {
        SDKCall(LOGIN_EVENT);
    }

    public void SdkExit()
    {
        SDKCall(EXIT_EVENT);
    }

    /// <summary>
    /// funcstr names a static Java method that receives args; the Windows editor returns at once,
    /// and any other platform except Android does nothing.
    /// </summary>
    public void SDKCall(string funcstr, params object[] args)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // The using block disposes the Java class handle after the single call.
            using(AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic(funcstr, args);
            }
        }
    }
}
