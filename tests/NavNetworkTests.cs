/*
 * Checks closest-point search with and without an excluded point, random connections, and stepping
 * to the next point in a small network.
 */
using UnityEngine;
using Xunit;

public class NavNetworkTests : SceneTest {
	static NavPoint Point(float x) {
		return AITests.Point(x, 0);
	}

	[Fact]
	public void ClosestRandomAndNextPoints() {
		NavPoint p0 = Point(0), p1 = Point(1), p3 = Point(3), p4 = Point(5), noTrans = new NavPoint();
		p1.connectionOnly = true;
		p3.connections = new[] { Point(5).trans };
		AINavNetwork nav = Make<AINavNetwork>(n => n.navPoints = new[] { p0, p1, p3, p4, noTrans });

		// The asserts expect connection-only p1 to be skipped, so with p0 excluded the point
		// closest to x = 0.5 is p3 at x = 3.
		Assert.Same(p3, nav.FindClosestNavPoint(new Vector3(0.5f, 0, 0), p0));
		Assert.Same(p0, nav.FindClosestNavPoint(new Vector3(0.5f, 0, 0)));
		// p3's only connection is the transform of a separate point at x = 5, and the expected
		// result is p4 at that x; p0 has no connections and gives null.
		Assert.Same(p4, nav.GetRandomConnection(p3));
		Assert.Null(nav.GetRandomConnection(p0));
		// Stepping follows list order, p0 to p1 to p3, and a point outside the list comes back as
		// itself.
		Assert.Same(p1, nav.GetNextConnection(p0));
		Assert.Same(p3, nav.GetNextConnection(p1));
		Assert.Same(p4, nav.GetNextConnection(noTrans));
		NavPoint other = Point(9);
		Assert.Same(other, nav.GetNextConnection(other));
	}
}
