using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives copies of the game through the example's host, as a player types commands.
public abstract class GameTest
{
	readonly Host m_Host = new Host();
	protected readonly List<string> Out = new List<string>();

	protected GameTest()
	{
		Engine.Output = Out.Add;
		m_Host.Say = Out.Add;
	}

	protected void Do(params string[] lines)
	{
		foreach (string line in lines) m_Host.Execute(line);
	}

	protected Engine Copy(string name) => m_Host[name];
	protected string Screen(string copy) => string.Join("\n", Copy(copy).GuiRecord);
	protected GameObject Find(string copy, string name) => Copy(copy).Find(name);
	protected T Get<T>(string copy, string name) where T : Component => Find(copy, name).GetComponent<T>();
	protected int Count(string line) => Out.Count(l => l == line);
	// The calls the server keeps for clients that join later.
	protected int Buffered() => Copy("S").m_Net.m_Buffer.Count;

	protected void Click(string copy, float x, float y, int frames = 1) =>
		Do($"{copy} mouse {x} {y}", $"{copy} hold Mouse0", $"tick {frames}", $"{copy} release Mouse0", "tick 1");

	protected void Lobby(string copy)
	{
		Do($"start {copy}");
		Click(copy, 400, 352);
		Do("tick 1");
	}

	protected void Serve(string copy = "S")
	{
		Lobby(copy);
		Do($"{copy} click Create Server", "tick 1", $"{copy} type \"Server Name\" Arena", $"{copy} click Start Server", "tick 2");
	}

	protected void Join(string copy, string player, string ip = "127.0.0.1", int port = 26500)
	{
		Lobby(copy);
		Do($"{copy} click Join server", "tick 1", $"{copy} type \"Player Name\" \"{player}\"", $"{copy} type \"Server IP\" {ip}",
			$"{copy} type \"Server Port\" {port}", $"{copy} click Connect", "tick 5");
	}

	// A server S with Alice on A (red) and Bob on B (green), facing each other across the base.
	protected void Game()
	{
		Serve();
		Join("A", "Alice");
		Join("B", "Bob");
	}

	protected void Walk(string copy, string axis, float value, int frames) => Do($"{copy} axis {axis} {value}", $"tick {frames}", $"{copy} axis {axis} 0", "tick 1");
	protected void Press(string copy, string key, int frames = 1) => Do($"{copy} hold {key}", $"tick {frames}", $"{copy} release {key}", "tick 1");
}
