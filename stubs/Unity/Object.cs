// Stand-in for the Unity engine: objects, components and the messages that the engine sends
// them. Only what the launcher's scripts use is here; Player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Deferred to the end of the frame: a GameObject goes with its children, a component alone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Player.destroying.Add(obj);
        }

        /// <summary>
        /// The object, or a component's object, survives LoadLevel.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.kept = true;
        }

        /// <summary>
        /// The live, active objects or components of that type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return Player.objects.Where(go => go.activeInHierarchy).Cast<T>().ToArray();
            }
            return Player.components.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool kept;
        private bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Player.objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Active when it and every parent are active.
        /// </summary>
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A component added while a scene is built gets Awake once the builder returns, any other
        /// at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Player.components.Add(component);
            if (Player.building)
            {
                Player.awaking.Add(component);
            }
            else
            {
                Player.Send(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first live, active object of that name, in creation order.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Player.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Player.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool started;
        internal bool destroyed;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position;

        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            if (this.parent != null)
            {
                this.parent.children.Remove(this);
            }
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        /// <summary>
        /// The child transforms, in order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Runs the coroutine at once up to its first yield; Player resumes it.
        /// </summary>
        public object StartCoroutine(IEnumerator routine)
        {
            Player.Resume(new Player.Routine { owner = this, body = routine });
            return routine;
        }

        public object StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Player.Method(GetType(), methodName, 0).Invoke(this, null));
        }
    }

    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class Material
    {
        public Texture2D mainTexture;
        public Color color;

        /// <summary>
        /// "_Color" is the material's main colour, the only one the scripts set.
        /// </summary>
        public void SetColor(string name, Color value)
        {
            color = value;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name)
        {
            this.name = name;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
