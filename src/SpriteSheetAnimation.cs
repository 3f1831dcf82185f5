/*
 * Plays a sprite sheet once by moving and scaling the material's main texture to one cell per
 * frame step. On the last cell it hides the renderer. About 0.7 s into the run it deactivates the
 * object and resets its counters, so the next activation starts again from the first cell.
 */
using UnityEngine;

public class SpriteSheetAnimation : MonoBehaviour {

	public Renderer rend;
	public Transform trans;

	public int colCount = 3;
	public int rowCount = 3;

	public int totalCells = 9;

	public int fps = 20;

	private Vector2 offset;
	private Material cached_mat;

	private int last_index = -1;
	private float timer;

	void Awake () 
	{ 
		// Renderer.material returns this renderer's own material instance, so the offsets set
		// below affect only this object.
		cached_mat = rend.material;
	}

	void Update() 
	{ 
		SetSpriteAnimation(colCount, rowCount, totalCells, fps); 
	}
	
	void SetSpriteAnimation(int colCount, int rowCount, int totalCells, int fps)
	{
		// The cell index comes from elapsed time: at 20 fps a timer of 0.26 gives cell 5.
		int index  = (int) (timer * fps);

		if (last_index != index)
		{
			//repeat when exhausting all cells
			index = index % totalCells;
			
			last_index = index;
			
			//Size of every cell
			float sizeX = 1.0f / colCount;
			float sizeY = 1.0f / rowCount;
			Vector2 newSize = new Vector2(sizeX, sizeY);
			
			//split into horizontal and vertical index
			var uIndex = index % colCount;
			// With 3 columns, cell 5 is column 2, row 1.
			var vIndex = index / colCount;
			
			//build offset
			//v coordinate is the bottom of the image in opengl so we need to invert.
			float offsetX = uIndex * newSize.x;
			// Row 0 maps to the top of the texture; with cells one third high, row 1 gets an
			// offset of 1/3.
			float offsetY = (1.0f - newSize.y) - vIndex * newSize.y;
			Vector2 newOffset = new Vector2(offsetX, offsetY);
			
			cached_mat.SetTextureOffset ("_MainTex", newOffset);
			cached_mat.SetTextureScale ("_MainTex", newSize);

			// The renderer is turned back on only on the very first frame of a run, while the
			// timer is still 0.
			if (index == 0 && timer == 0)
			{
				rend.enabled = true;
			}
		}

		if (index + 1 >= totalCells)
		{
			rend.enabled= false;

			if (timer > 0.7f)
			{
				gameObject.SetActive(false);

				timer = 0;
				last_index = -1;

				return;
			}
		}
		timer += Time.deltaTime;

	}
}
