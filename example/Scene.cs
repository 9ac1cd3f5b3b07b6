// The start: does the engine's part. It builds one small scene in code with the game's classes, as a
// scene file would hold it, then plays it at 60 frames a second from lines on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Scene
{
	public GameObject player, mainCamera, enemy, crate, stone, talker, coinTrader, platinumTrader, checkpoint;
	public Text prompt, message, yesChoice, noChoice;

	public static void Main()
	{
		Scene scene = Build();
		// ReadLine gives null at end of input, which ends the program; blank lines and blank
		// commands between ';' do nothing.
		for(string line; (line = Console.ReadLine()) != null;)
			scene.Command(line);
	}

	/// <summary>
	/// Creates each object inactive, gives it its components and inspector values, then wakes it,
	/// in an order that lets each Awake find what it looks up. The attack box is added to the player
	/// once the player and the camera are awake, as its Awake needs both.
	/// </summary>
	public static Scene Build()
	{
		Engine.NewScene();
		Scene s = new Scene();

		s.player = Make("Player", Vector3.zero, "Player");
		Add<PlayerMove>(s.player);
		Add<Health>(s.player, "currentHealth", 3);
		Add<Collider>(s.player);
		Add<Rigidbody>(s.player);
		s.player.SetActive(true);

		s.mainCamera = Make("Main Camera", new Vector3(0, 3.5f, -7), "MainCamera");
		s.mainCamera.transform.LookAt(Vector3.zero);
		s.prompt = Add<Text>(Hidden(Make("Prompt", Vector3.zero, parent: s.mainCamera)));
		GameObject window = Hidden(Make("Dialog Window", Vector3.zero, parent: s.mainCamera));
		s.message = Add<Text>(Make("Message", Vector3.zero, parent: window));
		GameObject choices = Hidden(Make("Choices", Vector3.zero, parent: s.mainCamera));
		s.yesChoice = Add<Text>(Make("Yes", Vector3.zero, parent: choices));
		s.noChoice = Add<Text>(Make("No", Vector3.zero, parent: choices));
		Add<Camera>(s.mainCamera);
		Add<BlurOptimized>(s.mainCamera);
		Add<Collider>(s.mainCamera, "size", Vector3.one * 0.5f, "isTrigger", true);
		// Equal to the camera's start position, so with the player at the origin the camera begins
		// already at its resting offset.
		Add<CameraFollow>(s.mainCamera, "targetOffset", new Vector3(0, 3.5f, -7));
		Add<UIManager>(s.mainCamera, "activationPrompt", s.prompt, "dialogWindow", window, "dialogMessage", s.message,
			"dialogChoices", choices, "dialogYesChoice", s.yesChoice, "dialogNoChoice", s.noChoice);
		s.mainCamera.SetActive(true);

		// One unit in front of the player, in its local space.
		GameObject attackBox = Make("Attack Box", new Vector3(0, 0, 1), parent: s.player);
		Add<Collider>(attackBox, "size", Vector3.one * 1.5f);
		Add<DealDamage>(attackBox);
		Add<AttackBoxTrigger>(attackBox, "attackHitParticles", Particles("Hit Particles"));

		// The dialog tests expect these totals: a coin trade takes 60 down to 10, and a platinum
		// trade takes 5 down to 0.
		Add<GameManager>(Make("Game Manager", Vector3.zero), "currentCoins", 60, "platinumCoins", 5).gameObject.SetActive(true);
		Add<SpawnPool>(Make("PoolManager", Vector3.zero)).gameObject.SetActive(true);

		s.enemy = Body("Enemy", new Vector3(0, 0, 3), "Enemy", "currentHealth", 2);
		// Never activated, so it serves only as a template that the crate clones when it breaks;
		// the same goes for the particle objects and the crystal.
		GameObject brokenCrate = Make("Broken Crate", Vector3.zero);
		Add<DestroyObject>(brokenCrate, "destroySound", Sound("crate breaks"), "delay", 1f, "pushChildAmount", 100f);
		foreach(Vector3 piece in new[] { new Vector3(0.5f, 0, 0), new Vector3(0, 0, -1) })
		{
			GameObject debris = Make("Debris", piece, parent: brokenCrate);
			Add<Rigidbody>(debris);
			Add<DebrisDespawn>(debris, "waitTime", 2f);
		}
		s.crate = Body("Crate", new Vector3(4, 0, 0), "Breakable", "currentHealth", 2, "brokenPrefab", brokenCrate);
		s.stone = Body("Stone", new Vector3(-4, 0, 0), "Breakable", "currentHealth", 1, "groundPoundOnly", true);

		s.talker = Character<Dialog>("Talker", new Vector3(0, 0, 16), "dialogText", new[] { "Hello there!", "Crystals grow beyond the hills." });
		s.coinTrader = Trader<Dialog_Coin>("Coin Trader", new Vector3(8, 0, 16));
		s.platinumTrader = Trader<Dialog_Coin_Platinum>("Platinum Trader", new Vector3(-8, 0, 16));

		s.checkpoint = Make("Checkpoint", new Vector3(0, 0, 8));
		Add<Collider>(s.checkpoint, "size", Vector3.one * 2);
		Add<Checkpoint>(s.checkpoint);
		s.checkpoint.SetActive(true);
		// Spans z -17 to -11 and y 0.5 to 6.5, so the camera, held 7 behind and 3.5 up, is inside
		// it while the player stands between z -10 and -4.
		Add<Collider>(Make("Water", new Vector3(0, 3.5f, -14), "Water"), "size", Vector3.one * 6, "isTrigger", true).gameObject.SetActive(true);
		// Spans x 9 to 15 and z -3.5 to -2.5, between the player and the camera once the player
		// walks far enough along +x.
		Add<Collider>(Make("Wall", new Vector3(12, 2, -3)), "size", new Vector3(6, 4, 1)).gameObject.SetActive(true);
		return s;
	}

	/// <summary>
	/// Runs one line of input: a button name presses it, an axis name and a value holds it, "wait
	/// SECONDS" plays that long and prints the screen, "look" lists the active objects. A ';'
	/// separates commands on one line.
	/// </summary>
	public void Command(string line)
	{
		// An empty piece, as after a trailing ';', splits into no words and is skipped below.
		foreach(string command in line.Split(';'))
		{
			string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float value = 0;
			// Parsed with the invariant culture, so "0.5" reads the same whatever the machine's
			// locale; when parsing fails, value stays 0 and hasValue is false.
			bool hasValue = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			if(words.Length == 0)
				continue;
			else if(words.Length == 1 && (words[0] == "Attack" || words[0] == "Jump" || words[0] == "CameraSnap"))
				InputManager.PressButton(words[0]);
			else if(hasValue && (words[0] == "Horizontal" || words[0] == "Vertical" || words[0] == "CameraX" || words[0] == "CameraY"))
				InputManager.SetAxis(words[0], value);
			else if(hasValue && words[0] == "wait")
			{
				// Whole frames of 1/60 s, rounded to even on a tie: "wait 0.05" runs 3 frames,
				// "wait 0.02" runs 1, "wait 0.025" runs 2. A zero or negative wait runs none but
				// still prints.
				for(int i = 0; i < Math.Round(value * 60); i++)
					Engine.Frame(1 / 60f);
				PrintScreen();
			}
			else if(words.Length == 1 && words[0] == "look")
				foreach(Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
					Console.WriteLine($"  {t.name} {t.position}" + (t.GetComponent<Health>() is Health h ? $" health {h.currentHealth}" : ""));
			else
				Console.WriteLine($"unknown command: {command.Trim()} (buttons: Attack, Jump, CameraSnap; axes: Horizontal, Vertical, CameraX, CameraY VALUE; wait SECONDS; look)");
		}
	}

	private void PrintScreen()
	{
		Console.WriteLine($"[{Time.time:F2} s] coins {GameManager.instance.currentCoins}, platinum coins {GameManager.instance.platinumCoins}; player {player.transform.position} (respawns at {player.GetComponent<Health>().respawnPos}), camera {mainCamera.transform.position}");
		if(prompt.gameObject.activeInHierarchy)
			Console.WriteLine($"  prompt: {prompt.text}");
		if(message.gameObject.activeInHierarchy)
			Console.WriteLine($"  dialog: {message.text}");
		if(yesChoice.gameObject.activeInHierarchy)
			Console.WriteLine($"  choices: {yesChoice.text} (Jump) / {noChoice.text} (Attack)");
		if(mainCamera.GetComponent<BlurOptimized>().enabled)
			Console.WriteLine("  (blurred: the camera is under water)");
	}

	/// <summary>
	/// Only root objects start inactive. A child keeps its own active flag, so it wakes with its
	/// parent, or at once when the parent is already active, as the attack box does.
	/// </summary>
	private static GameObject Make(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
	{
		GameObject obj = new GameObject(name) { tag = tag };
		if(parent == null)
			obj.SetActive(false);
		obj.transform.parent = parent?.transform;
		obj.transform.localPosition = position;
		return obj;
	}

	/// <summary>
	/// For UI pieces under the camera: they must stay hidden even after the camera wakes, and
	/// PrintScreen only shows what is active in the hierarchy.
	/// </summary>
	private static GameObject Hidden(GameObject obj)
	{
		obj.SetActive(false);
		return obj;
	}

	/// <summary>Adds a component and sets its inspector values, private ones too, from name and value pairs.</summary>
	private static T Add<T>(GameObject obj, params object[] values) where T : Component, new()
	{
		// Values are written after AddComponent, which is why Build keeps each object inactive
		// until its values are set, so each Awake sees them. Pairs must alternate name and value;
		// an odd count runs past the array. An unknown name gives null from GetField and throws. A
		// value of the wrong type, such as 1 instead of 1f for a float, makes SetValue throw.
		// Private fields of a base class are not found.
		T component = obj.AddComponent<T>();
		for(int i = 0; i < values.Length; i += 2)
			typeof(T).GetField((string)values[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, values[i + 1]);
		return component;
	}

	private static GameObject Body(string name, Vector3 position, string tag, params object[] health)
	{
		GameObject body = Make(name, position, tag);
		Add<Collider>(body);
		Add<Rigidbody>(body);
		Add<Health>(body, health);
		body.SetActive(true);
		return body;
	}

	/// <summary>A prefab: an inactive object with a particle system.</summary>
	private static GameObject Particles(string name)
	{
		GameObject particles = Make(name, Vector3.zero);
		Add<ParticleSystem>(particles);
		return particles;
	}

	private static AudioClip Sound(string name) => new AudioClip { name = name };

	/// <summary>A talking character with its trigger area, its icon and the spot its camera looks from.</summary>
	private static GameObject Character<T>(string name, Vector3 position, params object[] values) where T : MonoBehaviour, new()
	{
		GameObject character = Make(name, position);
		// The camera spot must be made first and the icon second: the tests read them as
		// GetChild(0) and GetChild(1). The spot sits at position + (2, 2, 4) and faces a point one
		// unit above the character's root.
		GameObject cameraSpot = Make(name + " Camera Spot", new Vector3(2, 2, 4), parent: character);
		cameraSpot.transform.LookAt(position + Vector3.up);
		Add<Collider>(character, "size", new Vector3(4, 4, 4), "isTrigger", true);
		GameObject icon = Make(name + " Icon", new Vector3(0, 2.5f, 0), parent: character);
		Add<T>(character, values.Concat(new object[] { "uiIcon", icon, "cameraTransform", cameraSpot.transform }).ToArray());
		character.SetActive(true);
		return character;
	}

	/// <summary>
	/// Each trader gets its own particles, sounds and inactive crystal template, so the two trades
	/// do not share objects.
	/// </summary>
	private static GameObject Trader<T>(string name, Vector3 position) where T : MonoBehaviour, new() => Character<T>(name, position,
		"preDialogText", new[] { "Crystals for coins!", "Care to trade?" }, "dialogYesText", "Yes", "dialogNoText", "No",
		"yesDialogText", "A deal!", "spawnCrystalDialogText", "There it is.", "noDialogText", "Maybe later.",
		"notEnoughDialogText", "Not enough coins.", "alreadyExchangedDialogText", "We already traded.",
		"coinExchangeParticles", Particles("Coin Particles"), "coinExchangeSound", Sound("coins paid"),
		"coinCrystal", Make("Crystal", Vector3.zero), "crystalSpawnParticles", Particles("Crystal Particles"), "crystalSpawnSound", Sound("crystal appears"));
}
