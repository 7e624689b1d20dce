/*
 * Builds, once at start, a single quad that fills the camera's view at tileDepth and textures it
 * with mat, making this object a screen-filling background. The object is moved to the origin with
 * no rotation and unit scale, so the world-space corners computed from the camera are used as they
 * are.
 */
using UnityEngine;

public class BGTile : MonoBehaviour {
	public Camera cam;
	public Material mat;
	public float tileDepth;
	
	// Use this for initialization
	void Start () {
		if(cam == null) {
			Debug.LogWarning("No cam defined for BGTile!");
			return;
		}

		if(mat == null) {
			Debug.LogWarning("No mat defined for BGTile!");
			return;
		}

		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if(meshFilter == null) {
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if(meshRenderer == null) {
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		Mesh myMesh = new Mesh();

		Vector3[] verts = new Vector3[4];
		int[] indices = new int[] {
			0, 1, 2, 
			0, 2, 3
		};

		Vector2[] uvs = new Vector2[4];

		// add is half the gap between the screen width and the texture's width when scaled to
		// screen height, and it widens the quad on both sides. For a 1280x720 screen and a
		// 1024x512 texture: 720/512*1024 = 1440, |1280-1440|*0.5 = 80.
		float add = Mathf.Abs(cam.pixelWidth-cam.pixelHeight/mat.mainTexture.height*mat.mainTexture.width)*0.5f;
		float sourceRatio = cam.pixelWidth/cam.pixelHeight;
		// At 16:9, within 0.001, the widening is dropped and the quad matches the screen edges.
		if(Mathf.Abs(sourceRatio - 1.7777778f) < 0.001f) {
			add=0;
		}

		// Corners go bottom-left, top-left, top-right, bottom-right, matching the UVs below and
		// the triangles 0-1-2 and 0-2-3.
		verts[0] = cam.ScreenToWorldPoint(new Vector3(-add, 0, 						tileDepth));
		verts[1] = cam.ScreenToWorldPoint(new Vector3(-add, cam.pixelHeight, 		tileDepth));
		verts[2] = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth+add, cam.pixelHeight, 	tileDepth));
		verts[3] = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth+add, 0, 		tileDepth));

		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(0, 1);
		uvs[2] = new Vector2(1, 1);
		uvs[3] = new Vector2(1, 0);

		myMesh.vertices = verts;
		myMesh.triangles = indices;
		myMesh.uv = uvs;

		meshFilter.mesh = myMesh;
		meshRenderer.material = mat;
	}

}
