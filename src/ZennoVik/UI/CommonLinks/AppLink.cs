/*
 * Loads a promotional app link and shows it as a banner or as an icon on a pedestal. Preparation
 * fails until type is changed from -1; Perform then requests the advertisement for that type when
 * online. A usable reply stores the destination URL, a failover URL and an image data URI, then
 * spawns the child that displays them, fades in and logs a view. Tapping the child calls Open,
 * which opens the URL only after the child lock is passed.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class AppLink : ZennoVik.Component.Rect, IBase
	{
		public		enum		Mode
		{
								Banner			= 1,
								Icon			= 2,
		}
		private		Mode		_mode;
		public		Mode		mode
		{
			get
			{
				return _mode;
			}

			set
			{
				if (_mode != value)
				{
					_mode = value;
				}
			}
		}

		private		Vector2		_imageSize		= Vector2.zero;
		public		Vector2		imageSize
		{
			get
			{
				return _imageSize;
			}

			set
			{
				if (_imageSize != value)
				{
					_imageSize = value;
				}
			}
		}

		/// <summary>
		/// -1 marks that no advertisement type was chosen yet; Prepare rejects it.
		/// </summary>
		private		int			_type			= -1;
		public		int			type
		{
			get
			{
				return _type;
			}

			set
			{
				if (_type != value)
				{
					_type = value;
				}
			}
		}

		private		string		_urlNormal		= string.Empty;
		public		string		urlNormal
		{
			get
			{
				return _urlNormal;
			}

			set
			{
				if (_urlNormal != value)
				{
					_urlNormal = value;
				}
			}
		}

		private		string		_urlFailover	= string.Empty;
		public		string		urlFailover
		{
			get
			{
				return _urlFailover;
			}

			set
			{
				if (_urlFailover != value)
				{
					_urlFailover = value;
				}
			}
		}

		private		string		_dataURI		= string.Empty;
		public		string		dataURI
		{
			get
			{
				return _dataURI;
			}

			set
			{
				if (_dataURI != value)
				{
					_dataURI = value;
				}
			}
		}

		// MARK - Initialization

		public override void Prepare()
		{
			// Preparation passes for any other value, for example type 3.
			prepareDelegate	+= () => type == -1 ? false : true;

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());

			LoadAdvertise();
		}

		public void LoadAdvertise()
		{
			// Failure does nothing, so without an advertisement no child is created and nothing is
			// shown.
			APIBase.OnFailureLoadAdvertise	onFailure	= () =>
														  {
														  };

			APIBase.OnSuccessLoadAdvertise	onSuccess	= (json) =>
														  {
																// A reply counts only with a positive found_count
																// and an application_link. A found_count of 0 or a
																// missing link runs onFailure instead.
																if (json != null &&
																	json["found_count"] != null &&
																	0L < (long)json["found_count"] &&
																	json["application_link"] != null)
																{
																	var applicationLink						= json["application_link"] as IDictionary;
																	if (applicationLink["destination_application_map"] != null)
																	{
																		var destinationApplicationMap		= applicationLink["destination_application_map"] as IDictionary;
																		if (destinationApplicationMap["code"] != null)
																		{
																			// Missing keys leave urlNormal and urlFailover at
																			// their previous values, which are empty by default.
																			urlNormal	= (string)destinationApplicationMap["code"];
																		}
																	}

																	if (applicationLink["failover_url"] != null)
																	{
																		urlFailover		= (string)applicationLink["failover_url"];
																	}

																	dataURI				= (string)applicationLink["image"];

																	// The child is created only after the fields above
																	// are set, because its preparation copies dataURI
																	// and imageSize from this object.
																	OnFinishLoadAdvertise();
																}
																else
																{
																	onFailure();
																}
															};

			// When offline the request is skipped and the failure path runs directly.
			if (HTTP.isConnected)
			{
				APIBase.GetAdvertise(onSuccess, onFailure, type);
			}
			else
			{
				onFailure();
			}
		}

		public void OnFinishLoadAdvertise()
		{
			// A mode that is neither Banner nor Icon creates no child but still fades in and logs.
			switch (mode)
			{
				case Mode.Banner:
				{
					var appLinkBanner							= this.Instantiate<AppLinkBanner>();
					appLinkBanner.appLink						= this;

					break;
				}

				case Mode.Icon:
				{
					var appLinkIconPedestal						= this.Instantiate<AppLinkIconPedestal>();
					appLinkIconPedestal.appLink					= this;

					break;
				}
			}

			// The 1 s wait comes before a 0.5 s fade.
			sequence.Init("FadeIn")
					.Wait(1f)
					.Add(() => FadeIn(0.5f))
					.Run();

			// The event name embeds type, for example type 3 gives "View:AppLink:3".
			FlurryManager.logEvent("View:AppLink:{0}".Sprintf(type));
		}

		public void Open()
		{
			// The "After" event and opening the URL run only inside the callback given to the
			// child lock, so they happen only once it is passed.
			FlurryManager.logEvent("Action:Tap:AppLink:{0}:Banner:Before".Sprintf(type));

			ZennoVik.Utility.UI.ChildLock(() =>
			{
				FlurryManager.logEvent("Action:Tap:AppLink:{0}:Banner:After".Sprintf(type));

				ZennoVik.Utility.Application.OpenURL(urlNormal, urlFailover);
			});
		}
	}
}
