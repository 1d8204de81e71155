/*
 * On Awake, applies each inspector entry's mip map bias to its texture and skips entries with no
 * texture assigned.
 */
using UnityEngine;

public class MipMapBiasScript : MonoBehaviour
{
    [System.Serializable]
    public class TextureAndMipMapBias
    {
        public Texture m_Texture;
        public float m_MipMapBias;
    }

    public TextureAndMipMapBias[] m_MipMapBiasEntries;

    void Awake()
    {
        foreach (TextureAndMipMapBias entry in m_MipMapBiasEntries)
        {
            if (entry.m_Texture != null)
            {
                entry.m_Texture.mipMapBias = entry.m_MipMapBias;
            }
        }
    }
}
