// Stand-in for the Unity engine: the application, the display, the system and the plain value
// types that the launcher's scripts use. There is no window, cursor or browser here.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        LinuxPlayer
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Application
    {
        internal static string data;

        /// <summary>
        /// The player of the OS this runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// The folder given to Player.Reset, else Launcher_Data in the current directory; created
        /// when missing.
        /// </summary>
        public static string dataPath
        {
            get
            {
                data = data ?? Path.Combine(Directory.GetCurrentDirectory(), "Launcher_Data");
                Directory.CreateDirectory(data);
                return data;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Sends OnApplicationQuit to every live component; unless one calls CancelQuit, the player
        /// stops after this frame.
        /// </summary>
        public static void Quit()
        {
            Player.Quit();
        }

        public static void CancelQuit()
        {
            Player.quitCancelled = true;
        }

        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Player.levelToLoad = index;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The stand-in display's modes, ascending.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 } };
                Resolution[] modes = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < modes.Length; i++)
                {
                    modes[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
                }
                return modes;
            }
        }

        public static Resolution currentResolution
        {
            get { return resolutions[resolutions.Length - 1]; }
        }

        /// <summary>
        /// There is no window here: the display keeps its size and prints the one asked for.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Console.WriteLine("SetResolution: " + width + " x " + height);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString()
        {
            return width + " x " + height;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        /// <summary>
        /// Stable for the machine.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// There is no cursor here.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
