/*
 * Holds the texture being painted and its brush settings, and keeps a fixed ring of maxUndos
 * texture snapshots for undo. InitUndos must run before AddUndo, because AddUndo indexes into the
 * list that InitUndos fills. AddUndo copies texToPaint into the next slot, and UndoLast copies the
 * current slot back and steps the index down.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaskPainter : MonoBehaviour {

	[HideInInspector]
	public MaskPainterState state = MaskPainterState.idle;	
	public Texture2D texToPaint;
	[HideInInspector]
	public bool mouseDownPainting = false;
	public Color paintColor = Color.white;
	public Texture2D brushTex;
	public float brushSize = 1;
	public float brushOpacity = 100f;
	public bool hideWireframeWhenPainting = true;
	public PaintMode paintMode = PaintMode.normal;
	public LayerMask layers;
	
	/// <summary>
	/// Fixed ring of snapshot slots; their textures are created lazily by AddUndo and freed by
	/// ClearAllUndoTexs.
	/// </summary>
	List<MaskPainterUndo> undos;
	int maxUndos = 10;
	/// <summary>
	/// Slot holding the latest snapshot; -1 before any AddUndo.
	/// </summary>
	int currentUndoId = -1;
	int undosByteSize = 0;
	int undoChainEndId = 0;
	
	public void InitUndos()
	{
		if(undos == null)
			undos = new List<MaskPainterUndo>();
		if(undos.Count < 1)
		{
			for(int i = 0; i < maxUndos; i++)
			{
				MaskPainterUndo undo = new MaskPainterUndo();
				undos.Add(undo);
			}
		}
		
		Resources.UnloadUnusedAssets();
		
		currentUndoId = -1;
		undosByteSize = 0;
	}
	
	public void ClearAllUndoTexs()
	{
		if(undos == null)
			return;
		foreach(MaskPainterUndo undo in undos)
		{
			DestroyImmediate(undo.undoTex);
			undo.undoTex = null;
		}
	}
	
	public int GetUndoCount()
	{
		if(undos == null)
			return 0;
		return undos.Count;
	}
	
	public void AddUndo()
	{
		currentUndoId++;
		
		// Wraps the slot index, so with maxUndos 10 the eleventh snapshot (index 10) lands in slot
		// 0 and overwrites the oldest.
		currentUndoId = currentUndoId % maxUndos;
		
		if(undos[currentUndoId].undoTex == null)
		{
			undos[currentUndoId].undoTex = new Texture2D(texToPaint.width, texToPaint.height, texToPaint.format, false);
			undosByteSize += Profiler.GetRuntimeMemorySize(undos[currentUndoId].undoTex);
		}
		undos[currentUndoId].undoTex.SetPixels32(texToPaint.GetPixels32());
		undos[currentUndoId].undoTex.Apply(true,false);
		
		// Marks the slot after the latest snapshot; UndoLast stops when it reaches this slot.
		undoChainEndId = currentUndoId+1;
		undoChainEndId = undoChainEndId  % maxUndos;
	}
	
	public void UndoLast()
	{
		if(currentUndoId == undoChainEndId)
		{
			Debug.Log("No more undos! ChainEnd1");
			return;
		}
			
		// Stepping below slot 0 wraps to the last slot, e.g. -1 becomes 9 when maxUndos is 10.
		if(currentUndoId < 0)
			currentUndoId = maxUndos-1;
		// A slot whose texture was never created holds no snapshot.
		if(undos[currentUndoId].undoTex == null)
		{
			Debug.Log("No more undos! ChainEnd2");
			return;
		}
		texToPaint.SetPixels32(undos[currentUndoId].undoTex.GetPixels32());
		texToPaint.Apply(true,false);
			
		currentUndoId--;
	}
	
	public enum MaskPainterState
	{
		idle,
		painting
	}
	
	public enum PaintMode //incase you want to add extra paint brushes
	{
		normal,
		additive,
		subtractive
	}
}
