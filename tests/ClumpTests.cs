/*
 * Tests Clump scattering: objects from objLibrary land on a ground collider, and the same seed
 * repeats positions. Scale is even and between 1 and 2, and rotation stays within rotationRange.
 * With the clump tilted 30 degrees, objects stand on world up by default and on the clump's up
 * once maxAlignAngle is 20.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ClumpTests : SceneTest {
	/// <summary>
	/// Recreates the objects, lets a frame pass and returns every transform under the clump but its
	/// own.
	/// </summary>
	static List<Transform> Objs(Clump k) {
		k.CreateObjs();
		EngineLoop.Frame();
		return k.GetComponentsInChildren<Transform>().Where(t => t != k.transform).ToList();
	}

	[Fact]
	public void ScattersSeededObjsOntoGround() {
		Make<Clump>().CreateObjs();
		Assert.True(Logged("No objs defined in objLibrary!"));
		int g = LayerMask.NameToLayer("Ground");
		// The ground box spans x from -10 to 0 with its top at y 0. Objects scattered past x 0
		// find no ground, so only 5 to 35 of the 40 remain.
		Make<Collider>(c => { c.gameObject.layer = g; c.transform.position = new Vector3(-5, -0.5f, 0); c.size = new Vector3(10, 1, 10); });
		Clump k = Make<Clump>(c => {
			c.objLibrary = new[] { EngineLoop.Prefab("A"), EngineLoop.Prefab("B") };
			c.numOfObjs = 40;
			c.seed = 7;
			c.rotationRange = 30;
			c.groundLayers = 1 << g;
		});
		List<Transform> objs = Objs(k);
		Assert.InRange(objs.Count, 5, 35);
		Assert.Equal(2, objs.Select(t => t.name).Distinct().Count());
		foreach(Transform t in objs) {
			Assert.InRange(t.position.x, -1, 0);
			Assert.InRange(t.position.z, -1, 1);
			Assert.Equal(0, t.position.y, 4);
			Assert.InRange(t.localScale.x, 1, 2);
			Assert.Equal(t.localScale.x, t.localScale.z);
		}
		Assert.Contains(objs, t => Quaternion.Angle(Quaternion.identity, t.rotation) > 5);
		Assert.Equal(objs.Select(t => t.position).ToList(), Objs(k).Select(t => t.position));

		k.transform.rotation = Quaternion.Euler(30, 0, 0);
		Assert.All(Objs(k), t => Assert.InRange(Vector3.Angle(Vector3.up, t.up), 0, 0.1f));
		k.maxAlignAngle = 20;
		objs = Objs(k);
		Assert.Equal(objs.Count, objs.Count(t => Vector3.Angle(k.transform.up, t.up) < 0.1f));
		Assert.All(objs, t => Assert.InRange(Quaternion.Angle(k.transform.rotation, t.rotation), 0, 30));
		Assert.Contains(objs, t => Quaternion.Angle(k.transform.rotation, t.rotation) > 5);

		// A negative count gives no objects and is set to 0.
		k.numOfObjs = -1;
		Assert.Empty(Objs(k));
		Assert.Equal(0, k.numOfObjs);
	}
}
