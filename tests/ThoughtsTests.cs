/*
 * Tests for the thought picker: which thoughts are offered under which events, that an empty
 * result is returned rather than a hang when none applies, and that recent thoughts are not
 * repeated. The assembly attribute turns off parallel test runs because these tests and RulesTests
 * write the same static fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ThoughtsTests
{
	/// <summary>
	/// Resets every event flag to false with a fresh array sized to the Events enum, so earlier
	/// tests cannot leak flags, then loads the thoughts from the given XML.
	/// </summary>
	static void Load(string xml)
	{
		EventManager.EventStatusList = new bool[EnumHelper.GetLength(typeof(Events))];
		ToughtsManager.Initialize(new TextAsset { text = xml });
	}

	[Fact]
	public void OffersAThoughtOnlyWhileItsActiveIfEventsAreAllSetAndItsDisabledIfEventsAreNot()
	{
		// With buffer 0 repeats are allowed; "a" needs both A0 and A1 and is blocked by B0, so
		// with only A0 set just "plain" can come out.
		Load("<thoughts buffer=\"0\"><thought><text>a</text><activeif>A0,A1</activeif><disabledif>B0</disabledif></thought><thought><text>plain</text></thought></thoughts>");
		EventManager.EventStatusList[(int)Events.A0] = true;
		var seen = new HashSet<string>();
		for (int i = 0; i < 50; i++)
			seen.Add(ToughtsManager.GetThought());
		Assert.Equal(new HashSet<string> { "plain" }, seen);

		EventManager.EventStatusList[(int)Events.A1] = true;
		for (int i = 0; i < 50; i++)
			seen.Add(ToughtsManager.GetThought());
		Assert.Contains("a", seen);

		EventManager.EventStatusList[(int)Events.B0] = true;
		for (int i = 0; i < 50; i++)
			Assert.Equal("plain", ToughtsManager.GetThought());

		Load("<thoughts buffer=\"0\"><thought><text>a</text><activeif>A0</activeif></thought></thoughts>");
		// The only thought needs A0, which Load has cleared. The call runs on a task with a
		// five-second limit so an endless retry fails the test instead of hanging it.
		var none = System.Threading.Tasks.Task.Run(ToughtsManager.GetThought);
		Assert.True(none.Wait(5000));
		Assert.Equal(string.Empty, none.Result);
	}

	[Fact]
	public void NeverOffersOneOfTheLastBufferThoughtsAgain()
	{
		// With buffer 2 and three thoughts, each draw must differ from the previous two. From the
		// fourth draw on, each thought repeats the one from three draws before, such as a, b, c,
		// a, b, c.
		Load("<thoughts buffer=\"2\"><thought><text>a</text></thought><thought><text>b</text></thought><thought><text>c</text></thought></thoughts>");
		var last = new List<string>();
		for (int i = 0; i < 60; i++)
		{
			string thought = ToughtsManager.GetThought();
			Assert.DoesNotContain(thought, last);
			last.Add(thought);
			if (last.Count > 2)
				last.RemoveAt(0);
		}
	}
}
