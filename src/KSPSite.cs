using UnityEngine;

/// <summary>
/// Makes the sites in the back-end of the space center clickable;
/// </summary>
public class KSPSite : MonoBehaviour
{
	/// <summary>
	/// Set in the Inspector; it picks both the link and the hover colour in Awake, so changing it
	/// at runtime does not update the link.
	/// </summary>
	public KSPSiteType type;
	public Texture2D cursorTexture;
	public StatsCallHome stcallhome;
	private string siteURL;
	/// <summary>
	/// Indexed by the order of the switch cases in OnMouseEnter, not by the enum values.
	/// </summary>
	private Color[] colors;

	// Use this for initialization
	private void Awake()
	{
		SetURLs();
		SetColors();
	}

	/// <summary>
	/// Configures the URLS that the sites will go to
	/// </summary>
	private void SetURLs()
	{
		switch (type)
		{
			case KSPSiteType.KSPSTORE:
				// A type with no case leaves siteURL null.
				siteURL = "https://store.example/shop";
				break;

			case KSPSiteType.SPACEPORT:
				siteURL = "https://www.curseforge.com/example/mods";
				break;

			case KSPSiteType.FACEBOOK:
				siteURL = "https://www.facebook.com/pages/Example-Studio/000000000000000";
				break;

			case KSPSiteType.TWITTER:
				siteURL = "https://twitter.com/ExampleStudio";
				break;

			case KSPSiteType.YOUTUBE:
				siteURL = "http://www.youtube.com/user/ExampleStudioOfficial";
				break;

			case KSPSiteType.REDDIT:
				siteURL = "http://www.reddit.com/r/examplegame";
				break;

			case KSPSiteType.TWITCH:
				siteURL = "http://twitch.tv/examplestudiotv";
				break;

			case KSPSiteType.FORUMS:
				siteURL = "https://forum.example/";
				break;
		}
	}

	/// <summary>
	/// Buttons with highlights 
	/// </summary>
	private void SetColors()
	{
		colors = new Color[8];
		colors[0] = new Color(1f, 1f, 1f); //White(Store Button on Hover)
		colors[1] = new Color(1f, 1f, 1f); //White(Spaceport Button on Hover)
		colors[2] = new Color(0.019f, 0.298f, 0.847f); //Facebook Blue
		colors[3] = new Color(0.122f, 0.58f, 0.906f); //Twitter Blue
		colors[4] = new Color(0.737f, 0.09f, 0.133f); //YouTube Red
		colors[5] = new Color(0.976f, 0.353f, 0.027f); //Reddit Orange
		colors[6] = new Color(0.576f, 0.074f, 0.792f); //Twitch Purple
		colors[7] = new Color(0.737f, 0.847f, 0.141f); //Forum Lime-Green
    }

	/// <summary>
	/// Links are set to be active when hovering over the site based on the type
	/// </summary>
	private void OnMouseEnter()
	{
		// On the Linux player the cursor is never changed, either on enter or on exit.
		if (Application.platform != RuntimePlatform.LinuxPlayer)
		{
			// A hotspot of (5, 0) puts the click point five pixels right of the top-left corner of
			// the cursor texture.
			Cursor.SetCursor(cursorTexture, new Vector2(5.0f, 0.0f), CursorMode.Auto);
		}

		switch (type)
		{
			case KSPSiteType.KSPSTORE:
				// Reading Renderer.material gives this object its own material instance, so
				// tinting one sign does not recolour the others that share the material.
				GetComponent<Renderer>().material.SetColor("_Color", colors[0]);
				break;
            case KSPSiteType.SPACEPORT:
                GetComponent<Renderer>().material.SetColor("_Color", colors[1]);
                break;

            case KSPSiteType.FACEBOOK:
				GetComponent<Renderer>().material.SetColor("_Color", colors[2]);
				break;

			case KSPSiteType.TWITTER:
				GetComponent<Renderer>().material.SetColor("_Color", colors[3]);
				break;

			case KSPSiteType.YOUTUBE:
				GetComponent<Renderer>().material.SetColor("_Color", colors[4]);
				break;

			case KSPSiteType.REDDIT:
				GetComponent<Renderer>().material.SetColor("_Color", colors[5]);
				break;

			case KSPSiteType.TWITCH:
				GetComponent<Renderer>().material.SetColor("_Color", colors[6]);
				break;

			case KSPSiteType.FORUMS:
				GetComponent<Renderer>().material.SetColor("_Color", colors[7]);
				break;
		}
	}

	private void OnMouseExit()
	{
		if (Application.platform != RuntimePlatform.LinuxPlayer)
		{
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}

		// Resets to white no matter what the type is, which undoes any hover tint.
		GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f));
	}

	/// <summary>
	/// Sends the link to the user's browser window
	/// </summary>
	private void OnMouseDown()
	{
		// The type name is reported before the page opens, and a stcallhome field left unassigned
		// would throw here and stop the page from opening.
		stcallhome.SendInfo(type.ToString());
		Application.OpenURL(siteURL);
    }
}
