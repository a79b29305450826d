/*
 * Posts text messages and single attachments to Slack incoming-webhook URLs. Each call builds a
 * dictionary and serializes it to JSON with MiniJSON. It then sends that JSON as a form field
 * named payload through HTTP.POST, with no extra headers. The ToBuild and ToDeployGate helpers
 * read the URL from SlackSetting and fall back to a fixed URL when the setting is null or empty.
 * Replies are ignored and failures are only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

namespace ZennoVik
{
    /// <summary>
    /// Slack プラグインを実装したスクリプト
    /// https://slack.com/api/
    /// </summary>
    public class Slack
    {
        /// <summary>
        /// The success handlers ignore the response and the failure handlers log the error code and
        /// message, so callers never learn the outcome.
        /// </summary>
        private static HTTP.OnSuccessDelegate successOnPostMessage = delegate(string responseText, Dictionary<string, string> responseHeaderList) {return;};
        private static HTTP.OnFailureDelegate failureOnPostMessage = delegate(HTTP.ErrorCode errorCode, string errorMessage)
        {
            Debug.LogError(errorCode);
            Debug.LogError(errorMessage);
        };

        private static HTTP.OnSuccessDelegate successOnPostAttachment = delegate (string responseText, Dictionary<string, string> responseHeaderList) { return; };
        private static HTTP.OnFailureDelegate failureOnPostAttachment = delegate (HTTP.ErrorCode errorCode, string errorMessage)
        {
            Debug.LogError(errorCode);
            Debug.LogError(errorMessage);
        };

        /// <summary>
        /// メッセージをポストする
        /// </summary>
        /// <remarks>
        /// json = 'payload={"text": "これは伝えたいメッセージです"}'
        /// </remarks>
        public static void PostMessage(string url, string message)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            // Example: the message "done" is sent as the form field payload={"text":"done"}.
            args.Add("text", message);


            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("payload", Json.Serialize(args));
            HTTP.POST(url, payload, new Dictionary<string, string>(), successOnPostMessage, onProcessDelegate: null, onFailureDelegate: failureOnPostMessage);
        }

        public static void PostMessageToBuild(string message)
        {
            string url = ZennoVik.Setting.SlackSetting.instance.channelURLBuild;
            // A null or empty setting falls back to the fixed URL below.
            if (string.IsNullOrEmpty(url))
            {
                url = "https://hooks.slack.com/services/BUILD_WEBHOOK_PLACEHOLDER";
            }

            PostMessage(url, message);
        }

        public static void PostMessageToDeployGate(string message)
        {
            string url = ZennoVik.Setting.SlackSetting.instance.channelURLDeployGate;
            if (string.IsNullOrEmpty(url))
            {
                url = "https://hooks.slack.com/services/DEPLOYGATE_WEBHOOK_PLACEHOLDER";
            }
            PostMessage(url, message);
        }

        /// <summary>
        /// Empty strings and Color.clear mean "not set", and PostAttachment leaves such fields out
        /// of the JSON.
        /// </summary>
        public class Attachment
        {
            public string title = string.Empty;
            public string titleLink = string.Empty;
            public string text = string.Empty;
            public string preText = string.Empty;
            public string authorName = string.Empty;
            public string authorLink = string.Empty;
            public string fallback = string.Empty;
            public Color color = Color.clear;
        }

        public static void PostAttachment(string url, Attachment attachment)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();

            // Each field is sent under Slack's snake_case key, such as title_link or author_name.
            if (!string.IsNullOrEmpty(attachment.title))
            {
                args["title"] = attachment.title;
            }

            if (!string.IsNullOrEmpty(attachment.titleLink))
            {
                args["title_link"] = attachment.titleLink;
            }

            if (!string.IsNullOrEmpty(attachment.text))
            {
                args["text"] = attachment.text;
            }

            if (!string.IsNullOrEmpty(attachment.authorName))
            {
                args["author_name"] = attachment.authorName;
            }

            if (!string.IsNullOrEmpty(attachment.authorLink))
            {
                args["author_link"] = attachment.authorLink;
            }

            // Color.clear marks "no color", so fully transparent black cannot be sent; alpha is
            // never sent.
            if (Color.clear != attachment.color)
            {
                // Each channel is scaled to 0 to 255 and truncated. Example: r 1, g 0.5, b 0 gives
                // 255, 127, 0 and "#FF7F00".
                args["color"] = string.Format("#{0:X2}{1:X2}{2:X2}", (int)(attachment.color.r * 255), (int)(attachment.color.g * 255), (int)(attachment.color.b * 255));
            }

            if (!string.IsNullOrEmpty(attachment.preText))
            {
                args["pretext"] = attachment.preText;
            }

            if (!string.IsNullOrEmpty(attachment.fallback))
            {
                args["fallback"] = attachment.fallback;
            }

            // Slack reads an attachments array, and this one always holds a single element, args,
            // even when args is empty.
            Dictionary<string, List<Dictionary<string, string>>> attachments = new Dictionary<string, List<Dictionary<string, string>>>
            {
                {
                    "attachments",
                    new List<Dictionary<string, string>>
                    {
                        args
                    }
                }
            };

            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("payload", Json.Serialize(attachments));
            HTTP.POST(url, payload, new Dictionary<string, string>(), successOnPostAttachment, onProcessDelegate: null, onFailureDelegate: failureOnPostAttachment);
        }

        /// <summary>
        /// Uses the same build channel setting and fallback URL as PostMessageToBuild.
        /// </summary>
        public static void PostAttachmentToBuild(Attachment attachment)
        {
            string url = ZennoVik.Setting.SlackSetting.instance.channelURLBuild;
            if (string.IsNullOrEmpty(url))
            {
                url = "https://hooks.slack.com/services/BUILD_WEBHOOK_PLACEHOLDER";
            }
            PostAttachment(url, attachment);
        }
    }
}
