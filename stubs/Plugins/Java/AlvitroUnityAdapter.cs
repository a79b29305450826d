// Stand-in for the Alvitro SDK's Java adapter com.zenvalor.alvitro.sdk.open.AlvitroUnityAdapter (a sign-in,
// billing and parental-gate service; not rebuilt). Sign-in succeeds; the account is not premium (the IAP push
// and every auth answer say so); the parental lock is not passed.
// Replies go back by GameObject name and method name, a frame later, as the Java side's UnitySendMessage does.
using com.unity3d.player;
using UnityEngine;

namespace com.zenvalor.alvitro.sdk.open
{
    public class AlvitroUnityAdapter
    {
        public const int EVENT_CHECK_IAP = 100;

        // Not premium (0 would be a paid account).
        const string AuthResult = "{\"result\":1}";

        public static void registerCallback(string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, "{\"code\":" + EVENT_CHECK_IAP + ",\"data\":" + AuthResult + "}");
        }

        public static void login(string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName,
                "{\"errCode\":0,\"errMsg\":\"\",\"content\":{\"id\":1,\"gender\":0,\"type\":0,\"name\":\"player\"}}");
        }

        public static void auth(int type, string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, AuthResult);
        }

        public static void parentalLock(string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, "{\"code\":1}");
        }

        public static void show()
        {
            Debug.Log("[Alvitro] opens the parent screen");
        }

        public static void showMarket()
        {
            Debug.Log("[Alvitro] opens the market page");
        }

        public static void rate()
        {
            Debug.Log("[Alvitro] opens the rating page");
        }
    }
}
