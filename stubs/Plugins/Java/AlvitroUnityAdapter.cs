// Stand-in for the Alvitro SDK's Java adapter com.zenvalor.alvitro.sdk.open.AlvitroUnityAdapter (a sign-in,
// billing and parental-gate service; not rebuilt). Sign-in succeeds; the account is not premium (the IAP push
// and every auth answer say so) unless a test's own call sets AnswerPremium; the parental lock is not passed.
// Replies go back by GameObject name and method name, a frame later, as the Java side's UnitySendMessage does.
using com.unity3d.player;
using UnityEngine;

namespace com.zenvalor.alvitro.sdk.open
{
    public class AlvitroUnityAdapter
    {
        public const int EVENT_CHECK_IAP = 100;

        static bool premium;

        // Only a test's own call makes the service answer premium (a paid account).
        public static void AnswerPremium(bool value)
        {
            premium = value;
        }

        static string AuthResult()
        {
            return "{\"result\":" + (premium ? 0 : 1) + "}";
        }

        public static void registerCallback(string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, "{\"code\":" + EVENT_CHECK_IAP + ",\"data\":" + AuthResult() + "}");
        }

        public static void login(string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName,
                "{\"errCode\":0,\"errMsg\":\"\",\"content\":{\"id\":1,\"gender\":0,\"type\":0,\"name\":\"player\"}}");
        }

        public static void auth(int type, string gameObjectName, string methodName)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, AuthResult());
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
