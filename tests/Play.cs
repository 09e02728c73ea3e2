/*
 * Every test launches the scenes at a screen size, with 800 by 480 as the default and optional
 * PlayerPrefs values, then drives them through a Commands reader whose output is thrown away.
 * Helpers look up active objects by name to read text, textures, audio and private fields, and
 * query what Host has drawn or logged. Race goes from Main into SceneGame with a chosen car, best
 * score and tire smoke setting. Dispose runs after each test and fails it when Host has logged any
 * error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new launch of the game on the example's scenes and plays it with its commands;
// no script may fail on the way.
public abstract class Play : IDisposable
{
	protected Commands Commands;

	protected void Launch(int width = 800, int height = 480, params (string key, object value)[] prefs)
	{
		// Keys become a dictionary, so passing the same pref key twice throws.
		Scenes.Launch(width, height, 7, prefs.ToDictionary(p => p.key, p => p.value));
		Commands = new Commands(TextWriter.Null);
	}

	protected void Run(params string[] lines)
	{
		// The result of each command is ignored; call Commands.Run directly where it matters.
		foreach (string line in lines) Commands.Run(line);
	}

	/// <summary>
	/// GameObject.Find sees only active objects, so a missing or inactive name throws
	/// NullReferenceException, while a missing component returns null.
	/// </summary>
	protected static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Get<GUIText>(name).text; }
	protected static string Texture(string name) { return Get<GUITexture>(name).texture.name; }
	protected static bool Playing(string name) { return Get<AudioSource>(name).isPlaying; }
	protected static bool Drawn(string kind, string text) { return Host.Drawn.Any(d => d.kind == kind && d.text == text); }
	protected static int Count(string text) { return Host.Events.Count(e => e == text); }
	/// <summary>
	/// Finds only non-public fields declared on the object's own type; a public or inherited
	/// private field makes this throw NullReferenceException.
	/// </summary>
	protected static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

	/// <summary>
	/// The player's car is the object named by CarManagerScript.ChosenCar.
	/// </summary>
	protected static CarScript Car { get { return Get<CarScript>(CarManagerScript.ChosenCar); } }

	// From Main through SelectCar's Play into the race with the given car.
	protected CarScript Race(string car = "Charger", int best = 40000, bool tireSmokes = true)
	{
		Launch(prefs: new[] { ("ChosenCar", (object)car), ("BestScoreDesert", best) });
		// Runs when SceneGame is reported and sets the smoke flag on all three car objects, so
		// whichever car is chosen carries it.
		Host.Reported += e =>
		{
			if (e != "level SceneGame") return;
			var cars = Get<CarManagerScript>("CarManager");
			foreach (GameObject c in new[] { cars.Challenger, cars.Charger, cars.Salamander }) c.GetComponent<CarScript>().TireSmokesOn = tireSmokes;
		};
		// The first Play goes from Main to SelectCar, the second starts the race, and the wait
		// lets the scene's scripts start.
		Run("tap Play", "tap Play", "wait 0.02");
		Assert.Equal("SceneGame", Application.loadedLevelName);
		return Car;
	}

	protected static List<GameObject> Traffic { get { return Field<List<GameObject>>(Get<CarPrefabManagerScript>("CarPrefabManager"), "ListOfCarPrefabs"); } }

	protected static CarPrefabScript Place(GameObject trafficCar, float x, float aheadOfPlayer)
	{
		// The car is activated before being moved, and its z is taken from the player's current
		// position plus the given distance.
		trafficCar.SetActive(true);
		trafficCar.transform.position = new Vector3(x, 0.1f, Car.transform.position.z + aheadOfPlayer);
		return trafficCar.GetComponent<CarPrefabScript>();
	}

	public void Dispose() { Assert.Empty(Host.Errors); }
}
