/*
 * Before this camera renders, draws tex at its own pixel size in screen pixel coordinates as a
 * backdrop.
 */
using UnityEngine;

public class CameraPreRenderBG : MonoBehaviour {
	public Texture tex;
	private Rect rect = new Rect();

	void Start() {
		if(tex == null) {
			return;
		}

		rect = new Rect(0, 0, tex.width, tex.height);
	}

	void OnPreRender() {
		if(tex == null) {
			return;
		}

		GL.PushMatrix();
		GL.LoadPixelMatrix();
		Graphics.DrawTexture(rect, tex);
		GL.PopMatrix();
	}
}
