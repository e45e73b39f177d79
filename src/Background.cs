/*
 * Downloads the launcher background image with WWW and applies it as the main texture of this
 * object's renderer, keeping the object across scene loads. On a download error it prints the
 * error and leaves the texture unchanged.
 */
using System;
using System.Collections;
using UnityEngine;

public class Background : MonoBehaviour
{
    private String backgroundImageURL = "https://game.example/launcher/background.jpg";

    private void Awake()
    {
        if (GameObject.FindGameObjectsWithTag("Logic").Length > 1)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);
        StartCoroutine(GetImage());
    }


    private IEnumerator GetImage()
    {
        WWW connection = new WWW(backgroundImageURL);
        yield return connection;
        if (connection.error != null)
        {
            print(connection.error);
            yield break;
        }

        GetComponent<Renderer>().material.mainTexture = connection.texture;
    }
}
