/*
 * Steps through a sprite sheet's tiles at m_FramesPerSecond, optionally in ping-pong order. It
 * applies the current tile's UVs to the renderer's material, or to a PlaneMesh when one is set.
 */
using UnityEngine;

public class SpriteSheetAnimation : MonoBehaviour
{
	public TextureUtil.SpriteSheet m_SpriteSheet;
	
	public bool m_PingPong;
	public float m_FramesPerSecond = 10.0f;
	
	
	public PlaneMesh m_PlaneMeshToSetUVs;
	
	
	
	void Update()
	{				
        // The frame is based on Time.time, so objects with equal rates show the same frame.
        int index = (int)(Time.time * m_FramesPerSecond);
        int numTiles = m_SpriteSheet.m_GridX * m_SpriteSheet.m_GridY;
        if (m_PingPong)
        {
            // Ping-pong cycles through 2n-2 frames: with 4 tiles, the sequence 0,1,2,3,2,1
            // repeats. It needs at least two tiles.
            int totalFrames = numTiles * 2 - 2;
            index = index % totalFrames;
            if (index >= numTiles)
                index = totalFrames - index;
        }
        else
        {
            index = index % numTiles;
        }

        Vector2 uvOffset;
		Vector2 uvScale;
		m_SpriteSheet.GetUVs(index, out uvOffset, out uvScale);
		
		if (m_PlaneMeshToSetUVs == null)
		{
	        Material mat = renderer.material;
			
	        mat.SetTextureOffset("_MainTex", uvOffset);
	        mat.SetTextureScale("_MainTex", uvScale);
		}
		else
		{
			m_PlaneMeshToSetUVs.SetUVs(uvOffset, uvScale);
		}

	}
}
