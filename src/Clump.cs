/*
 * Scatters numOfObjs copies of prefabs picked at random from objLibrary around this object, as its
 * children. It seeds Unity's random generator with seed, so the same settings draw the same
 * sequence of picks, positions, turns and scales. CreateObjs first clears every earlier child,
 * then places, rotates and scales each new object. With useGroundLayers set, it also drops each
 * object onto the groundLayers surface below, or discards it when nothing is hit. Destroy is used
 * at play time and DestroyImmediate in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Clump : MonoBehaviour {
    public GameObject[] objLibrary;

    public int seed;
    public int numOfObjs;

    private List<GameObject> objs;
                             
    // spawn on object
    public float positionRange = 1.0f;
    public float rotationRange = 360.0f;
    public Vector2 scaleRange = new Vector2(1.0f, 2.0f);
                             
    // ground layers
    public bool useGroundLayers = true;
    public LayerMask groundLayers;
    public bool alignToGround = true;
    public bool deleteNonGrounded = true;
    public float maxAlignAngle = 45.0f;
    public float groundOffset;
    public float projectionHeight = 100.0f;

    public bool hideInHeirachy = true;

    public bool autoUpdate = true;

    public void CreateObjs() {
        if (objLibrary == null)
            return;
        if (objLibrary.Length < 1) {
            Debug.LogWarning("No objs defined in objLibrary!" + name);
            return;
        }
        if (objs == null)
            objs = new List<GameObject>();
        
        ClearAll();

        // A negative count is clamped to 0 and leaves the clump empty after the clear above.
        if (numOfObjs <= 0) {
            numOfObjs = 0;
            return;
        }

        // Sets Unity's global random state, so later Random calls elsewhere continue from this
        // sequence.
        UnityEngine.Random.seed = seed;
        for (int i = 0; i < numOfObjs; i++) {
            // Null library entries are skipped, so the clump can end up with fewer than numOfObjs
            // objects.
            GameObject prefab = objLibrary[UnityEngine.Random.Range(0, objLibrary.Length)];
            if (prefab == null)
                continue;
                                                      
            GameObject obj = (GameObject) Instantiate(prefab, transform.position, transform.rotation);
            obj.transform.parent = transform;
                                                      
            // Each offset is drawn from between -positionRange and positionRange along the local
            // right and forward axes, e.g. a random value of 0.75 with range 1 moves 0.5 units.
            obj.transform.position += transform.right * ((UnityEngine.Random.value - 0.5f) * 2) * positionRange;
            obj.transform.position += transform.forward * ((UnityEngine.Random.value - 0.5f) * 2) * positionRange;
                                                      
            obj.transform.Rotate(Vector3.up, (UnityEngine.Random.value - 0.5f) * 2 * rotationRange);

            float scale = UnityEngine.Random.Range(scaleRange.x, scaleRange.y);
            obj.transform.localScale = new Vector3(scale, scale, scale);
                                                        
            obj.layer = gameObject.layer;
            obj.tag = tag;
                                                       
            if (hideInHeirachy)
                obj.hideFlags = HideFlags.HideInHierarchy;
                                                       
            if (useGroundLayers) {
                RaycastHit hit;
                // Casts from projectionHeight above the object straight down along this object's
                // up axis, with unlimited length, hitting only groundLayers.
                if (Physics.Raycast(new Ray {
                    origin = obj.transform.position + transform.up * projectionHeight, 
                    direction = -transform.up
                }, out hit, float.PositiveInfinity, groundLayers)) {
                    obj.transform.position = hit.point + hit.normal * groundOffset;
                    // Tilts to the surface normal only on slopes flatter than maxAlignAngle;
                    // steeper hits keep the new position but not the tilt.
                    if (alignToGround && Vector3.Angle(hit.normal, transform.up) < maxAlignAngle) {
                        obj.transform.rotation = Quaternion.FromToRotation(obj.transform.up, hit.normal) * obj.transform.rotation;
                    }
                } else if (deleteNonGrounded) {
                    if (Application.isPlaying)
                        Destroy(obj);
                    else
                        DestroyImmediate(obj);
                    // Skips adding the destroyed object to objs.
                    continue;
                }
            }

            objs.Add(obj);
        }
    }

    public void ClearAll() {
        // Expects objs to exist, which CreateObjs ensures before calling this.
        for (int i = 0; i < objs.Count; i++) {
            if (Application.isPlaying)
                Destroy(objs[i]);
            else
                DestroyImmediate(objs[i]);
        }
        objs.Clear();

        // GetComponentsInChildren also returns this object's own transform, hence the skip below;
        // this pass removes any child that objs does not list.
        Transform[] objArr = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in objArr) {
            if (t == null)
                continue;
            if (t.gameObject == null)
                continue;
            if (t.gameObject == gameObject)
                continue;
            if (Application.isPlaying)
                Destroy(t.gameObject);
            else
                DestroyImmediate(t.gameObject);
        }
    }
}
