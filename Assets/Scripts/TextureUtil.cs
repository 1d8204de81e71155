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

		// UV offset and scale of a frame; frames run left to right and top to bottom over the
		// grid laid on the m_TopLeft, m_Width x m_Height rectangle of the texture (in pixels)
		public void GetUVs(int frameIndex, out Vector2 uvOffset, out Vector2 uvScale)
		{
			// Without a texture the rectangle values are used as UV units directly, so the fish
			// sheet's 1 x 1 rectangle covers the whole texture.
			float texWidth = (m_Tex != null) ? m_Tex.width : 1.0f;
			float texHeight = (m_Tex != null) ? m_Tex.height : 1.0f;

			int col = frameIndex % m_GridX;
			// Indices past m_GridX * m_GridY wrap back to the first frames; m_GridX or m_GridY of
			// zero throws on the integer division.
			int row = (frameIndex / m_GridX) % m_GridY;

			uvScale = new Vector2(m_Width / texWidth / m_GridX, m_Height / texHeight / m_GridY);
			// Pixel rows count down from the top but UV v counts up from the bottom, so v is
			// flipped. Fish sheet frame 5: col 1, row 1, scale (0.25, 0.25), offset (0.25, 0.5).
			uvOffset = new Vector2(m_TopLeftX / texWidth + col * uvScale.x,
								   1.0f - m_TopLeftY / texHeight - (row + 1) * uvScale.y);
		}
	}

	// the fish atlas: the fifteen fish in a 4 x 4 grid over the whole texture
	private static SpriteSheet m_FishSheet = new SpriteSheet { m_Width = 1, m_Height = 1, m_GridX = 4, m_GridY = 4 };

	public static void GetFishUVs(int fishIndex, out Vector2 uvStart, out Vector2 uvScale)
	{
		m_FishSheet.GetUVs(fishIndex, out uvStart, out uvScale);
	}
}
