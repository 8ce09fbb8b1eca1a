/*
 * Checks the main menu and credits scenes: the hover animation and sound, clicks at fixed screen
 * points, the credits motion, and the generated texture written to disk. The clicks at y 352, 300
 * and 248 lead to PoiseLocal, the credits and quitting, in that order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Counts hover sounds in a copy's log, so each fresh hover over an entry must add one.
	/// </summary>
	int Sounds(string copy) => Copy(copy).Lines.Count(l => l == "sound play hover");

	[Fact]
	public void HoveringAnEntrySlidesItToItsAnchorAndTheBackdropSendsItBack()
	{
		Do("start S", "S mouse 400 352", "tick 20");
		Assert.True(Find("S", "Play").transform.position.z < 8.5f);
		Assert.True(Math.Abs(Find("S", "Statue").transform.rotation.x - 0.2f) > 0.05f);
		Assert.Equal(1, Sounds("S"));

		Do("S mouse 100 300", "tick 40");
		Assert.True(Find("S", "Play").transform.position.z > 9.8f);
		Do("S mouse 400 352", "tick 2");
		// Moving away and back must play the hover sound again, giving a count of 2.
		Assert.Equal(2, Sounds("S"));
	}

	[Fact]
	public void ClickingAnEntryLoadsItsSceneOrQuits()
	{
		Do("start S");
		Click("S", 400, 352);
		Assert.Equal("PoiseLocal", Copy("S").Run(() => Application.loadedLevelName));
		Do("start C");
		Click("C", 400, 300);
		Assert.Contains("level loaded: PoiseCredits", Copy("C").Lines);
		Do("start Q");
		Click("Q", 400, 248);
		Assert.False(Copy("Q").Running);
	}

	[Fact]
	public void CreditsScrollAndTurnUntilAClickReturnsToTheMenu()
	{
		Do("start S");
		Click("S", 400, 300);
		Do("tick 10");
		Assert.True(Find("S", "Credits").transform.position.y > 0.5f);
		Assert.True(Math.Abs(Find("S", "Pics").transform.rotation.z) > 0.01f);
		Assert.True(Math.Abs(Find("S", "Team2").transform.rotation.y) > 0.01f);
		Click("S", 0, 0);
		Assert.Equal("PoiseMenu", Copy("S").Run(() => Application.loadedLevelName));
	}

	[Fact]
	public void TheMenuWritesAGreySineTextureAsPng()
	{
		string dir = Directory.CreateTempSubdirectory().FullName, previous = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(Path.Combine(dir, "Assets/Textures"));
		// The current directory is switched so that the relative Assets/Textures path resolves
		// inside the temp folder, and finally restores it even if the start fails.
		Directory.SetCurrentDirectory(dir);
		try { Do("start S", "tick 1"); }
		finally { Directory.SetCurrentDirectory(previous); }

		byte[] png = File.ReadAllBytes(Path.Combine(dir, "Assets/Textures/generatedTexture.png"));
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
		Assert.Equal(new byte[] { 0, 0, 2, 0, 0, 0, 2, 0, 8, 6 }, png.Skip(16).Take(10));
		// Reads the big-endian length stored in bytes 33 to 36; the compressed data inflated below
		// starts at offset 41.
		int length = png[33] << 24 | png[34] << 16 | png[35] << 8 | png[36];
		var raw = new MemoryStream();
		new ZLibStream(new MemoryStream(png, 41, length), CompressionMode.Decompress).CopyTo(raw);
		byte[] pixels = raw.ToArray();
		// 512 rows, each one leading byte plus 512 pixels of four bytes, make 1,049,088 bytes.
		Assert.Equal(512 * (1 + 512 * 4), pixels.Length);
		// The first row is y = 511; its pixel x = 3 is |sin(3 * 511)| in every colour channel.
		byte grey = (byte)Math.Round(Math.Abs(Math.Sin(3 * 511)) * 255);
		Assert.Equal(new byte[] { grey, grey, grey, 255 }, pixels.Skip(1 + 3 * 4).Take(4));
	}
}
