/*
 * Serializable shapes that JsonUtility fills from the bridge's JSON replies. Fields missing from
 * the JSON keep their initial values. So the -1 defaults make a reply without errCode or result
 * count as failure, while AlvitroParentalLockResult.code defaults to 0 and a reply without it
 * counts as success.
 */
using System;

namespace ValraDex
{
    [Serializable]
    public class AlvitroEvent<T>
    {
        public T data;

        public static AlvitroEvent<T> CreateFromJson(string jsonStr)
        {
            return UnityEngine.JsonUtility.FromJson<AlvitroEvent<T>>(jsonStr);
        }
    }

    [Serializable]
    public class AlvitroEventCode
    {
        /// <summary>
        /// AlvitroHelper acts only on messages carrying this code and ignores all others.
        /// </summary>
        public const int EVENT_CHECK_IAP = 100;

        /// <summary>
        /// Read first from every SDK-initiated message to choose how the rest is parsed.
        /// </summary>
        public int code = 0;

        public static AlvitroEventCode CreateFromJson(string jsonStr)
        {
            return UnityEngine.JsonUtility.FromJson<AlvitroEventCode>(jsonStr);
        }
    }

    [Serializable]
    public class AlvitroObject<T>
    {
        public const int NO_ERR = 0;
        public const int ERR_LOGIN_FAILED = 1001;
        public const int ERR_LOGIN_CANCELED = 1002;
        public const int ERR_EXCEPTION = 10000;
        public const int ERR_UNKNOWN = 10001;

        /// <summary>
        /// -1 matches none of the constants, so a reply lacking errCode makes Success return false.
        /// </summary>
        public int errCode = -1;
        public string errMsg;
        /// <summary>
        /// Login handling reads only Success, not this payload.
        /// </summary>
        public T content;

        public static AlvitroObject<T> CreateFromJson(string jsonStr)
        {
            return UnityEngine.JsonUtility.FromJson<AlvitroObject<T>>(jsonStr);
        }

        public bool Success()
        {
            return errCode == NO_ERR;
        }
    }

    [Serializable]
    public class AlvitroUser
    {
        public int id;
        public int gender;
        public int type;
        public string name;
    }

    [Serializable]
    public class AlvitroAuthResult
    {
        /// <summary>
        /// For example, {"result":0} makes IsPremium true, while {"result":1} or {} makes it false.
        /// </summary>
        public int result = -1;	// 0 -> premium ok

        public static AlvitroAuthResult CreateFromJson(string jsonStr)
        {
            return UnityEngine.JsonUtility.FromJson<AlvitroAuthResult>(jsonStr);
        }

        public bool IsPremium()
        {
            return result == 0;
        }
    }

    [Serializable]
    public class AlvitroParentalLockResult
    {
        public const int RESULT_OK = 0;

        /// <summary>
        /// Defaults to 0, which equals RESULT_OK.
        /// </summary>
        public int code;

        public static AlvitroParentalLockResult CreateFromJson(string jsonStr)
        {
            return UnityEngine.JsonUtility.FromJson<AlvitroParentalLockResult>(jsonStr);
        }

        public bool Success()
        {
            return code == RESULT_OK;
        }
    }
}
