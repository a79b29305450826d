/*
 * Wraps calls to the data server. SendCountPlay builds the play-count URL and posts one form
 * field, type, holding the integer as decimal text, so 3 is sent as "3". The call returns at once.
 * A success response is ignored, and a failure only writes the error code and message to the Unity
 * error log.
 */
using UnityEngine;
using System.Collections.Generic;

using ZennoVik.Utility;

namespace Utility
{
    /// <summary>
    /// データサーバーへのWebAPIを叩くための便利なUtility。
    /// </summary>
    public class API : ZennoVik.Utility.APIBase
    {
        //
        //
        // ◆ コンストラクタ

        public API()
        {
        }

        //
        //
        // ◆ メソッド

        /// <summary>
        /// 再生回数を記録する
        /// </summary>
        public static void SendCountPlay(int type)
        {
            string url = CreateURL(Constant.API_URI_COUNT_PLAY);

            ZennoVik.HTTP.OnSuccessDelegate onSuccess = delegate(string responseText,
                Dictionary<string, string> responseHeaders)
            {
                return;
            };

            ZennoVik.HTTP.OnFailureDelegate onFailure = delegate(ZennoVik.HTTP.ErrorCode errorCode,
                string errorMessage)
            {
                Debug.LogError("An error occured! [" + errorCode + ": " + errorMessage + "]");
            };

            
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("type", type.ToString());

            ZennoVik.HTTP.POST(url, parameters,
                onSuccess,
                null,
                onFailure
            );
        }
    }
}
