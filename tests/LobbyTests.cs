/*
 * Checks the network lobby: creating and naming a server, joining by address and port, the in-game
 * pause window, leaving and shutting down, and which music plays. Each test starts copies through
 * Serve, Join or Lobby, then reads the peer type, the recorded GUI lines or the copy's log lines.
 */
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	/// <summary>
	/// Reads Network.peerType inside the named copy through Run, so each copy reports its own
	/// connection state.
	/// </summary>
	NetworkPeerType PeerType(string copy) => Copy(copy).Run(() => Network.peerType);

	[Fact]
	public void CreatingAServerShowsItsWindowAndRemembersTheName()
	{
		Serve();
		Assert.Contains("Label \"Server Name: Arena\"", Screen("S"));
		Assert.Contains("Label \"Connected Players: 0\"", Screen("S"));
		Join("A", "Alice");
		Do("tick 3");
		Assert.Contains("Label \"Connected Players: 1\"", Screen("S"));
		Assert.Contains("Label \"Ping: 20\"", Screen("S"));

		Lobby("T");
		// T starts a server without typing a name, and T must still be disconnected afterwards.
		Do("T click Create Server", "tick 1", "T click Start Server", "tick 2");
		Assert.Equal(NetworkPeerType.Disconnected, PeerType("T"));

		Do("S click Shutdown server", "tick 3", "S click Create Server", "tick 2");
		// After a shutdown, a fresh Create Server already shows Arena in its name field.
		Assert.Contains("TextField \"Arena\"", Screen("S"));
	}

	[Fact]
	public void JoiningConnectsOnlyToAServedPortOnThisMachine()
	{
		Serve();
		// An empty player name is still accepted, and the server's object for that player is named
		// Player and tagged RedTeam.
		Join("A", "");
		Assert.Equal(NetworkPeerType.Client, PeerType("A"));
		Assert.Contains("Label \"Connected Players: 1\"", Screen("S"));
		Assert.Equal("RedTeam", Find("S", "Player").tag);

		// Neither port 26501 nor the address host.invalid is served here, so both clients stay
		// disconnected and C still shows its Connect button.
		Join("B", "Bob", port: 26501);
		Join("C", "Carl", ip: "host.invalid");
		Assert.Equal(NetworkPeerType.Disconnected, PeerType("B"));
		Assert.Equal(NetworkPeerType.Disconnected, PeerType("C"));
		Assert.Contains("Button \"Connect\"", Screen("C"));

		Do("C click Go Back", "tick 2");
		Assert.Contains("Button \"Create Server\"", Screen("C"));
		Do("C click Return", "tick 2");
		// Go Back and then Return lead from the join form through the lobby to the PoiseMenu
		// level.
		Assert.Equal("PoiseMenu", Copy("C").Run(() => Application.loadedLevelName));
	}

	[Fact]
	public void ThePauseWindowShowsTheServerAndFreesTheCursor()
	{
		Serve();
		Join("A", "Alice");
		Press("A", "Escape");
		Assert.Contains("Label \"Connected to Server: Arena\"", Screen("A"));
		Assert.Contains("Label \"Ping: 20\"", Screen("A"));
		Assert.False(Copy("A").CursorLocked);
		Do("A click Return To Game", "tick 2");
		Assert.DoesNotContain("Disconnect", Screen("A"));
		Assert.True(Copy("A").CursorLocked);

		Press("A", "Escape");
		Do("A click Disconnect", "tick 3");
		Assert.Contains("Button \"Join server\"", Screen("A"));
		Assert.Contains("Label \"Connected Players: 0\"", Screen("S"));
	}

	[Fact]
	public void ALeaverVanishesAndAShutdownSendsClientsToTheLobby()
	{
		Game();
		Press("B", "Escape");
		Do("B click Disconnect", "tick 3");
		// After Bob disconnects, his object and his player-list entry must be gone on the other
		// copies.
		Assert.Null(Find("A", "Bob"));
		Assert.Null(Find("S", "Bob"));
		Assert.DoesNotContain(Get<PlayerStatus>("A", "GameManager").m_PlayerList, p => p.m_Name == "Bob");

		Do("S click Shutdown server", "tick 3");
		Assert.Equal(NetworkPeerType.Disconnected, PeerType("A"));
		Assert.Contains("Button \"Join server\"", Screen("A"));
		Assert.Null(Find("A", "Alice"));
	}

	[Fact]
	public void MenuMusicPlaysWhileJoiningAndGameMusicOnceInTheGame()
	{
		Serve();
		Lobby("A");
		Do("A click Join server", "tick 2");
		Assert.Contains("sound play menu music", Copy("A").Lines);
		Do("A click Go Back", "tick 2");
		Assert.Contains("sound stop menu music", Copy("A").Lines);
		Do("A click Join server", "tick 1", "A click Connect", "tick 50");
		// Game music must start exactly once on A, even after fifty ticks, and never on the
		// server.
		Assert.Single(Copy("A").Lines, "sound play game music");
		Assert.DoesNotContain("sound play game music", Copy("S").Lines);
	}
}
