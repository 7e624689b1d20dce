/*
 * Checks rendering helpers through the recorded Graphics.calls: a background quad sized from the
 * camera and texture, bullet marks that fade and then destroy themselves, overscan that shrinks
 * the viewport and clears its border, a pre-render background, and a solid-colour icon.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RenderTests : SceneTest {
	/// <summary>
	/// Vectors count as equal within 1e-3, and a failure shows the actual value.
	/// </summary>
	static void Near(Vector3 e, Vector3 a) {
		Assert.True((e - a).magnitude < 1e-3f, a.ToString());
	}

	[Fact]
	public void BGTileCoversViewWidenedToTexture() {
		Make<BGTile>();
		Camera cam = Make<Camera>();
		BGTile noMat = Make<BGTile>(b => b.cam = cam);
		Texture2D tex = new Texture2D(160, 90);
		BGTile t = Make<BGTile>(b => { b.cam = cam; b.mat = new Material { mainTexture = tex }; b.tileDepth = 10; });
		t.transform.position = Vector3.one;
		// The frame renders at 4:3, yet the quad expected below is 16:9, like the 160 × 90
		// texture.
		Screen.SetResolution(1600, 1200, true);
		EngineLoop.Frame();
		Screen.SetResolution(1920, 1080, true);
		Assert.True(Logged("No cam defined") && Logged("No mat defined"));
		Assert.Null(noMat.GetComponent<MeshFilter>());
		// Half extents at depth 10: h = 10 × tan 30° ≈ 5.77 and w = h × 16/9 ≈ 10.26.
		float h = 10 * Mathf.Tan(30 * Mathf.Deg2Rad), w = h * 16 / 9;
		Mesh m = t.GetComponent<MeshFilter>().mesh;
		Near(new Vector3(-w, -h, 10), m.vertices[0]);
		Near(new Vector3(-w, h, 10), m.vertices[1]);
		Near(new Vector3(w, h, 10), m.vertices[2]);
		Near(new Vector3(w, -h, 10), m.vertices[3]);
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, m.triangles);
		// The tile object itself is expected to move back to the origin.
		Assert.Equal(Vector3.zero, t.transform.position);
		Assert.Same(tex, t.renderer.material.mainTexture);
	}

	static BulletMarkAutoDestruct Mark(Material m) {
		BulletMarkAutoDestruct b = Make<MeshRenderer>(r => r.material = m).gameObject.AddComponent<BulletMarkAutoDestruct>();
		b.deathTime = 0.51f;
		b.fadeOutSpeed = 2;
		return b;
	}

	[Fact]
	public void BulletMarkFadesThenGoes() {
		Material shared = new Material("_Color");
		BulletMarkAutoDestruct a = Mark(shared), noColor = Mark(new Material());
		// At 0.52 s the death time has passed but nothing has changed yet. The next frame removes
		// the mark whose material has no _Color and takes a's alpha to 0.96, which is 1 − 2 ×
		// 0.02.
		EngineLoop.Run(0.52f);
		Assert.True(noColor != null);
		Assert.Equal(1, a.renderer.material.color.a);
		EngineLoop.Frame();
		Assert.True(noColor == null);
		Assert.Equal(0.96f, a.renderer.material.color.a, 4);
		EngineLoop.Run(0.46f);
		Assert.True(a != null);
		// In all, 0.5 s of fading at 2 per second brings alpha to zero, and the mark is then
		// destroyed.
		EngineLoop.Run(0.04f);
		Assert.True(a == null);
		// The shared material keeps alpha 1, so the fade acted on the renderer's own material.
		Assert.Equal(1, shared.color.a);
	}

	static int Clears() {
		return Graphics.calls.Count(c => c.call == "GL.Clear" && c.args.SequenceEqual(new object[] { true, true, Color.black }));
	}

	[Fact]
	public void OverscanShrinksViewAndClearsBorders() {
		GameManager g = Make<GameManager>(m => m.overscan = 90);
		Make<CameraOverscan>();
		Camera cam = Make<Camera>();
		CameraOverscan os = cam.gameObject.AddComponent<CameraOverscan>();
		EngineLoop.Frame();
		Assert.True(Logged("No camera found!"));
		// Overscan 90 gives a centred 90% viewport with a 5% margin on each side.
		Assert.Equal("(x:0.05, y:0.05, width:0.90, height:0.90)", cam.rect.ToString());
		Graphics.calls.Clear();
		EngineLoop.Frame();
		// A frame with a border clears once to black, and at 100 there is no border and no clear.
		Assert.Equal(1, Clears());
		g.overscan = 100;
		os.DoOverscan();
		Graphics.calls.Clear();
		EngineLoop.Frame();
		Assert.Equal("(x:0.00, y:0.00, width:1.00, height:1.00)", cam.rect.ToString());
		Assert.Equal(0, Clears());
	}

	[Fact]
	public void BackgroundDrawnAtPixelSizeEachRender() {
		Make<Camera>().gameObject.AddComponent<CameraPreRenderBG>();
		EngineLoop.Frame();
		Assert.Empty(Graphics.calls);
		Texture2D tex = new Texture2D(64, 32);
		Make<Camera>().gameObject.AddComponent<CameraPreRenderBG>().tex = tex;
		EngineLoop.Frame();
		EngineLoop.Frame();
		string[] one = { "GL.PushMatrix", "GL.LoadPixelMatrix", "DrawTexture", "GL.PopMatrix" };
		Assert.Equal(one.Concat(one), Graphics.calls.Select(c => c.call));
		// The texture is drawn at its own pixel size, 64 × 32, from the origin.
		Assert.Equal(new object[] { new Rect(0, 0, 64, 32), tex }, Graphics.calls[2].args);
	}

	[Fact]
	public void IconIsOneColourAndDrawn() {
		CharacterIcon icon = new CharacterIcon();
		Rect r = new Rect(1, 2, 16, 16);
		icon.GUIDraw(r);
		Assert.True(Logged("No backgroundTex set!"));
		Assert.Empty(Graphics.calls);
		icon.Init(Color.red);
		Texture tex = icon.backgroundTex;
		// Reads the texture's private pixel array to check that all 16 × 16 = 256 pixels are red.
		Color[] px = (Color[])typeof(Texture2D).GetField("pixels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tex);
		Assert.Equal(Enumerable.Repeat(Color.red, 256), px);
		Assert.Equal(16, tex.width);
		icon.GUIDraw(r);
		Material mat = new Material();
		icon.iconMaterial = mat;
		icon.GUIDraw(r);
		Assert.Equal(new object[] { r, tex }, Graphics.calls[0].args);
		// With a material set, a call carrying the material and pass 0 comes before the draw, and
		// the draw itself also takes the material.
		Assert.Equal(new object[] { mat, 0 }, Graphics.calls[1].args);
		Assert.Equal(new object[] { r, tex, mat }, Graphics.calls[2].args);
	}
}
