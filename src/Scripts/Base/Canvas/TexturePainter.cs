using UnityEngine;

// The GPU path of a canvas tile: the object that renders into the tile's render textures, placed over the tile.
// CanvasPainter pools one per tile when the tiles are render textures; the CPU painter does not draw through it.
public class TexturePainter : MonoBehaviour
{
	public static TexturePainter Create( Transform parent )
	{
		var go = new GameObject("TexturePainter");
		go.transform.parent = parent;
		return go.AddComponent<TexturePainter>();
	}

	public void Init( CanvasPainter.TextureTile tile )
	{
		gameObject.SetActive(true);
		transform.parent = tile.tfm;
		transform.localPosition = Vector3.zero;
	}

	public void Dispose()
	{
		Destroy( gameObject );
	}
}
