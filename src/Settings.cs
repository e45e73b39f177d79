/*
 * Acts as a settings button: while allowGoToSettings is true it shows the hover cursor outside the
 * Linux player and loads scene index 1 on click. Its texture is reset every frame from the flag,
 * so setting the public field from elsewhere disables it.
 */
using UnityEngine;

public class Settings : MonoBehaviour {


    public Texture2D cursorTexture;

    public Texture2D onTex, offTex;

    public bool allowGoToSettings;
    
	void Start () {
        allowGoToSettings = true;
	}
	
	void Update () {
        setTexture();
	}

    void OnMouseEnter() {
        if (allowGoToSettings)
            if (Application.platform != RuntimePlatform.LinuxPlayer)
                Cursor.SetCursor(cursorTexture, new Vector2(5, 0), CursorMode.Auto);
    }

    void OnMouseExit() {
        if (allowGoToSettings)
            if (Application.platform != RuntimePlatform.LinuxPlayer)
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void OnMouseDown() {
        if (allowGoToSettings)
            Application.LoadLevel(1);
    }

    void setTexture() {
        if (allowGoToSettings)
            GetComponent<Renderer> ().material.mainTexture = onTex;
        else
            GetComponent<Renderer> ().material.mainTexture = offTex;
    }
}
