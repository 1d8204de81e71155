using UnityEngine;

/// <summary>
/// Defines a region of a sprite sheet to use
/// </summary>
public class TextureUtil
{
	[System.Serializable]
	public class SpriteSheet
	{
		public Texture2D	m_Tex;
		public int			m_TopLeftX;
		public int			m_TopLeftY;
		public int			m_Width;
		public int			m_Height;
		public int			m_GridX;
		public int			m_GridY;
	}
}
