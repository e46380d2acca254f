/*
 * Stand-in for the Unity engine's rendering side: meshes, renderers, materials, textures, fonts,
 * text assets, the orthographic camera and Resources.Load, which reads src/Resources as copied
 * beside the program. Nothing is drawn; the values are kept for the scripts and the host to read.
 */
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { return m_mesh; } set { m_mesh = value; } }
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material m_material;

        /// Made on first use from the shared material, and then shared by this renderer.
        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material();
                    if (sharedMaterial != null)
                    {
                        m_material.mainTexture = sharedMaterial.mainTexture;
                        m_material.color = sharedMaterial.color;
                    }
                    sharedMaterial = m_material;
                }
                return m_material;
            }
            set { m_material = sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        internal Material() { }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int p_width, int p_height) { width = p_width; height = p_height; }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 s = (p - transform.position) * (Screen.height / 2f / orthographicSize);
            return new Vector3(s.x + Screen.width / 2f, s.y + Screen.height / 2f, s.z);
        }
    }

    public static class Resources
    {
        public static Object Load(string p_path) { return Load(p_path, typeof(Object)); }

        /// The file under Resources/ whose name without extension is p_path: a .xml or .txt file
        /// gives a TextAsset, any file asked for as a GameObject a quad, as a Font a Font.
        public static Object Load(string p_path, Type p_type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(p_path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(p_path) + ".*"))
            {
                string ext = Path.GetExtension(file);
                string name = Path.GetFileNameWithoutExtension(file);
                if ((ext == ".xml" || ext == ".txt") && p_type.IsAssignableFrom(typeof(TextAsset)))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    return new TextAsset { name = name, text = new UTF8Encoding(false).GetString(bytes) };
                }
                if (p_type == typeof(GameObject)) return Quad(name);
                if (p_type == typeof(Font)) return new Font { name = name };
            }
            return null;
        }

        static GameObject Quad(string p_name)
        {
            GameObject go = new GameObject(p_name, false);
            Mesh mesh = new Mesh { name = p_name };
            mesh.vertices = new Vector3[] {
                new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0),
                new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
            mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
            go.AddComponent<MeshFilter>().mesh = mesh;
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
