/*
 * Loads the advertisement picture: Prepare attaches a RemoteImage with the API address, a type
 * parameter and three callbacks. The parse callback reads application_link from the JSON reply,
 * attaches a URLOpener built from it and hands back the image address. The success callback slides
 * the parent Advertise in, and the error callback destroys that parent, so no empty ad slot
 * remains.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using global::ZennoVik.Behaviour;

namespace ZennoVik.UI.Menu
{
    public class AdvertiseImage : global::ZennoVik.Component.Texture, IBase
    {
        const string ADVERTISE_TYPE_CODE = "10003";

        public AdvertiseImage()
        {

        }

        override public void Prepare()
        {

            prepareDelegate += delegate()
            {
                // ADVERTISE_TYPE_CODE goes out as the only request parameter, named type.
                RemoteImage.AddComponentTo(this, HTTP.CreateURLForAPI("/{locale}/common/get/application/link", "service.example", HTTP.Protocol.HTTPS),
                                           new Dictionary<string, string>{
						{"type", ADVERTISE_TYPE_CODE}
					},
                                           new RemoteImage.ParseAPIResultDelegate(delegate(System.Collections.IDictionary json)
                {
                    System.Collections.IDictionary applicationLink = json["application_link"] as System.Collections.IDictionary;

                    // Without an application_link object the callback returns an empty string and
                    // attaches no URLOpener.
                    if (applicationLink != null)
                    {
                        // Both values default to empty, so a reply missing the map, its code or
                        // failover_url still produces an opener, with the missing parts left
                        // empty.
                        string destinationApplicationCode = string.Empty;
                        string failoverURL = string.Empty;

                        if (applicationLink["destination_application_map"] != null)
                        {
                            System.Collections.IDictionary destinationApplicationMap = applicationLink["destination_application_map"] as System.Collections.IDictionary;
                            if (destinationApplicationMap["code"] != null)
                            {
                                destinationApplicationCode = (string)destinationApplicationMap["code"];
                            }
                        }

                        if (applicationLink["failover_url"] != null)
                        {
                            failoverURL = (string)applicationLink["failover_url"];
                        }

                        URLOpener.AddComponentTo(this, destinationApplicationCode, failoverURL, true, true);

                        // Yields null if image is missing or not a string, because of the as cast.
                        return applicationLink["image"] as string;
                    }

                    return string.Empty;

                }), delegate()
                {
                    // Runs after the image has loaded; the parent Advertise is looked up at that
                    // moment rather than stored.
                    base.gameObject.GetComponentInParent<Advertise>().Show();
                }, delegate(HTTP.ErrorCode errorCode, string errorMessage)
                {
                    // Destroying the Advertise object also removes its airship and frame children
                    // along with this image.
                    if (null != base.gameObject.GetComponentInParent<Advertise>())
                    {
                        UnityEngine.Object.Destroy(base.gameObject.GetComponentInParent<Advertise>().gameObject);
                    }
                });

                return true;
            };

            base.Prepare();
        }

        override public IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());
        }

    }
}
