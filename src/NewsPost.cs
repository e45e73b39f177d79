/*
 * Holds one news entry's date, link, title and body, filled in through the setters, and writes
 * them into child TextMesh objects when DrawNewsPost is called, so the setters must run first.
 * Hovering swaps the cursor outside the Linux player, and clicking opens the stored link.
 */
using UnityEngine;

public class NewsPost : MonoBehaviour {

    string date;
    string link;
    string title;
    string body;

    public Texture2D cursorTexture;
    
	/// <summary>
	/// Matches children by exact GameObject name, and leaves any child named other than Date, Title
	/// or Body untouched. Each matched child needs a TextMesh component.
	/// </summary>
	public void DrawNewsPost () {
	
        foreach (Transform item in transform) {
	        switch (item.gameObject.name)
	        {
	            case ("Date"):
                    item.GetComponent<TextMesh>().text = date + " -";
	                break;

	            case ("Title"):
                    item.GetComponent<TextMesh>().text = title;
	                break;
                
                case ("Body"):
                    item.GetComponent<TextMesh>().text = body;
                    break;

                default:
                    break;
             }
        }

	}

    void OnMouseEnter() {
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(cursorTexture, new Vector2(5, 0), CursorMode.Auto);
    }

    void OnMouseExit() {
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void OnMouseDown() {
        Application.OpenURL(link);
    }

    public void setDate(string date) {
        this.date = date;
    }

    public void setLink(string link) {
        this.link = link;
    }

    public void setTitle(string title) {
        this.title = title;
    }

    public void setBody(string body) {
        this.body = body;
    }
}
