/*
 * Checks gameplay across the server and two clients: spawning and HUD, movement and look syncing,
 * shooting, moving platforms, team changes, kill volumes, duplicate names, aiming aids and effect
 * cleanup. At and Health read a named object on one copy, so most tests compare the same object
 * across S, A and B to show that a change reached every copy.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	Vector3 At(string copy, string name) => Find(copy, name).transform.position;
	float Health(string copy, string name) => Get<PlayerHealthScript>(copy, name).m_Health;

	[Fact]
	public void AJoiningClientSpawnsOnTheSmallerTeamWithCameraAndHud()
	{
		Game();
		Assert.Equal("RedTeam", Find("A", "Alice").tag);
		Assert.Equal("GreenTeam", Find("S", "Bob").tag);
		// Bob appears on A at the far spawn z = 10, opposite Alice's z = -10.
		Assert.Equal(new Vector3(0, 1, 10), At("A", "Bob"));
		Vector3 camera = Copy("A").Run(() => Camera.main.transform.position);
		Assert.True(Vector3.Distance(camera, new Vector3(0, 1.8f, -10)) < 0.1f);
		Assert.Contains("Box [0 575 200 25] \"Health: 100\"", Screen("A"));
		Assert.Contains("DrawTexture [384 284 32 32] 64x64", Screen("A"));
		Assert.True(Copy("A").CursorLocked);
	}

	[Fact]
	public void WalkingRunningJumpingAndLookingReachEveryCopy()
	{
		Game();
		int buffered = Buffered();
		Walk("A", "Vertical", 1, 25);
		// 25 ticks of walking take Alice from z = -10 to -7, and holding LeftAlt for another 25
		// ticks takes her 4 units further to -3, so running covers about 4/3 of the walking
		// distance.
		Assert.Equal(-7, At("A", "Alice").z, 1);
		Do("A hold LeftAlt");
		Walk("A", "Vertical", 1, 25);
		Do("A release LeftAlt");
		Assert.Equal(-3, At("A", "Alice").z, 1);
		Press("A", "Space", 3);
		Do("tick 6");
		Assert.True(At("A", "Alice").y > 2);
		Walk("A", "\"Mouse X\"", 1, 15);
		Walk("A", "\"Mouse Y\"", 1, 5);
		Do("tick 150");
		Assert.Equal(1, At("A", "Alice").y, 2);
		Assert.True(Vector3.Distance(At("A", "Alice"), At("B", "Alice")) < 0.05f);
		Assert.True(Vector3.Distance(At("A", "Alice"), At("S", "Alice")) < 0.05f);
		Assert.Equal(1, Find("B", "Alice").transform.forward.x, 2);
		// Movement and looking must add nothing to the server's buffer kept for late joiners.
		Assert.Equal(buffered, Buffered());

		Walk("B", "Vertical", 1, 25);
		// Bob faces the other way, so his forward walk raises z from 10 to 13 and his camera looks
		// along +z.
		Assert.Equal(13, At("B", "Bob").z, 1);
		Assert.Equal(1, Copy("B").Run(() => Camera.main.transform.forward.z), 2);
	}

	[Fact]
	public void ShotsLowerHealthEverywhereAndAKillScoresForTheAttacker()
	{
		Game();
		Press("A", "Mouse0");
		Do("tick 3");
		// One shot takes 10 health, and the loss must show on the server and on both clients.
		Assert.Equal(90, Health("S", "Bob"));
		Assert.Equal(90, Health("A", "Bob"));
		Assert.Equal(90, Health("B", "Bob"));

		Press("A", "Mouse0", 80);
		Do("tick 5");
		Assert.Contains("\"Alice: 1\"", Screen("A"));
		Assert.Contains("\"Deaths: 1\"", Screen("B"));
		Assert.Contains("Box [10 4 150 25] \"Alice --> Bob\"", Screen("A"));
		Assert.Contains("Box [10 4 150 25] \"Alice --> Bob\"", Screen("B"));
		// After the kill, B shows Bob back at 100 health, and the kill notice is gone within 300
		// ticks.
		Assert.Equal(100, Health("B", "Bob"));
		Assert.Equal(1, Get<PlayerStatus>("S", "GameManager").m_PlayerList.Find(p => p.m_Name == "Alice").m_Score);
		Do("tick 300");
		Assert.DoesNotContain("Alice --> Bob", Screen("A"));

		Join("C", "Carl");
		// Carl joins after the kill and has zero score and zero deaths on every client's list.
		Assert.Equal(0, Get<PlayerStatus>("A", "GameManager").m_PlayerList.Find(p => p.m_Name == "Carl").m_Score);
		Assert.Equal(0, Get<PlayerStatus>("B", "GameManager").m_PlayerList.Find(p => p.m_Name == "Carl").m_Deaths);
	}

	[Fact]
	public void AShotPlatformMovesAlongTheNormalInsideItsVolumeAndReverses()
	{
		Game();
		Walk("A", "\"Mouse X\"", -1, 15);
		Press("A", "Mouse1");
		Do("tick 10");
		Assert.True(At("S", "Platform[0]").x > -5.5f);
		Do("tick 80");
		float x = At("S", "Platform[0]").x;
		// After 80 more ticks, the platform's edge half a unit past its centre must not pass x =
		// -3, and B must agree to one decimal place.
		Assert.True(x + 0.5f <= -3 + 0.01f);
		Assert.Equal(x, At("B", "Platform[0]").x, 1);

		Press("A", "Mouse1");
		Do("tick 10");
		// A second shot sends the platform back, at least half a unit the other way within 10
		// ticks.
		Assert.True(At("S", "Platform[0]").x < x - 0.5f);
	}

	[Fact]
	public void ChangingTeamRespawnsOnThatTeamWithADeath()
	{
		Game();
		Press("A", "F1");
		Assert.Contains("Window [235 220 330 160] \"Change Team\"", Screen("A"));
		Assert.False(Copy("A").CursorLocked);
		Do("A click Join Blue Team", "tick 5");
		Assert.Equal("GreenTeam", Find("A", "Alice").tag);
		Assert.Equal("GreenTeam", Find("S", "Alice").tag);
		Assert.Contains("\"Deaths: 1\"", Screen("A"));
		Assert.Equal("green", Get<PlayerStatus>("B", "GameManager").m_PlayerList.Find(p => p.m_Name == "Alice").m_Team);

		Press("A", "F1");
		Do("A click Return to Game", "tick 2");
		Assert.DoesNotContain("Change Team", Screen("A"));
	}

	[Fact]
	public void TheDeathVolumeAndAPlatformFromAboveKill()
	{
		Game();
		Walk("A", "Vertical", -1, 50);
		Do("tick 150");
		Assert.Contains("\"Deaths: 1\"", Screen("A"));
		// Walking backward for 50 ticks takes Alice into the death volume, so she dies once and is
		// back at her spawn.
		Assert.Equal(new Vector3(0, 1, -10), At("A", "Alice"));

		Walk("B", "Horizontal", 1, 50);
		Walk("B", "\"Mouse Y\"", 1, 15);
		Press("B", "Mouse1");
		Do("tick 60");
		Assert.Contains("\"Deaths: 1\"", Screen("B"));
	}

	[Fact]
	public void ATakenNameGetsASuffixEverywhereAndPlatformsAreNumbered()
	{
		Serve();
		Join("A", "Alice");
		Join("B", "Alice");
		string name = Get<PlayerStatus>("B", "GameManager").m_PlayerName;
		// A second Alice becomes Alice followed by a bracketed number, and that name reaches A and
		// S.
		Assert.Matches(new Regex(@"^Alice\[\d+\]$"), name);
		Assert.NotNull(Find("A", name));
		Assert.NotNull(Find("S", name));
		Assert.NotNull(Find("A", "Platform[0]"));
		Assert.NotNull(Find("S", "Platform[1]"));
	}

	[Fact]
	public void AimingShowsNameTagsInTeamColourAndPlatformOutlines()
	{
		Game();
		Transform tag = Find("A", "Bob").transform.FindChild("NameMesh");
		Assert.Equal("Bob", tag.GetComponent<TextMesh>().text);
		Assert.True(tag.renderer.enabled);
		Assert.Equal(Color.blue, tag.renderer.material.color);
		Walk("B", "\"Mouse X\"", 1, 30);
		// Name tags are blue for Bob as seen by Alice, and red for Alice as seen by Bob.
		Assert.Equal(Color.red, Find("B", "Alice").transform.FindChild("NameMesh").renderer.material.color);

		Walk("A", "\"Mouse X\"", -1, 15);
		Do("A hold LeftShift", "tick 2");
		Assert.True(Find("A", "PlatformA").transform.FindChild("Volume").renderer.enabled);
		Assert.False(Find("A", "PlatformB").transform.FindChild("Volume").renderer.enabled);
		Do("A release LeftShift", "A hold R", "tick 1");
		// With LeftShift held only PlatformA's volume shows, and holding R shows PlatformB's as
		// well.
		Assert.True(Find("A", "PlatformB").transform.FindChild("Volume").renderer.enabled);
	}

	[Fact]
	public void TheRotatorSpinsAndParticlesFollowTheWeaponAndDestroyThemselves()
	{
		Game();
		Quaternion spin = Find("A", "Rotator").transform.rotation;
		Do("A hold Mouse0", "tick 1", "A release Mouse0", "tick 1");
		Assert.NotEqual(spin, Find("A", "Rotator").transform.rotation);
		Assert.NotNull(Find("B", "Alice").transform.FindChild("Weapon").FindChild("FlashParticle(Clone)"));
		Assert.NotNull(Find("B", "ImpactParticle(Clone)"));
		Do("tick 30");
		// The impact and flash particles seen on B must remove themselves within 30 ticks.
		Assert.Null(Find("B", "ImpactParticle(Clone)"));
		Assert.Null(Find("B", "Alice").transform.FindChild("Weapon").FindChild("FlashParticle(Clone)"));
	}
}
