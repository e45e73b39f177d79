/*
 * Shows a downloaded banner image, swaps the cursor while the pointer is over it, and opens a web
 * page when it is clicked.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class Banner : MonoBehaviour
{
    public Texture2D cursorTexture;
    String bannerImageURL = "https://game.example/launcher/banner.png";
    public String siteURL = "https://www.game.example/game/";
    public String buyKSPURL = "https://www.game.example/store/";

    // Use this for initialization
    private void Awake()
    {
        StartCoroutine(GetImage());
    }

    private IEnumerator GetImage()
    {
        WWW connection = new WWW(bannerImageURL);
        yield return connection;
        if (connection.error != null)
        {
            print(connection.error);
            yield break;
        }

        GetComponent<Renderer>().material.mainTexture = connection.texture;
    }

    private void OnMouseEnter()
    {
        // On Linux players the custom cursor is not set; elsewhere its hotspot is 5 pixels across
        // from the top-left corner.
        if (Application.platform != RuntimePlatform.LinuxPlayer)
        {
            Cursor.SetCursor(cursorTexture, new Vector2(5f, 0f), CursorMode.Auto);
        }
    }

    private void OnMouseExit()
    {
        if (Application.platform != RuntimePlatform.LinuxPlayer)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    void OnMouseDown()
    {
        bool isDemo = false;
        string buildPath;
        // On macOS the data folder is nested inside the app bundle, so buildID.txt is looked up
        // two levels above it; elsewhere it is one level above.
        if (Application.platform == RuntimePlatform.OSXPlayer)
	    {
	        buildPath = Path.Combine(Application.dataPath, "../../buildID.txt");
	    }
	    else
	    {
	        buildPath = Path.Combine(Application.dataPath, "../buildID.txt");
	    }

	    // A missing file, or no line containing "Branch: NewDemo", opens the site link; any
	    // matching line opens the store link instead.
	    if (File.Exists(buildPath))
        {
	        string[] allLines = File.ReadAllLines(buildPath);
	        foreach (string item in allLines)
	        {
	            if (item.Contains("Branch: NewDemo"))
	            {
	                isDemo = true;
	            }
	        }
        }
	    if (isDemo)
	    {
	        Application.OpenURL(buyKSPURL);
	        return;
	    }
        Application.OpenURL(siteURL);
    }
}
