using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public int m_uvAnimationTileX = 24; //Here you can place the number of columns of your sheet.
	public int m_uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
	public float m_FramesPerSecond = 10.0f;
	public bool m_PingPong;
	
	void Update()
	{				
        int index = (int)(Time.time * m_FramesPerSecond);
        int numTiles = m_uvAnimationTileX * m_uvAnimationTileY;
        if (m_PingPong)
        {
            // The ping-pong cycle doesn't repeat the end tiles. For example, 4 tiles play
            // 0,1,2,3,2,1, giving 6 frames. At least 2 tiles are needed, or the modulo divides by
            // zero.
            int totalFrames = numTiles * 2 - 2;
            index = index % totalFrames;
            if (index >= numTiles)
                index = totalFrames - index;
        }
        else
        {
            index = index % numTiles;
        }

        Vector2 size = new Vector2(1.0f / m_uvAnimationTileX, 1.0f / m_uvAnimationTileY);

        var uIndex = index % m_uvAnimationTileX;
        var vIndex = index / m_uvAnimationTileX;

        // Rows count down from the top of the sheet, so V is flipped. For example, on 24x1, index
        // 5 gives offset (5/24, 0).
        Vector2 offset = new Vector2(uIndex * size.x, (m_uvAnimationTileY - vIndex - 1) * size.y);

        Material mat = renderer.material;

        mat.SetTextureOffset("_MainTex", offset );
        mat.SetTextureScale("_MainTex", size);
    }
}
