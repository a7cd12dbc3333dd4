/*
 * Checks three scenes other than Park It through the shared Player and Game steps: each test loads
 * its scene fresh, drives it with scripted input lines, then reads the scene's objects and
 * singletons. The falling-ball test compares bubble counts before and after a hold. The bricks
 * test marks one brick as a bomb and detonates it. The shader tests read which features the
 * manager keeps under a level-of-detail limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Feature = UniversalShaderUtility.FeatureName;

/// <summary>The scenes of the earlier games: the falling ball, the bricks and the shader utility.</summary>
public class OtherScenes
{
	[Fact]
	public void FallingBall_HoldPopsBubblesNearTheBall_APointEach()
	{
		Player.Load("fallingball");
		// The bubbles are captured before play, so bubbles that later vanish from the scene lookup
		// can still be inspected and counted.
		FallingBallBubble[] bubbles = Object.FindObjectsOfType<FallingBallBubble>();
		Game.Run("wait 0.1", "click play", "wait 0.5", "hold 0.5");
		// A bubble hit by the hold has its 2D collider disabled. It is counted before the extra
		// second in which it disappears, so both the surviving count and the point total can be
		// checked against it.
		int popped = bubbles.Count(b => !b.GetComponent<Collider2D>().enabled);
		Game.Run("wait 1");
		Assert.Equal(bubbles.Length - popped, Object.FindObjectsOfType<FallingBallBubble>().Length);
		Assert.True(popped > 0);
		Assert.Equal(popped, PointsManager.Instance.points);
	}

	[Fact]
	public void Bricks_TapMarksBomb_KeyEExplodesItAndPushesNeighboursAway()
	{
		Player.Load("bricks");
		Brick bomb = BricksScene.bricks[1];
		Game.Run("tap 540 960");
		Assert.True(bomb.bomb);
		Assert.Equal(Color.red, bomb.GetComponent<Renderer>().sharedMaterial.color);
		Assert.Single(BricksScene.bricks, b => b.bomb);
		Game.Run("key E");
		Assert.False(bomb.gameObject.activeSelf);
		// Every other brick must move away from the bomb: a positive dot product between its
		// velocity and its offset from the bomb means outward motion.
		Assert.All(BricksScene.bricks.Where(b => b != bomb), b =>
			Assert.True(Vector3.Dot(b.GetComponent<Rigidbody>().velocity, b.transform.position - bomb.transform.position) > 0));
	}

	[Fact]
	public void Shader_FeaturesOverTheLodLimit_DropTheLeastWorthOne()
	{
		Player.Load("shader");
		UniversalShaderUtility.ShaderFeatureManager m = ShaderScene.Manager;
		Assert.Equal(340, m.MaxCurrentLod);
		Assert.True(m.IsFeatureEnabled(Feature.CubemapReflection));
		Assert.False(m.IsFeatureUsed(Feature.CubemapReflection));
		// The keywords are sorted ordinally, so the comparison does not depend on the order in
		// which the material stores them.
		Assert.Equal(new[] { "LIGHTING_BLINNPHONG", "USE_BUMPMAP", "USE_COLOR", "USE_TEXTURE", "_ALPHABLEND_ON" }, ShaderScene.material.shaderKeywords.OrderBy(k => k, System.StringComparer.Ordinal));
		Assert.Equal(3000, ShaderScene.material.renderQueue);
		new GameObject("NoMaterial").AddComponent<MeshRenderer>();
		Assert.Equal(new[] { ShaderScene.material }, UniversalShaderUtility.FindAllValidMaterials());
	}

	[Theory]
	[InlineData(1000, new[] { Feature.LightingBlinnPhong, Feature.Color, Feature.MainTexture, Feature.NormalMap, Feature.CubemapReflection })]
	[InlineData(100, new[] { Feature.LightingLambert, Feature.Color, Feature.MainTexture })]
	public void Shader_OptimizeToLod_KeepsAllThatFitsOrFallsBackToCheaperLighting(int lod, Feature[] used)
	{
		Player.Load("shader");
		Game.Run("lod " + lod);
		// None is left out. Both sides are in ascending enum value order, so they compare item by
		// item.
		Assert.Equal(used.OrderBy(f => f), System.Enum.GetValues(typeof(Feature)).Cast<Feature>().Where(f => f != Feature.None && ShaderScene.Manager.IsFeatureUsed(f)));
	}
}
