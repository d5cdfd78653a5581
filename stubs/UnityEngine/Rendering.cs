// Stand-in for the Unity engine: render, camera, light, particle and sound state only. Nothing is
// drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public sealed class Material : IInstanceCopy
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetTexture(string name, Texture texture) { textures[name] = texture; }
        public void SetColor(string name, Color value) { colors[name] = value; }

        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : Color.white;
        }

        object IInstanceCopy.Copy()
        {
            return new Material { textures = new Dictionary<string, Texture>(textures), colors = new Dictionary<string, Color>(colors) };
        }
    }

    /// <summary>
    /// Bounds come from the size the host gives, times the transform's scale.
    /// </summary>
    public class Renderer : Component
    {
        internal Vector3 size = Vector3.one;
        Material ownMaterial = new Material();

        public bool enabled = true;
        /// <summary>
        /// Returns the same material every time, whereas Unity's getter makes a per-renderer copy
        /// of the shared material on first access.
        /// </summary>
        public Material material { get { return ownMaterial; } set { ownMaterial = value; } }
        public Material[] materials { get { return new[] { ownMaterial }; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }
    }

    public sealed class AudioListener : Behaviour { }

    /// <summary>
    /// Orthographic camera looking along +z; a screen pixel maps to the plane through its
    /// orthographicSize.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 8f;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.All<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                        return camera;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
            // The ray always points along +z, whatever the camera's rotation, whereas Unity uses
            // the camera's forward direction.
            return new Ray(p, new Vector3(0, 0, 1));
        }
    }
}
