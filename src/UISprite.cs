/*
 * Animates a sprite sheet by choosing one cell from the time since the level loaded.
 */
using UnityEngine;

public class UISprite {

	public UISprite () {
	}
	
	public static void Draw (Rect rRect, int iFPS, int iCellCount, int iCol, int iRow, Texture texSprite)
	{
		/* rRect ScreenPosition */
		int iIndex = (int)(Time.timeSinceLevelLoad * iFPS) % iCellCount;
    		
		// Texture rows are counted from the bottom, hence the flip: with iRow 4 and iCol 2, index
		// 5 maps to u 0.25 and v 0.
		GUI.DrawTextureWithTexCoords(rRect, texSprite, new Rect((1.0f/(float)iRow) * (iIndex % iRow), (1.0f/(float)iCol) * (iCol-1 - ((iIndex / iRow) % iCol)), 1.0f/((float)iRow), 1.0f/(float)iCol));
    }
}
