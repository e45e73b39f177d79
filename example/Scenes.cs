using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The launcher's two scenes, as the engine would load them: scene 0 is the launcher, scene 1 the
/// settings screens. Every field that the scripts leave to the inspector is filled here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set by Program or by the tests before scene 0 loads.
    /// </summary>
    public static string newsURL = "";

    public static void Launcher()
    {
        Make("Window", typeof(WindowManager), typeof(WindowMan));
        // Make takes no tag, so tags are set right after it, before any frame runs.
        Make("Background", typeof(Background), typeof(CFGFileOperator), typeof(Renderer)).tag = "Logic";
        Make("Banner", typeof(Banner), typeof(Renderer));
        Make("News", typeof(News)).GetComponent<News>().newsURL = newsURL;
        // Three posts, each with Date, Title and Body children. The tests find these by post name,
        // then child name.
        for (int i = 1; i <= 3; i++)
        {
            Transform post = Make("NewsPost" + i, typeof(NewsPost)).transform;
            foreach (string label in new[] { "Date", "Title", "Body" })
            {
                Make(label, typeof(TextMesh)).transform.SetParent(post);
            }
        }
        StatsCallHome stats = Make("Stats", typeof(StatsCallHome)).GetComponent<StatsCallHome>();
        // One site per enum value, named after it. This is how an object such as "FORUMS" exists
        // to be clicked.
        foreach (KSPSiteType type in Enum.GetValues<KSPSiteType>())
        {
            KSPSite site = Make(type.ToString(), typeof(KSPSite), typeof(Renderer)).GetComponent<KSPSite>();
            site.type = type;
            site.stcallhome = stats;
        }
        Play play = Make("Play", typeof(Play), typeof(Renderer)).GetComponent<Play>();
        GameObject update = Make("Update", typeof(UpdateKSP), typeof(Renderer));
        update.tag = "Update";
        UpdateKSP updater = update.GetComponent<UpdateKSP>();
        updater.startGame = play;
        // The updater's "Check" object. The tests treat its disappearance as the end of the
        // patcher check or download.
        updater.check = Make("Check", typeof(TextMesh));
        updater.checktext = updater.check.GetComponent<TextMesh>();
        updater.versionText = Make("Version", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
        updater.setting = Make("Settings", typeof(Settings), typeof(Renderer)).GetComponent<Settings>();
        Make("Exit", typeof(Exit)).tag = "Exit";
        Make("AdvSettings", typeof(AdvancedSettings)).tag = "SettingsObj";
    }

    public static void Settings()
    {
        SettingsUI ui = Make("SettingsUI", typeof(SettingsUI)).GetComponent<SettingsUI>();
        GameObject graphics = Make("GraphicsObjs", typeof(GraphicsScreen), typeof(GraphicsProfiles));
        GraphicsProfiles profiles = graphics.GetComponent<GraphicsProfiles>();
        // A Transform is not filled by Make, so the dropdown object is made and assigned here.
        profiles.profileDropDown = Make("ProfileDropDown").transform;
        profiles.profileDropDown.SetParent(graphics.transform);
        // Make already gave these buttons objects as children of GraphicsObjs. Moving them under
        // ProfileDropDown ties them to it, and the tests expect none of them to be found until the
        // dropdown is opened.
        foreach (UIButton button in new[] { profiles.minButton, profiles.lowButton, profiles.normButton, profiles.highButton, profiles.maxButton })
        {
            button.transform.SetParent(profiles.profileDropDown);
        }
        // Profiles and the settings UI must share one GraphicsScreen.
        profiles.gs = ui.gs = graphics.GetComponent<GraphicsScreen>();
        ui.graphicsObjs = graphics.transform;
        GameObject audio = Make("AudioObjs", typeof(AudioScreen));
        ui.audioObjs = audio.transform;
        ui.ass = audio.GetComponent<AudioScreen>();
        GameObject advanced = Make("AdvancedObjs", typeof(AdvancedScreen));
        ui.advancedObjs = advanced.transform;
        ui.adv = advanced.GetComponent<AdvancedScreen>();
    }

    /// <summary>
    /// An object with these components; each of their empty texture fields gets a texture, and each
    /// empty EZ GUI field a child object with that control, named after the field.
    /// </summary>
    static GameObject Make(string name, params Type[] types)
    {
        GameObject go = new GameObject(name);
        foreach (Type type in types)
        {
            Component component = go.AddComponent(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Fields the component already set, in its initializer or otherwise, are kept.
                if (field.GetValue(component) != null)
                {
                    continue;
                }
                if (field.FieldType == typeof(Texture2D))
                {
                    // The texture is named after the field. This is what the tests read back, e.g.
                    // "playOn".
                    field.SetValue(component, new Texture2D(field.Name));
                }
                else if (typeof(IUIObject).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(SpriteText))
                {
                    GameObject control = new GameObject(field.Name);
                    control.transform.SetParent(go.transform);
                    // The child takes the field's name, so GameObject.Find and clicks can reach
                    // the control by that name.
                    field.SetValue(component, control.AddComponent(field.FieldType));
                }
            }
        }
        return go;
    }
}
