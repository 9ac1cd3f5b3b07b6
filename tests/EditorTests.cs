/*
 * Checks the editor helper extensions and the grouping component from the ProGrids and qb
 * namespaces.
 */
using ProGrids;
using UnityEngine;
using Xunit;

public class EditorTests
{
	[Fact]
	public void GridHelpersFindSumAndSeeWhatIsInView()
	{
		Scene s = Scene.Build();
		Transform[] transforms = { s.player.transform, s.enemy.transform };
		// Contains on a Transform array finds a member and rejects an absent one.
		Assert.True(transforms.Contains(s.enemy.transform));
		Assert.False(transforms.Contains(s.crate.transform));
		Assert.Equal(6, new Vector3(1, 2, 3).Sum());
		Assert.True(Camera.main.InFrustum(s.enemy.transform.position));
		// A point 20 behind the camera and one 20 to the side of the crate both fall outside the
		// view.
		Assert.False(Camera.main.InFrustum(new Vector3(0, 3.5f, -20)));
		Assert.False(Camera.main.InFrustum(s.crate.transform.position + new Vector3(20, 0, 0)));
	}

	[Fact]
	public void GroupKeepsItsObjectsInPlaceAndCleansUpAtOnce()
	{
		Scene.Build();
		qb_Group group = new GameObject("Group").AddComponent<qb_Group>();
		group.transform.position = new Vector3(5, 0, 0);
		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(1, 2, 3);
		// AddObject parents the rock to the group and keeps its world position unchanged.
		group.AddObject(rock);
		Assert.Same(group.transform, rock.transform.parent);
		Assert.Equal(new Vector3(1, 2, 3), rock.transform.position);
		// CleanUp destroys the group and its objects at once, with no frame wait before the check.
		group.CleanUp();
		Assert.False(group.gameObject || rock);
	}
}
