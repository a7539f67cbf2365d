/*
 * Creates GameObjects for the scene builders. Object names an object, optionally parents it and
 * sets it active or inactive; every other helper goes through it and then adds and fills one UI or
 * rendering component, loading sprites from Resources by path.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire.Host
{
    // Small builders for the scenes: a GameObject under a parent with the components a scene file gave it.
    public static class Build
    {
        public static GameObject Object(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // The one-argument SetParent keeps the world position, so a new object stays at
                // the world origin under any parent.
                go.transform.SetParent(parent);
            }
            go.SetActive(active);
            return go;
        }
        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            // The object is parented and activated or deactivated before the component is added,
            // so a component on an inactive object is not woken until the object is activated.
            return Object(name, parent, active).AddComponent<T>();
        }
        public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }
        public static Image Image(string name, Transform parent, string sprite = null)
        {
            Image i = Add<Image>(name, parent);
            // A null path leaves the sprite empty, and so does a path with no asset behind it.
            i.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
            return i;
        }
        public static SpriteRenderer Sprite(string name, Transform parent, string sprite = null)
        {
            SpriteRenderer r = Add<SpriteRenderer>(name, parent);
            r.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
            return r;
        }
        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            GameObject go = Object(name, parent);
            // Every button gets an Image, which is where HostScreen.Print reads a button's sprite.
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }
        public static GameObject Window(string name, Transform parent = null)
        {
            GameObject go = Object(name, parent, false);
            go.AddComponent<Window>();
            return go;
        }
    }
}
