using UnityEngine;
using Xunit;

public class SceneHelperTests : GameRun
{
	[Fact]
	public void ConstraintFollowCopiesOnlyTheFollowedAxesAfterTheTargetMoved()
	{
		var target = new GameObject("Target");
		var follower = new GameObject("Follower").AddComponent<ConstraintFollow>();
		follower.obj1 = target;
		follower.followX = true;
		follower.followRotY = true;
		follower.transform.position = new Vector3(0, 5, 0);

		target.transform.position = new Vector3(3, 1, 2);
		target.transform.eulerAngles = new Vector3(0, 90, 0);
		Frames(1);

		Assert.Equal(new Vector3(3, 5, 0), follower.transform.position);
		Assert.Equal(90f, follower.transform.eulerAngles.y, 3);
	}
}
