using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene and plays frames through the stand-in's engine.
/// </summary>
public class ShipTests {

	static PlayerController Ship { get { return ExampleScene.thePlayer; } }

	static void AssertNear(float fExpected, float fActual, float fTolerance = 0.01f)
	{
		Assert.InRange(fActual, fExpected - fTolerance, fExpected + fTolerance);
	}

	/// <summary>
	/// A new scene whose first game has finished its start assembly.
	/// </summary>
	static void StartAssembled()
	{
		ExampleScene.Build();
		ExampleScene.Play("60");
	}

	[Fact]
	public void NewGameAssemblesThreeOfEachShapeAndIgnoresTheSticksMeanwhile()
	{
		ExampleScene.Build();
		ExampleScene.Play("30 Horizontal=1 Vertical=1");
		Assert.True(ExampleScene.theGame.bStartGameAssembly);
		AssertNear(0, Ship.transform.position.x);
		AssertNear(0, Ship.transform.position.y);
		AssertNear(0, Ship.transform.rotation.eulerAngles.z);

		ExampleScene.Play("30");
		Assert.False(ExampleScene.theGame.bStartGameAssembly);
		Assert.Equal(3, ExampleScene.CountParts("prefab_square"));
		Assert.Equal(3, ExampleScene.CountParts("prefab_circle"));
		Assert.Equal(3, ExampleScene.CountParts("prefab_triangle"));
	}
}
