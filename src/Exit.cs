/*
 * Keeps a single persistent exit object across scene loads, swaps the cursor while the mouse is
 * over it, and quits the application when it is clicked.
 */
using UnityEngine;

public class Exit : MonoBehaviour {

    public Texture2D cursorTexture;

	void Awake () {
	    if(GameObject.FindGameObjectsWithTag("Exit").Length > 1)
        { Destroy(this.gameObject); }
        DontDestroyOnLoad(this.gameObject);
	}

    void OnMouseEnter()
    {
        // The hotspot (5,0) puts the click point five pixels right of the texture's top-left
        // corner.
        Cursor.SetCursor(cursorTexture, new Vector2(5,0), CursorMode.Auto);
    }

    void OnMouseExit()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void OnMouseDown()
    {
        QuitLauncher();
    }

    private void QuitLauncher()
    {
        Application.Quit();
    }
}
