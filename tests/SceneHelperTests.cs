/*
 * Checks two scene helpers by stepping frames: a follow constraint that copies chosen position
 * axes and yaw from a target, and a memory monitor whose label reads free / total bytes.
 */
using System;
using System.Linq;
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

		// Only X follows: Y keeps the follower's own 5 and Z stays 0, although the target sits at
		// Y 1, Z 2.
		Assert.Equal(new Vector3(3, 5, 0), follower.transform.position);
		Assert.Equal(90f, follower.transform.eulerAngles.y, 3);

		follower.rotMultiplier = new Vector3(1, 0.5f, 1); // a small turn the other way is halved
		target.transform.eulerAngles = new Vector3(0, -10, 0);
		Frames(1);
		// A yaw of -5 reads back from eulerAngles as 355; DeltaAngle(0, 355) returns it as -5.
		Assert.Equal(-5f, Mathf.DeltaAngle(0, follower.transform.eulerAngles.y), 3);
	}

	[Fact]
	public void MemoryMonitorDrawsFreeBelowTotalAndFollowsTheProcesssUse()
	{
		Melnoro.Config.GameSetup.Create();
		new GameObject("Monitor").AddComponent<PosMemoryMonitor>();
		Frames(1);
		long[] before = Figures();
		// 200 << 20 is 209,715,200 bytes; filling the array puts that memory in use, and over 21
		// frames the free figure must fall by more than 100 << 20, 104,857,600 bytes.
		byte[] held = new byte[200 << 20];
		Array.Fill(held, (byte)1);
		Frames(21);
		long[] after = Figures();
		GC.KeepAlive(held);

		Assert.Equal(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes, before[1]);
		Assert.InRange(before[0], 1, before[1] - 1);
		Assert.True(before[0] - after[0] > 100 << 20, before[0] + " then " + after[0]);
	}

	/// <summary>The monitor's label, "free / total".</summary>
	static long[] Figures()
	{
		return TextScreen.Items.Single(i => i.Owner == "PosMemoryMonitor").Text.Split(" / ").Select(long.Parse).ToArray();
	}
}
