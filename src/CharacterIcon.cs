/*
 * Builds a solid-color background texture for a character icon and draws it, through iconMaterial
 * when one is set. Init, or an assigned backgroundTex, is needed before GUIDraw, which otherwise
 * logs and draws nothing.
 */
using UnityEngine;

[System.Serializable]
public class CharacterIcon {
	public Texture backgroundTex;
	public Material iconMaterial;
	
	public void Init(Color color) {
		Texture2D tex = new Texture2D(16,16,TextureFormat.RGB24,true);
		Color[] texColors = tex.GetPixels();
		
		for(int i=0;i<texColors.Length;i++){
			texColors[i] = color;
		}

		tex.SetPixels(texColors);
		// Apply(true, true) rebuilds the mipmaps and makes the texture unreadable, so its pixels
		// cannot be changed afterwards.
		tex.Apply(true, true);
		
		tex.wrapMode = TextureWrapMode.Repeat;
		
		backgroundTex = tex;
	}
	
	public void GUIDraw (Rect rect) {
		if(backgroundTex == null) {
			Debug.Log ("No backgroundTex set!");
			return;
		}

		if(iconMaterial) {
			iconMaterial.SetPass(0);
		}

		if(iconMaterial) {
			Graphics.DrawTexture(rect, backgroundTex, iconMaterial);
		}
		else {
			Graphics.DrawTexture(rect, backgroundTex);
		}
	}
}
