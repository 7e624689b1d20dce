using UnityEngine;

/// <summary>
/// One slot of MaskPainter's undo ring.
/// </summary>
public class MaskPainterUndo {
	public Texture2D undoTex;
}
