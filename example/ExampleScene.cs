// Does what Unity does from the game's scene, which is not written: builds the scene's objects in
// code, sets their inspector fields, registers the prefabs, then plays frames from typed input and
// prints the ship's state. Unity itself can't run here; stubs/UnityEngine stands in for it.
using System;
using System.Globalization;
using UnityEngine;

public static class ExampleScene {

	public const float fFrameTime = 1f / 60;
	public const float EnemyShotSpeed_UnitsPerSecond = 10;

	public static PlayerController thePlayer;
	public static GameManager theGame;
	public static GameObject Prefab_Projectile;

	/// <summary>
	/// Reads input lines until the end, printing the state line after each.
	/// </summary>
	public static void Main()
	{
		Build();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if(line.Length == 0 || line.StartsWith("#"))
				continue;

			Play(line);
			Console.WriteLine(State());
		}
	}

	/// <summary>
	/// The scene: Main Camera, GameManager, the prefabs and the Player with its children.
	/// </summary>
	public static void Build()
	{
		Engine.Clear();
		UnityEngine.Random.InitState(1);
		new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = 10;
		theGame = new GameObject("GameManager").AddComponent<GameManager>();

		Prefab_Projectile = Prefab("prefab_projectile");
		Prefab_Projectile.AddComponent<CircleCollider2D>().radius = 0.2f;
		Prefab_Projectile.AddComponent<TM_Projectile>();
		GameObject debris = Prefab("prefab_debris");
		debris.AddComponent<DebrisComponent>();
		GameObject square = Prefab("prefab_square");
		square.AddComponent<ShapeComponent>();
		square.AddComponent<CircleCollider2D>();
		Prefab("prefab_circle").AddComponent<ShapeComponent>();
		GameObject triangle = Prefab("prefab_triangle");
		ShapeComponent triangleShape = triangle.AddComponent<ShapeComponent>();
		triangleShape.groundWeapon = Weapon("GroundWeapon", triangle.transform, "groundGun");
		triangleShape.airWeapon = Weapon("AirWeapon", triangle.transform, "airGun");
		triangleShape.airWeapon.ShotsPerBurst = 1;

		GameObject player = new GameObject("Player");
		player.AddComponent<AudioSource>();
		player.AddComponent<TM_CombatComponent>();
		player.AddComponent<CircleCollider2D>().radius = 1;
		thePlayer = player.AddComponent<PlayerController>();
		thePlayer.TankTurret = Child("TankTurret", player.transform);
		thePlayer.BigAss_Beam = Weapon("BigAss_Beam", thePlayer.TankTurret.transform, "beam");
		thePlayer.BigAss_Beam.ShotsPerBurst = 10;
		thePlayer.BigAss_Beam.ProjectileSpeed_UnitsPerSecond = 25;
		thePlayer.shadow = Child("Shadow", player.transform).AddComponent<CircleShadowComponent>();
		GameObject ring = Child("ClearProjectilesRing", player.transform);
		ring.AddComponent<CircleCollider2D>();
		thePlayer.clearProjectilesRing = ring.AddComponent<ClearEnemyProjectilesRing>();
		thePlayer.Prefab_FullChargeDebris = debris;
		thePlayer.clip_transform = Clip("transform");
		thePlayer.clip_jetTakeDamage = Clip("jetTakeDamage");
		thePlayer.clip_gainLaserCharge = Clip("gainLaserCharge");
		thePlayer.clip_chargeAtMax = Clip("chargeAtMax");
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		Resources.Register("prefabs/" + name, prefab);
		return prefab;
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		return child;
	}

	static TM_Weapon Weapon(string name, Transform parent, string clipName)
	{
		GameObject weaponObject = Child(name, parent);
		weaponObject.AddComponent<AudioSource>();
		TM_Weapon weapon = weaponObject.AddComponent<TM_Weapon>();
		weapon.Prefab_Projectile = Prefab_Projectile;
		weapon.clip_fire = Clip(clipName);
		return weapon;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// "N [Axis=value ...] [Key ...]": N frames with those axes held and those keys pressed on the
	/// first. "shot DAMAGE X Y": an enemy shot appears at (X, Y) and flies toward the ship.
	/// </summary>
	public static void Play(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words[0] == "shot")
		{
			GameObject shotObject = UnityEngine.Object.Instantiate(Prefab_Projectile);
			shotObject.transform.position = new Vector3(Number(words[2]), Number(words[3]), 0);
			TM_Projectile shot = shotObject.GetComponent<TM_Projectile>();
			shot.fDamage = Number(words[1]);
			Vector2 vToShip = thePlayer.transform.position - shotObject.transform.position;
			shot.vVelocity = vToShip.normalized * EnemyShotSpeed_UnitsPerSecond;
			return;
		}

		// A word that is neither a key nor an axis begins an axis name with a space in it.
		Input.ReleaseAxes();
		string axisNameStart = "";
		for(int i = 1; i < words.Length; ++i)
		{
			string[] parts = words[i].Split('=');
			if(parts.Length == 2)
			{
				Input.SetAxis(axisNameStart + parts[0], Number(parts[1]));
				axisNameStart = "";
			}
			else if(Enum.TryParse(words[i], out KeyCode key))
				Input.PressKey(key);
			else
				axisNameStart += words[i] + " ";
		}
		for(int iFrame = int.Parse(words[0]); iFrame > 0; --iFrame)
		{
			Engine.PlayFrame(fFrameTime);
		}
		Input.ReleaseAxes();
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public static int CountParts(string prefabName)
	{
		return Array.FindAll(thePlayer.GetComponentsInChildren<ShapeComponent>(), s => s.gameObject.name.StartsWith(prefabName)).Length;
	}

	public static string State()
	{
		Vector3 vPosition = thePlayer.transform.position;
		return string.Format(CultureInfo.InvariantCulture,
			"frame={0} form={1} pos=({2:F2},{3:F2}) hull={4:F1} turret={5:F1} height={6:F2} camera={7:F2} squares={8} circles={9} triangles={10} shots={11} assembly={12}",
			Time.frameCount, thePlayer.currentForm, vPosition.x, vPosition.y,
			thePlayer.transform.rotation.eulerAngles.z, thePlayer.TankTurret.transform.rotation.eulerAngles.z,
			thePlayer.vGamePosition.z, Camera.main.orthographicSize,
			CountParts("prefab_square"), CountParts("prefab_circle"), CountParts("prefab_triangle"),
			UnityEngine.Object.FindObjectsOfType<TM_Projectile>().Length, theGame.bStartGameAssembly);
	}
}
