using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the scene afresh through the start and plays typed commands. The game keeps its
/// state in statics, as a Unity game does across one run, so they are set back first.
/// </summary>
public abstract class GameTest {
	readonly StringWriter output = new StringWriter();

	protected GameTest() {
		foreach (Type t in new[] { typeof(Human), typeof(GameObject) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.Name.StartsWith("<") && !t.IsGenericTypeDefinition)) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				f.SetValue(null, null);
			if (t.TypeInitializer != null) {
				// Reflection will not run a type initializer twice; a call from emitted code will.
				DynamicMethod init = new DynamicMethod("init", null, null, t.Module, true);
				init.GetILGenerator().Emit(OpCodes.Call, t.TypeInitializer);
				init.GetILGenerator().Emit(OpCodes.Ret);
				init.Invoke(null, null);
			}
		}
		Console.SetOut(output);
		Scene.Load();
	}

	/// <summary>
	/// Runs the commands and returns what they printed.
	/// </summary>
	protected string Play(params string[] commands) {
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands) Program.Run(c);
		return output.ToString().Substring(from);
	}

	/// <summary>
	/// All that was printed since the scene loaded.
	/// </summary>
	protected string Printed => output.ToString();

	protected static Human HumanOf(string root) => GameObject.Find(root).transform.Find("Human").GetComponent<Human>();

	protected static EnterExitCar Car(string name) => EnterExitManager.GetByName(name);

	/// <summary>
	/// Puts the player at (x, 0, z) facing yaw, and the camera behind it.
	/// </summary>
	protected static void PlacePlayer(float x, float z, float yaw) {
		Player.human.SetPositionAndRotation(new Vector3(x, 0, z), yaw);
		MyCamera.SetTarget(Player.t);
	}
}
