using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J23: the scenery components (material scrollers, a rotator) on the stand-in's frame loop.
public class SceneryTests
{
	[Fact]
	public void ScrollersAndRotatorFollowTheirComments()
	{
		Engine.Reset();
		GameObject scenery = new GameObject("scenery");
		scenery.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
		scenery.AddComponent<MainTexHorizontalScroller>();
		scenery.AddComponent<AllMaterialsScroller>();
		GameObject slow = new GameObject("slow");
		slow.AddComponent<MeshRenderer>();
		slow.AddComponent<MainTexSlowScroller>();
		SimpleRotate rotate = new GameObject("rotate").AddComponent<SimpleRotate>();

		// Time.time of the last Update is 10 s after 601 frames.
		for (int i = 0; i <= 600; i++) Engine.Step();

		Material main = scenery.GetComponent<Renderer>().materials[0];
		Assert.Equal(1f, main.GetTextureOffset("_MainTex").x, 3);
		Assert.Equal(0.05f, slow.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 3);
		// The accumulating scroller: 601 frames of 0.1/60, a fifteenth sideways and all of it up.
		Vector2 lightMap = scenery.GetComponent<Renderer>().materials[1].GetTextureOffset("_LightMap");
		Assert.Equal(601 * 0.1f / 60f, lightMap.y, 3);
		Assert.Equal(lightMap.y / 15f, lightMap.x, 4);
		Quaternion expected = Quaternion.Euler(200f, 150f, 50f);
		Assert.True(Vector3.Distance(expected * Vector3.forward, rotate.transform.localRotation * Vector3.forward) < 1e-3f);
		Assert.True(Vector3.Distance(expected * Vector3.up, rotate.transform.localRotation * Vector3.up) < 1e-3f);
	}
}
