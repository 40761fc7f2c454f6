/*
 * Calls methods on the Android activity through Unity's JNI bridge. Start calls initSDK_91 once,
 * and OnGUI draws buttons that call the init, platform-entry, login and asynchronous-purchase
 * methods on the same activity.
 */
using UnityEngine;

public class TestAndroid : MonoBehaviour {

    // Use this for initialization
	void Start () {
        // Each call fetches UnityPlayer.currentActivity again, and the using blocks dispose the
        // Java references afterwards. These methods must exist on the activity class or the call
        // fails at runtime.
        using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("initSDK_91");
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI(){
        if (GUI.Button(new Rect(50,50,100,50),"初始化")){
            using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("initSDK_91");
                }
            }
        }
        if (GUI.Button(new Rect(50,200,100,50),"社区")){
            using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("NdEnterPlatform");
                }
            }
        }
        if (GUI.Button(new Rect(50,100,100,50),"登陆")){
            using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("NdLogin");
                }
            }
        }
        if (GUI.Button(new Rect(50,150,100,50),"异步购买")){
            using (AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The arguments go over in order as two strings, two doubles, an int and a
                    // string, so the Java method must take exactly those types.
                    jo.Call("buyAsync","10001","60钻石",0.01,6d,1,"1_0");
                }
            }
        }
    }
}
