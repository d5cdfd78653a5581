/*
 * Holds the helpers and name tables the scene builders use. Node makes a GameObject with a
 * RectTransform, an optional parent and an active flag. Add, Label, Button and Image each build on
 * Node and add one component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AirHockey.Host
{
    /// <summary>
    /// Small helpers the scene builders use to make named objects with their components. Art is
    /// blank.
    /// </summary>
    internal static class Ui
    {
        internal static readonly string[] Tables = { "Basic", "Tennis", "Space", "Roman", "Metal", "Fire", "Ice", "Egypt", "Japan", "Ether" };

        internal static readonly string[] Characters = { "Miserable Marv", "Cheesy Ace", "Caelus", "Mighty Marz", "Ima Neverlosen", "Chilli Bear", "Ice Cool", "Tuten Kaboom", "Onna Bugeisha", "Iclops" };

        /// <summary>
        /// Twelve entries: the two player paddles, then the ten characters.
        /// </summary>
        internal static readonly string[] Paddles = new[] { "P1_batton", "P2_batton" }.Concat(Characters).ToArray();

        internal static GameObject Node(GameObject parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent.transform);
            // The active flag is applied after parenting, so a child of an inactive parent stays
            // hidden.
            go.SetActive(active);
            return go;
        }

        internal static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Node(parent, name).AddComponent<T>();
        }

        internal static Text Label(GameObject parent, string name, string text = "")
        {
            Text label = Add<Text>(parent, name);
            label.text = text;
            return label;
        }

        internal static Button Button(GameObject parent, string name, UnityAction onClick)
        {
            Button button = Add<Button>(parent, name);
            button.onClick.AddListener(onClick);
            return button;
        }

        internal static Image Image(GameObject parent, string name, bool active = true)
        {
            Image image = Add<Image>(parent, name);
            // Node creates it active; this call then hides it when active is false.
            image.gameObject.SetActive(active);
            return image;
        }

        /// <summary>
        /// An Image child for each name, looked up by the skin names.
        /// </summary>
        internal static GameObject Sprites(GameObject parent)
        {
            GameObject sprites = Node(parent, "Sprites");
            // Each skin name gets an Image with its own blank Sprite, so a lookup by paddle name
            // finds its child.
            foreach (string name in Paddles)
                Image(sprites, name).sprite = new Sprite();
            return sprites;
        }
    }
}
