/*
 * Plays one match around the base: Alice holds it until the red team scores, Bob's moves stop and
 * then reverse the server's signed timer, and a late joiner must receive the score and current
 * positions. Each check reads one named copy's own objects through Get or Find.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BaseTests : GameTest
{
	/// <summary>
	/// Always reads the base on the server copy S, so the checks below see the server's count
	/// rather than a client's.
	/// </summary>
	float Timer() => Get<BaseScript>("S", "Base").getTimeOnBase();

	[Fact]
	public void HoldingTheBaseRunsTheSignedTimerAndScoresForTheTeam()
	{
		Game();
		Walk("A", "Vertical", 1, 80);
		Do("tick 100");
		Assert.True(Timer() > 1);
		int buffered = Buffered();
		Do("tick 100");
		// Holding the base for another 100 ticks must add fewer than 15 calls to the server's
		// buffer kept for late joiners.
		Assert.True(Buffered() - buffered < 15);
		Assert.True(Get<Light>("B", "FlameLight").color.r > 0);
		Assert.True(Get<Renderer>("B", "Pillow").material.color.r > 0);
		Assert.True(Get<ParticleSystem>("B", "PillowRedFlame").startLifetime > 0);

		Walk("B", "Vertical", -1, 80);
		float frozen = Timer();
		Do("tick 50");
		// After Bob steps back, the timer must not change at all over 50 ticks.
		Assert.Equal(frozen, Timer());
		Walk("B", "Vertical", 1, 80);
		Do("tick 1900");
		Assert.Contains("\"RedTeam: 1\"", Screen("B"));
		Assert.Equal(new Vector3(0, 1, -10), Find("A", "Alice").transform.position);

		Walk("B", "Vertical", -1, 80);
		Do("tick 20");
		// Once Bob steps off after the score, the server's timer reads below zero.
		Assert.True(Timer() < 0);

		Join("C", "Carl");
		Assert.Equal(1, Get<PlayerStatus>("C", "GameManager").m_RedTeamScore);
		Assert.NotNull(Find("C", "Alice"));
		Do("tick 5");
		// The late joiner's copy of Bob must sit within 0.1 units of Bob's own copy after 5 ticks.
		Assert.True(Vector3.Distance(Find("C", "Bob").transform.position, Find("B", "Bob").transform.position) < 0.1f);
	}

	[Fact]
	public void ThreePointsWinShowTheBoardAndReloadEveryCopy()
	{
		Game();
		Do("A hold Tab", "tick 1");
		Assert.Contains("\"Winner: No Winner!\n\"", Screen("A"));
		Do("A release Tab", "tick 1");
		Assert.DoesNotContain("Winner", Screen("A"));

		for (int round = 1; round <= 2; round++)
		{
			Press("B", "F1");
			Do("B click Join Red Team", "tick 5");
			for (int point = 0; point < 3; point++)
			{
				Do("A axis Vertical 1", "B axis Vertical 1", "tick 80", "A axis Vertical 0", "B axis Vertical 0", "tick 1000");
			}
			Assert.Contains("\"Winner: RedTeam!\n\"", Screen("A"));
			Assert.Contains("\"Red Team: 3\"", Screen("B"));

			Do("tick 260");
			foreach (string copy in new[] { "S", "A", "B" })
			{
				Assert.Equal(round, Copy(copy).Lines.Count(l => l == "Loading level PoiseLocal with prefix 0"));
				Assert.Equal(0, Get<PlayerStatus>(copy, "GameManager").m_RedTeamScore);
				Assert.DoesNotContain("Winner", Screen(copy));
			}
		}
		Assert.NotNull(Find("A", "Alice"));
		Assert.NotNull(Find("S", "Bob"));
	}
}
