// Stand-ins for UnityEngine's Texture, Texture2D, Shader, Material, Renderer and
// SkinnedMeshRenderer. Textures keep their pixels so that packing an atlas is real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_kPixels;

        public Texture2D(int _iWidth, int _iHeight)
        {
            Resize(_iWidth, _iHeight);
        }

        public bool Resize(int _iWidth, int _iHeight)
        {
            width = _iWidth;
            height = _iHeight;
            m_kPixels = new Color[_iWidth * _iHeight];
            return true;
        }

        /// <summary>
        /// Coordinates are not checked. An x past the width reads from the next row, and a point
        /// outside the whole pixel array throws IndexOutOfRangeException. Unity instead clamps or
        /// repeats out-of-range coordinates according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return m_kPixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color _kColor)
        {
            m_kPixels[y * width + x] = _kColor;
        }

        /// Lays the textures out in rows, tallest first, resizes itself to hold them (at most
        /// _iMaxSize wide, 2048 when 0) and copies their pixels in; returns each one's rect in 0 to 1,
        /// in the order given.
        public Rect[] PackTextures(Texture2D[] _kTextures, int _iPadding, int _iMaxSize = 2048)
        {
            int iArea = 0, iWidest = 1;
            foreach (Texture2D kTexture in _kTextures)
            {
                iArea += (kTexture.width + _iPadding) * (kTexture.height + _iPadding);
                iWidest = Math.Max(iWidest, kTexture.width);
            }
            int iWidth = Math.Max(iWidest, (int)Math.Ceiling(Math.Sqrt(iArea)));
            if (0 < _iMaxSize)
            {
                iWidth = Math.Max(iWidest, Math.Min(iWidth, _iMaxSize));
            }
            int[] iOrder = new int[_kTextures.Length];
            for (int i = 0; i < iOrder.Length; ++i) iOrder[i] = i;
            Array.Sort(iOrder, (a, b) => _kTextures[b].height.CompareTo(_kTextures[a].height));

            int[] iX = new int[_kTextures.Length], iY = new int[_kTextures.Length];
            int x = 0, y = 0, iRowHeight = 0;
            foreach (int i in iOrder)
            {
                if (x > 0 && x + _kTextures[i].width > iWidth)
                {
                    x = 0;
                    y += iRowHeight + _iPadding;
                    iRowHeight = 0;
                }
                iX[i] = x;
                iY[i] = y;
                x += _kTextures[i].width + _iPadding;
                iRowHeight = Math.Max(iRowHeight, _kTextures[i].height);
            }
            Resize(iWidth, Math.Max(1, y + iRowHeight));

            Rect[] kRects = new Rect[_kTextures.Length];
            for (int i = 0; i < _kTextures.Length; ++i)
            {
                Texture2D kTexture = _kTextures[i];
                for (int v = 0; v < kTexture.height; ++v)
                    for (int u = 0; u < kTexture.width; ++u)
                        SetPixel(iX[i] + u, iY[i] + v, kTexture.GetPixel(u, v));
                kRects[i] = new Rect((float)iX[i] / width, (float)iY[i] / height,
                    (float)kTexture.width / width, (float)kTexture.height / height);
            }
            return kRects;
        }
    }

    public class Shader : Object
    {
        /// A shader of that name.
        public static Shader Find(string _sName)
        {
            // Never null: any name yields a new shader, whereas Unity returns null for a shader it
            // cannot find.
            return new Shader { name = _sName };
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> m_kColors = new Dictionary<string, Color>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader _kShader)
        {
            shader = _kShader;
        }

        public Material(Material _kSource)
        {
            name = _kSource.name;
            shader = _kSource.shader;
            mainTexture = _kSource.mainTexture;
            m_kColors = new Dictionary<string, Color>(_kSource.m_kColors);
        }

        public void SetColor(string _sName, Color _kColor)
        {
            m_kColors[_sName] = _kColor;
        }
    }

    public class Renderer : Component
    {
        Material m_kMaterial;

        public Material sharedMaterial;

        /// The renderer's own copy of its shared material, made on first use.
        public Material material
        {
            get
            {
                if (null == m_kMaterial)
                {
                    // The copy keeps the shared material's name, whereas Unity names a renderer's
                    // own instance "Name (Instance)".
                    m_kMaterial = new Material(sharedMaterial);
                    sharedMaterial = m_kMaterial;
                }
                return m_kMaterial;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }
}
