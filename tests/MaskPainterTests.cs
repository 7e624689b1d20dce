/*
 * Stamps a one-pixel texture with rising red values, snapshots each one, and reads the red back
 * after every undo, including after the oldest snapshot has been used up.
 */
using UnityEngine;
using Xunit;

public class MaskPainterTests : SceneTest {
	MaskPainter m;

	public MaskPainterTests() {
		m = Make<MaskPainter>(p => p.texToPaint = new Texture2D(1, 1));
	}

	void Snap(int last) {
		m.InitUndos();
		// Snapshots hold 1..last and the live pixel ends at last + 1, so the first undo yields
		// last.
		for(int v = 1; v <= last + 1; v++) {
			m.texToPaint.SetPixels32(new[] { new Color32((byte)v, 0, 0, 255) });
			if(v <= last) {
				m.AddUndo();
			}
		}
	}

	int Undo() {
		m.UndoLast();
		return m.texToPaint.GetPixels32()[0].r;
	}

	[Fact]
	public void UndoesNewestFirstToChainEnd() {
		Snap(3);
		Assert.Equal(3, Undo());
		Assert.Equal(2, Undo());
		Assert.Equal(1, Undo());
		Assert.Equal(1, Undo());
		Assert.True(Logged("ChainEnd2"));
	}

	[Fact]
	public void RingStopsAtChainEnd() {
		// Twelve snapshots are taken, but only the newest nine, 12 down to 4, are expected back.
		Snap(12);
		for(int v = 12; v >= 4; v--) {
			Assert.Equal(v, Undo());
		}
		Assert.Equal(4, Undo());
		Assert.True(Logged("ChainEnd1"));
	}
}
